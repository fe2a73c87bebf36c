/*
 * Plays the pizza door cutscene. The player is frozen, the story controller is told the door
 * opened for the first time, and a chain of delays and ScreenBlock fades moves the camera to the
 * door, plays its animation and returns the camera. setPizzaDoorOpen sets the animation directly
 * with no cutscene.
 */
using UnityEngine;

public class PizzaDoorController : MonoBehaviour
{
    public static PizzaDoorController shared;
    [HideInInspector]
    public bool pizzaDoorOpen = false;
    private Animator pizzaDoorAnimator = null;

    public void Awake()
    {
        shared = this;
        pizzaDoorAnimator = GetComponent<Animator>();
    }

    public void openPizzaDoor()
    {
        PlayerMovement.current.setFrozenInAnim(true,true);

        if(StoryEventController.controller != null)
        {
            StoryEventController.controller.setPizzaDoorOpenedForFirstTime();
        }
        
        // The sequence is a 1 s wait, fade, camera on the door, fade back, 1.5 s wait, door
        // animation, 3 s wait, fade, camera back to the player, fade back, then unfreeze. Each
        // step runs inside the previous step's callback, which keeps this order.
        StartCoroutine(StaticMethods.delayBeforeAction(1, delegate
        {
            ScreenBlock.shared.fadeIn(delegate
            {
                PlayerRotation.current.cinematicCameraObject = gameObject;
                PlayerRotation.current.cinematicCameraActive = true;        // Shows Pizza Door Opening.

                ScreenBlock.shared.fadeOut(delegate
                {
                    // Kept in a variable so that both the animated path and the no-animator path
                    // end by restoring the camera and unfreezing the player.
                    UnityEngine.Events.UnityAction finishAction = delegate
                    {
                        ScreenBlock.shared.fadeIn(delegate
                        {
                            PlayerRotation.current.cinematicCameraActive = false;
                            PlayerRotation.current.cinematicCameraObject = null;    // ..Returns to player.

                            ScreenBlock.shared.fadeOut(delegate
                            {
                                PlayerMovement.current.setFrozenInAnim(false,true);
                            });
                        });
                    };

                    StartCoroutine(StaticMethods.delayBeforeAction(1.5f, delegate       // delay before opening.
                    {
                        if (pizzaDoorAnimator != null)
                        {
                            pizzaDoorAnimator.SetBool("complete", true);
                            StartCoroutine(StaticMethods.delayBeforeAction(3, finishAction));   // wait before returning camera to player
                        }
                        else
                        {
                            finishAction();
                        }
                    }));
                });
            });
        }));
    }

    public void setPizzaDoorOpen()
    {
        // Jumps straight to the door's open state without freezing the player, fading, or
        // notifying the story controller.
        pizzaDoorAnimator.SetBool("complete", true);
    }
}
