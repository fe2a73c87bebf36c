/*
 * Runs a mission in which the player buys a shop item and then meets a character in a cutscene
 * conversation. startMission spawns the shop barge. It re-enables the second tip trigger when
 * resuming at objective 1. It then completes objective 0 at once if the item is already owned, or
 * hooks the shop's post-purchase callback to do so later. Objective 1 fades the screen, freezes
 * the player at a fixed spot facing the character and starts an in-world conversation;
 * sashaConvoOver then restores camera, GUI and movement and completes the objective.
 * clearBeforeDeletion undoes the same cinematic state if the mission is torn down mid-cutscene,
 * and completeMission plays a wire chat before finishing.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using System.Linq;

public class M_10_MissionActions : MissionActions {

    public GameObject playerCinematicPosition;

    public GameObject sashaCharacter;

    public ShopItem itemToBeBought;

    public Conversation meetingWithSasha;
    public Conversation missionSuccessConvo;

    public GameObject secondTipTrigger;

    public override void startMission ()
    {
        base.startMission ();

        ShopBargeSpawnManager.shared.spawnBargeForShop (2, true); // spawns shop barge for mission

        // A checkpoint resumed at objective 1 needs the second tip trigger active, since otherwise
        // only sashaConvoOver switches it on.
        if (mission.checkPointActive) {
            int obji = mission.currentCheckPointObjective.objectiveId;
            if (obji == 1) {
                secondTipTrigger.SetActive (true);
            }
        }

        // If the item is not owned yet, the shop is set to close after buying this exact item, and
        // its post-shop action retries objective 0.
        if (itemToBeBought.checkIfItemIsOwnedByPlayer ()) {
            tryToCompleteObjective (0); // tries to complete first objective
        } else {
            ShopCanvas.shared.shouldHideAfterParticularPurchase = true;
            ShopCanvas.shared.itemToCloseAfterPurchaseOf = itemToBeBought;

            ShopCanvas.shared.postShopAction = delegate
            {
                tryToCompleteObjective (0);
            };
        }


    }

    public override bool tryToCompleteObjective (int objId)
    {
        if (objId == 1) {

            // The short-circuit skips the base call entirely while the player is aggroed. Even
            // when the cutscene starts, this method falls through to return false; completion
            // comes later from sashaConvoOver.
            if (!PlayerAggroManager.manager.isAggroed && base.tryToCompleteObjective (objId)) {


                // play cutscene, completes objective from callback
                LerpFollowTarget.shared.uiCam.enabled = false;
                hideGuiStuff ();

                PlayerRotation.current.cinematicCameraObject = sashaCharacter;
                PlayerRotation.current.cinematicCameraActive = true;

                // Repositioning happens only once the screen is fully faded in, and the
                // conversation starts only after fading back out.
                ScreenBlock.shared.fadeIn (delegate {


                    CinematicCamera.frozenForCinematic = true;
                    MainCameraController.controller.autoSwivelToCorrectRotation (7);

                    PlayerMovement.current.setFrozenInAnim (true,true);
                    PlayerMovement.current.transform.position = playerCinematicPosition.transform.position;
                    // The look target uses the player's own height, so the player turns only
                    // around the vertical axis.
                    PlayerMovement.current.transform.LookAt (new Vector3 (sashaCharacter.transform.position.x, PlayerMovement.current.transform.position.y, sashaCharacter.transform.position.z));
                    PlayerMovement.current.resetAnimatorValues ();

                    if (TipsCanvas.shared != null) {
                        TipsCanvas.shared.suspendTip ();
                    }


                    ScreenBlock.shared.fadeOut (delegate {
                        // The chat starts only when both the canvas wrapper and the conversation
                        // asset are present.
                        if (conversationCanvasWrapper != null && meetingWithSasha) {

                            InWorldConversationCanvas.shared.convo = meetingWithSasha;
                            InWorldConversationCanvas.shared.shouldHideSkipButton = false;
                            InWorldConversationCanvas.shared.leftSpeakerWorldObj = sashaCharacter;
                            InWorldConversationCanvas.shared.rightSpeakerWorldObj = PlayerMovement.current.gameObject;
                            InWorldConversationCanvas.shared.postConvoAction = delegate {
                                sashaConvoOver ();
                            };

                            InWorldConversationCanvas.shared.initChat ();


                        }
                    });

                });
            } else {
                return false;
            }
        } else {
            return base.tryToCompleteObjective (objId);
        }

        return false;
    }


    /// <summary>
    /// Reverses the cinematic setup from tryToCompleteObjective. It then completes objective 1
    /// through the base class directly, so the override's cutscene is not started a second time.
    /// </summary>
    public void sashaConvoOver ()
    {

        Destroy (sashaCharacter);
        LerpFollowTarget.shared.uiCam.enabled = true;

        showGuiStuff ();


        PlayerRotation.current.cinematicCameraActive = false;
        PlayerRotation.current.cinematicCameraObject = null;

        CinematicCamera.frozenForCinematic = false;
        PlayerMovement.current.setFrozenInAnim (false,true);

        secondTipTrigger.SetActive (true);

        if (TipsCanvas.shared != null) {
            TipsCanvas.shared.resumeTip ();
        }

        base.tryToCompleteObjective (1);

        MissionUpdate.shared.processMapMarkers (); // add next markers
    }


    public override void clearBeforeDeletion ()
    {
        showGuiStuff ();
        LerpFollowTarget.shared.uiCam.enabled = true;

        // The tip is resumed only if teardown happens while the cinematic freeze is still set,
        // which matches the suspendTip made in the cutscene. The check must come before the flag
        // is cleared below.
        if (CinematicCamera.frozenForCinematic && TipsCanvas.shared != null) {
            TipsCanvas.shared.resumeTip ();
        }

        PlayerRotation.current.cinematicCameraActive = false;
        PlayerRotation.current.cinematicCameraObject = null;
        CinematicCamera.frozenForCinematic = false;
        PlayerMovement.current.setFrozenInAnim (false,true);

        base.clearBeforeDeletion ();

    }

    public override void completeMission ()
    {
        clearObjectivesManually ();

        // base.completeMission runs only from the chat's post-conversation action, so nothing
        // further happens here without a wire chat wrapper.
        if (wireChatCanvasWrapper != null) {

            WireChatCanvas.shared.convo = missionSuccessConvo;

            WireChatCanvas.shared.postConvoAction = delegate {
                TerminalController.controller.setTerminalWithIdActive (2f, true, true);
                VELVELOR_GameSpecific.RequestAwardAchievementForActiveUser (VELVELOR_GameSpecific.EAchievements.BuddingAssassin);
                SteamAchievements.rewardAchievement (VELVELOR_GameSpecific.EAchievements.BuddingAssassin);
                base.completeMission ();
            };
            WireChatCanvas.shared.initChat ();

        }
    }


}
