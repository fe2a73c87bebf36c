using UnityEngine;

/// <summary>
/// A nemesis's cover: CoverScript's choice of zones (a mission may restrict it to its own zones
/// through availableCoverZones and shouldOnlyUseSelectedCoverZones), crouching through the
/// nemesis's Animator in crouch cover.
/// </summary>
public class NemesisCover : CoverScript
{
    public override void startCrouchingInCover()
    {
        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetBool("crouch", true);
        }
    }

    public override void stopCrouchingInCover()
    {
        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetBool("crouch", false);
        }
    }
}
