using UnityEngine;

/// <summary>
/// An agent's own idle control (a float or integer Animator parameter, or a legacy idle by name
/// when the agent has no Animator), applied every frame so that a change to customControl, such
/// as a mission forcing an idle, takes effect at once.
/// </summary>
public class AnimatorCustomControl : MonoBehaviour
{
    public AnimatorCustomControlObject customControl = new AnimatorCustomControlObject();

    private Animator anim;
    private CivilianLegacyAnimation legacyAnim;

    void Awake()
    {
        anim = GetComponent<Animator>();
        legacyAnim = GetComponent<CivilianLegacyAnimation>();
    }

    void Update()
    {
        if (anim)
        {
            if (customControl.type == AnimatorControlType.floatType && !string.IsNullOrEmpty(customControl.animatorFloatName))
            {
                anim.SetFloat(customControl.animatorFloatName, customControl.floatToUse);
            }
            if (customControl.type == AnimatorControlType.intType && !string.IsNullOrEmpty(customControl.animatorIntegerName))
            {
                anim.SetInteger(customControl.animatorIntegerName, customControl.intToUse);
            }
        }
        else if (legacyAnim && !string.IsNullOrEmpty(customControl.legacyAnimationName))
        {
            legacyAnim.setIdle(customControl.legacyAnimationName);
        }
    }
}
