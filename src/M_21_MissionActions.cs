/*
 * Defers completion behind the returned-cat wire chat. When it ends, the tracka with catItem's id
 * joins the player's inventory, and then base completion runs.
 */
using UnityEngine;

public class M_21_MissionActions : MissionActions 
{
	#region Editor Fields

	public Conversation returnedCatConvo;
	public ShopItem catItem;

	#endregion Editor Fields

	#region Public Methods

	public override void completeMission()
	{
		WireChatCanvas.shared.convo = returnedCatConvo;
		WireChatCanvas.shared.postConvoAction = delegate() {
			TrackaAnimal cat = TrackaRegistry.registry.getTrackaWithId(catItem.trackaId);
			PlayerTrackaInventory.current.addTrackaToInventory(cat,true);
			base.completeMission();
		};
		WireChatCanvas.shared.initChat();
	}

	#endregion Public Methods
}
