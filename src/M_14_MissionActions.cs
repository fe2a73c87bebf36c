/*
 * Plays a cutscene conversation for objective 0. tryToCompleteObjective starts the cutscene music
 * and fades in. startConversationCinematic then freezes the player, stages the camera and the
 * positions, and after 2 s fades out into the in-world conversation. endConvo fades again, removes
 * one character, restores camera, zoom, GUI and movement, and only then completes objective 0
 * through the base class. clearBeforeDeletion and cancelCallback reset the same state when the
 * mission is removed or cancelled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class M_14_MissionActions : MissionActions {

    public GameObject sashaCharacter;
    public GameObject tychoCharacter;

    public GameObject playerCinematicPosition;

    public Conversation conversationWithSasha;

    /// <summary>
    /// Stops a second call from staging the cinematic again; nothing in this class resets it.
    /// </summary>
    bool convoStarted;

    public override bool tryToCompleteObjective (int objId)
    {
        // Objective 0 always reports false here. The real completion happens in endConvo after the
        // conversation ends.
        if (objId == 0) {


            SoundLoopController.controller.playNuBabaCutScene ();
            ScreenBlock.shared.fadeIn (delegate {

                PlayerMovement.current.setFrozenInAnim (true,true);
                PlayerMovement.current.resetAnimatorValues ();

                startConversationCinematic ();

            });

            // start sasha dialogue, complete objective after

            return false;

        } else {
            return base.tryToCompleteObjective (objId);
        }
    }

    public void startConversationCinematic ()
    {
        if (!convoStarted) {
            OnScreenMarkerManager.manager.clearMissionMarkers ();

            // The zoom factor of .5 is undone by changeCameraZoomLevelBackToNormal in both
            // endConvo and clearBeforeDeletion.
            MainCameraController.controller.changeCameraZoomToFactor (.5f);

            PlayerRotation.current.cinematicCameraObject = sashaCharacter;
            PlayerRotation.current.cinematicCameraActive = true;
            MainCameraController.controller.autoSwivelToCorrectRotation (5);

            LerpFollowTarget.shared.uiCam.enabled = false;

            CinematicCamera.frozenForCinematic = true;

            hideGuiStuff ();


            PlayerMovement.current.transform.position = playerCinematicPosition.transform.position;
            PlayerMovement.current.transform.LookAt (new Vector3 (sashaCharacter.transform.position.x, PlayerMovement.current.transform.position.y, sashaCharacter.transform.position.z));

            // The player is moved first, so the character turns toward the player's new spot. Both
            // turn only horizontally.
            sashaCharacter.transform.LookAt (new Vector3 (PlayerMovement.current.transform.position.x, sashaCharacter.transform.position.y, PlayerMovement.current.transform.position.z));
            PlayerMovement.current.resetAnimatorValues ();

            StartCoroutine (waitBeforeRevealingConvo ());
            convoStarted = true;
        }

    }

    IEnumerator waitBeforeRevealingConvo ()
    {
        yield return new WaitForSeconds (2f);

        ScreenBlock.shared.fadeOut (delegate {
            if (conversationCanvasWrapper != null && conversationWithSasha) {

                InWorldConversationCanvas.shared.convo = conversationWithSasha;
                InWorldConversationCanvas.shared.shouldHideSkipButton = false;
                // The two scene characters are the speakers; the player object takes no part in
                // the bubbles.
                InWorldConversationCanvas.shared.leftSpeakerWorldObj = tychoCharacter;
                InWorldConversationCanvas.shared.rightSpeakerWorldObj = sashaCharacter;
                // Raises the speech bubbles 2 units above their speakers.
                InWorldConversationCanvas.shared.bubbleOffset = new Vector3 (0, 2f, 0);
                InWorldConversationCanvas.shared.postConvoAction = delegate {
                    endConvo ();
                };

                InWorldConversationCanvas.shared.initChat ();


            }
        });




    }

    IEnumerator waitBeforeClosingConvo ()
    {
        yield return new WaitForSeconds (7f);
        endConvo ();

    }

    public override void clearBeforeDeletion ()
    {
        PlayerRotation.current.cinematicCameraObject = null;
        PlayerRotation.current.cinematicCameraActive = false;

        MainCameraController.controller.changeCameraZoomLevelBackToNormal ();

        LerpFollowTarget.shared.uiCam.enabled = true;
        showGuiStuff ();

        PlayerMovement.current.setFrozenInAnim (false,true);

        PlayerRotation.current.cinematicCameraActive = false;

        CinematicCamera.frozenForCinematic = false;

        base.clearBeforeDeletion ();

    }


    public override void cancelCallback ()
    {
        // Puts the player back at the mission's default spawn before the base cancel handling
        // runs.
        PlayerMovement.current.transform.position = mission.defaultSpawnObject.transform.position;
        base.cancelCallback ();
    }

    public void endConvo ()
    {
        // The character is destroyed and the camera reset while the screen is blocked. The player
        // is unfrozen and the objective completed only after the fade-out.
        ScreenBlock.shared.fadeIn (delegate {


            PlayerRotation.current.cinematicCameraObject = null;
            PlayerRotation.current.cinematicCameraActive = false;

            Destroy (sashaCharacter);

            MainCameraController.controller.changeCameraZoomLevelBackToNormal ();

            ScreenBlock.shared.fadeOut (delegate{

                LerpFollowTarget.shared.uiCam.enabled = true;
                showGuiStuff ();

                PlayerMovement.current.setFrozenInAnim (false,true);

                PlayerRotation.current.cinematicCameraActive = false;

                CinematicCamera.frozenForCinematic = false;

                // Calls the base directly, because the override would restart the cutscene for
                // objective 0.
                base.tryToCompleteObjective (0);


            });


        });
    }


}
