/*
 * Adds console rules to the multiplayer settings panel, limiting the player-count slider and the
 * stored player limit to the online session's values. Each method calls the base class, and on
 * save or cancel the panel hands control back to the host lobby menu and the game preview.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class MultiplayerGameSettings_XBone : MultiplayerGameSettings
{
	protected override void OnEnable()
	{
			base.OnEnable();

			// Each link in the PLManager chain is checked, so the slider is left untouched when
			// there is no online multiplayer service.
			if (null != PLManager.Get() && null != PLManager.Get().OnlineManager && null != PLManager.Get().OnlineManager.MultiplayerService)
			{
				PLO_MultiPlayerService mpService = PLManager.Get().OnlineManager.MultiplayerService;

				// The minimum can never fall below the number already in the session, nor below 2.
				// Example: 3 members, a service maximum of 8 and a limit of 10 give a minimum of
				// 3, a maximum of 8 and a value clamped to 8.
				this.maxPlayersSlider.minValue = Mathf.Max(mpService.GetSessionMembers_GameSession().Count, 2);
				this.maxPlayersSlider.maxValue = (float)PLManager.Get().OnlineManager.MultiplayerService.MaximumPossiblePlayers();

				this.maxPlayersSlider.value = Mathf.Clamp(mpService.PlayerLimit, this.maxPlayersSlider.minValue, this.maxPlayersSlider.maxValue);
			}
        }


	protected override void Start ()
	{
		base.Start ();
		// Runs after base.Start so the base setup finishes before the panel hides itself.
		this.gameObject.SetActive(false);
	}

	public override void saveMatchSettingsPressed()
	{
		PLO_MultiPlayerService mpService = PLManager.Get().OnlineManager.MultiplayerService;
		// The limit is set before base.saveMatchSettingsPressed and is the larger of the current
		// member count and ApplicationModel.multiplayerPlayerMax.
		PLManager.Get().OnlineManager.MultiplayerService.SetPlayerLimit(Mathf.Max(mpService.GetSessionMembers_GameSession().Count, ApplicationModel.multiplayerPlayerMax));

		base.saveMatchSettingsPressed();

		if (multiplayerMenu)
		{
			this.multiplayerMenu.m_GameLobbyHostMenu.gameObject.SetActive(true);
		}

		MultiplayerGamePreview.shared.SetUIDisplayed (true);

		deactivateSelfIfCurrentlyInMultiplayerMenu();
	}

	public override void cancelMatchSettingsPressed()
	{
		// Cancel leaves the player limit as it is but returns to the lobby the same way save does.
		base.cancelMatchSettingsPressed();

		if (multiplayerMenu)
		{
			this.multiplayerMenu.m_GameLobbyHostMenu.gameObject.SetActive(true);
		}

		MultiplayerGamePreview.shared.SetUIDisplayed (true);

		deactivateSelfIfCurrentlyInMultiplayerMenu();
	}
}
