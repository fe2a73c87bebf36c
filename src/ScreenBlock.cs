using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Full-screen black overlay. fadeIn blacks the screen out and fadeOut reveals it again, each over
/// fadeTime seconds of real time (so it also runs while the game is paused); the action given to a
/// fade runs once, when that fade has finished. A new fade replaces the pending one.
/// </summary>
public class ScreenBlock : MonoBehaviour
{
    public static ScreenBlock shared;

    public float fadeTime = 0.5f;

    private CanvasGroup group;
    private float targetAlpha;
    private bool fading;
    private UnityAction postFadeAction;

    void Awake()
    {
        shared = this;
        group = GetComponent<CanvasGroup>();
        targetAlpha = group.alpha;
    }

    public void fadeIn(UnityAction actionWhenBlack)
    {
        startFade(1f, actionWhenBlack);
    }

    public void fadeOut(UnityAction actionWhenRevealed = null)
    {
        startFade(0f, actionWhenRevealed);
    }

    void startFade(float alpha, UnityAction action)
    {
        targetAlpha = alpha;
        postFadeAction = action;
        fading = true;
        group.blocksRaycasts = true;
    }

    void Update()
    {
        if (fading)
        {
            group.alpha = Mathf.MoveTowards(group.alpha, targetAlpha, Time.unscaledDeltaTime / fadeTime);
            if (group.alpha == targetAlpha)
            {
                fading = false;
                group.blocksRaycasts = (targetAlpha > 0f);
                UnityAction action = postFadeAction;
                postFadeAction = null;
                if (action != null)
                {
                    action();
                }
            }
        }
    }
}
