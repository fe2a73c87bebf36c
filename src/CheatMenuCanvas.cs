/*
 * Shows and hides the cheat canvas by setting its parent ChildCanvasEnabler. It can also queue a
 * cheat action, which runs once when the canvas is actually disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.Events;

public class CheatMenuCanvas:MonoBehaviour
{
	public static CheatMenuCanvas shared;
	
	public ChildCanvasEnabler parentEnabler;
	public bool isShowing;
	
	public UnityAction postDisableAction;
	
	void Awake ()
	{
		shared = this;
		parentEnabler = transform.parent.GetComponent <ChildCanvasEnabler> ();
	}
	
	public void setShowing () {
		parentEnabler.setShouldShow (true);
	}

	public void hideMainMenu () {
		if (GameShortcuts.menuShown) {
			GameShortcuts.shortcuts.toggleEscapeMenu ();
		}
	}
	
	public void setHide () {
		parentEnabler.setShouldShow (false);
	}
	
	/// <summary>
	/// The action is queued after setHide, but the enabler only deactivates the canvas on its next
	/// Update, so OnDisable then runs the cheat after the menus are gone.
	/// </summary>
	public void missionListAfterHiding () {
		hideMainMenu ();
		setHide ();
		postDisableAction = delegate {
			CheatCodes.shared.missionListCheat ();
		};
	}
	
	public void CompleteObjectiveAfterHiding () {
		hideMainMenu ();
		setHide ();
		postDisableAction = delegate {
			CheatCodes.shared.completeObjectiveCheat ();
		};
	}
	
	private void OnEnable () {
		isShowing = true;
		
	}
	
	/// <summary>
	/// The action is cleared after it runs, so each queued cheat fires once.
	/// </summary>
	private void OnDisable () {
		isShowing = false;
		if (postDisableAction != null){
			postDisableAction.Invoke ();
			postDisableAction = null;
		}
	}



}
