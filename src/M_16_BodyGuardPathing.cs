/*
 * Bodyguard pathing whose grenade reaction first tries to start the gang-fight sequence. If that
 * sequence has already run, it falls back to the base safe-place calculation and then reacts to
 * the grenade's owner.
 */
using UnityEngine;
using UnityEngine.Networking;

public class M_16_BodyGuardPathing : BodyGuardPathing {

	public M_16_GuardReactions specialReactions;

	public override void Awake ()
	{
		// Component fields are filled from this object before base.Awake runs.
		behavior = GetComponent<BodyGuardBehaviour> ();
		cover = GetComponent<CoverScript> ();
		bodyBallistics = GetComponent<BodyGuardBallistics> ();
		emotions = GetComponent<EmotionalController> ();
		bodyReactions = GetComponent <BodyGuardReactions> ();
		specialReactions = GetComponent<M_16_GuardReactions> ();

		base.Awake ();

	}

	public override void calculateSafePlaceFromGrenade ()
	{
		if (!specialReactions.tryTriggerSequence ()) {
			base.calculateSafePlaceFromGrenade ();

			// The grenade's owner is found by its network id, and its Armature child is used as
			// the threat.
			GameObject ownerObj = ClientScene.FindLocalObject (threateningGrenade.GetComponent<ProjectileDetails> ().ownerNetworkViewID).transform.FindChild ("Armature").gameObject;
            if (ownerObj != null) {

                // If the owner is visible, the guard protects against it. If the owner is not
                // visible and no threat is known yet, the whole group searches at the owner's
                // position. If the owner is not visible but a threat is known, the guard protects
                // only when overrideReaction holds.
                if (StaticMethods.calculateVisibilityFromTransformToAnother(transform, ownerObj.transform, bodyBallistics.worldColliderAndLowWallLayerMask, false))
                {
                    // For example, a guard that is hunting a non-incognito target and not
                    // searching gets false here.
                    bool overrideReaction = (bodyBallistics.isSearching ||
                        !bodyBallistics.isHunting ||
                        (bodyBallistics.isHunting && bodyBallistics.targetIsIncognito));

                    protectFromDanger(ownerObj, overrideReaction);
                }
                else if(!threatDetected) {
                    targetsPathing.setAllAgentsToSearch(ownerObj.transform.position, null);
                }
                else
                {
                    bool overrideReaction = (bodyBallistics.isSearching ||
                        !bodyBallistics.isHunting ||
                        (bodyBallistics.isHunting && bodyBallistics.targetIsIncognito));

                    if(overrideReaction)
                    {
                        protectFromDanger(ownerObj, overrideReaction);
                    }
                }
               
            }
		}
	}



}
