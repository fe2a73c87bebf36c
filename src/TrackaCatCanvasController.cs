/*
 * Exposes the Animator on this GameObject through a static controller so other code can set its
 * triggers and bools; both setters do nothing when no Animator was found.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TrackaCatCanvasController : MonoBehaviour
{
    public static TrackaCatCanvasController controller;
    private Animator canvasAnimator;

    void Awake()
    {
        controller = this;
        canvasAnimator = GetComponent<Animator>();
    }

    public void setAnimationTrigger(string triggerName)
    {
        if (canvasAnimator != null)
        {
            canvasAnimator.SetTrigger(triggerName);
        }
    }

    public void setAnimationBool(string boolName, bool val)
    {
        if (canvasAnimator != null)
        {
            canvasAnimator.SetBool(boolName, val);
        }
    }
}
