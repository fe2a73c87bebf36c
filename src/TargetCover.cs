/*
 * Lets an enemy settle into its chosen cover. Entering the trigger of coverObjectToUse while not
 * already in cover ends the search. For crouch cover it also shrinks the capsule and slows the
 * TargetPathing agent, and stopCrouchingInCover undoes both.
 */
using UnityEngine;

public class TargetCover : CoverScript
{
    public override void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == coverObjectToUse && !inCover)
        {
            if (coverObjectToUse.GetComponent<CoverZone>().isCrouchCover) // If crouch cover, enable crouching
            {
                startCrouchingInCover();
            }
            seekingCover = false;
            inCover = true;
        }

    }

    public override void startCrouchingInCover()
    {
        // Do the things to stop the enemy in place.

        this.GetComponent<TargetPathing>().crouching = true;
        GetComponent<Animator>().SetBool("crouch", true);

        var collider = GetComponent<CapsuleCollider>();
        // The height check keeps repeat calls from reapplying the change; for example, a runSpeed
        // of 4 gives a crouched speed of 3.
        if (collider.height != 1)
        {
            collider.height = 1;
            collider.center = new Vector3(0, 0.5f, 0);
            GetComponent<TargetPathing>().agent.speed = 0.75f * GetComponent<TargetPathing>().runSpeed;
        }

    }

    public override void stopCrouchingInCover()
    {
        this.GetComponent<TargetPathing>().crouching = false;
        GetComponent<Animator>().SetBool("crouch", false);

        var collider = GetComponent<CapsuleCollider>();
        // A height of 2.4 with centre 1.25 puts the capsule's base at 0.05, and speed goes back to
        // the full runSpeed.
        if (collider.height != 2.4f)
        {
            collider.height = 2.4f;
            collider.center = new Vector3(0, 1.25f, 0);
            GetComponent<TargetPathing>().agent.speed = this.GetComponent<TargetPathing>().runSpeed;
        }
    }

}
