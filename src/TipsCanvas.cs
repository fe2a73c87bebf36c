/*
 * Holds the tip overlay's animator and a static flag for whether a tip is up. Update keeps the
 * animator's isGamepad value at 0 for mouse and keyboard or 1 otherwise. setTip, hideTip, suspend
 * and resume toggle the showing bool, and hideTip acts only for the current tip id.
 */
using UnityEngine;

public class TipsCanvas : MonoBehaviour {

    public static TipsCanvas shared;
    public static bool isShowing;
    public bool isShowingDebug;

    [HideInInspector]
    public Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
        shared = this;
    }

    void Update()
    {
        isShowingDebug = isShowing;
        if (GameControls.controls.GetInputState() == InputState.MouseKeyboard)
        {
            // The value is written only when it differs from the wanted one, so the animator is
            // not set again every frame.
            if (anim.GetFloat("isGamepad") != 0.0f)
            {
                anim.SetFloat("isGamepad", 0.0f);
            }
        }
        else
        {
            if (anim.GetFloat("isGamepad") != 1.0f)
            {
                anim.SetFloat("isGamepad", 1.0f);
            }
        }
    }

    void OnDisable()
    {
        isShowing = false;
    }

    void OnDestroy()
    {
        isShowing = false;
    }

    /// <summary>
    /// Hides the tip without clearing isShowing, so resumeTip can bring it back.
    /// </summary>
    public void suspendTip()
    {
        anim.SetBool("showing", false);             
    }

    public void resumeTip()
    {
        if (isShowing == true)
        {
        anim.SetBool("showing", true);
        }
    }

    public void setTip(float tipNum)
    {
        isShowing = true;
        anim.SetFloat("tipID", tipNum);
        anim.SetBool("showing", true);
    }

    public void hideTip(float tipNum)
    {
        // Ignores ids other than the one on screen; for example, with tip 3 showing, hideTip(2)
        // leaves it visible.
        if((isShowing == true) && (anim.GetFloat("tipID") == tipNum))
        {
            isShowing = false;
            anim.SetBool("showing", false);
        }
    }

    /// <summary>
    /// Like suspendTip, this leaves isShowing set, so a later resumeTip shows the tip again.
    /// </summary>
    public void closePressed()
    {
        anim.SetBool("showing", false);
    }
}
