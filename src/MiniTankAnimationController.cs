using UnityEngine;

public class MiniTankAnimationController : MonoBehaviour
{
    [HideInInspector]
    public Animator anim;

    public float runSpeedThreshold; //speed in m/s that we start using the running torso

    //For movement -_-
    private bool isMoving = false;          //Turn true / false on and off
    private bool isRunning = false;          //Turn running on and off
    /// <summary>
    /// Last value sent to the animator; the local of the same name in setMovementVector shadows it.
    /// </summary>
    private float moveAngle = 0;    //0 <= x <= 360. Use this to know what direction the tank should move .. 

    void Awake() { 
        anim = GetComponent<Animator>();
    }

    //Sets the animations for movwement using the move vector.
    public void setMovementVector(Vector3 moveVec) {
        float speed = moveVec.magnitude;
        // Vector3.Angle gives 0..180 against the parent's forward, so this needs a parent.
        float moveAngle = Vector3.Angle(moveVec, transform.parent.forward);
 
        //calculate the cross from the direction between the player and the ally
        Vector3 cross = Vector3.Cross(transform.parent.forward, moveVec); 
        //calculate the dop product from the cross and the up vector
        float dot = Vector3.Dot(cross, Vector3.up);
        // Turns the angle into 0..360 by side. Moving right: Cross(forward, right) is up, dot 1,
        // and the angle stays 90. Moving left: dot −1, so 360 − 90 = 270.
        if (dot < 0) // and finaly check if the result is smaller or bigger than 0, < then player is on the RIGHT of the tank(CCW), >= then its on the TANK's LEFT (CW)
            moveAngle = 360 - moveAngle; //invert and AbsoluteValue the current angel, this is the last piece to have the angle clockwise( 0-360 )

        // Below 0.2 m/s the tank counts as stopped and the angle resets to 0; run speed is only
        // checked above it.
        if (speed > 0.2f) { //use a threshold shitt is moving slowly...
            // Animator parameters are written only on change.
            if(!isMoving) {
                 isMoving = true;
                 anim.SetBool("isMoving", isMoving);
            }

            //Do another check for running...
            if(speed > runSpeedThreshold) {
                if(!isRunning) {
                    isRunning = true;
                    anim.SetBool("running", isRunning);
                }
            }
            else {
                if(isRunning) {
                    isRunning = false;
                    anim.SetBool("running", isRunning);
                }
            }

            if (this.moveAngle != moveAngle) {
                this.moveAngle = moveAngle;
                anim.SetFloat("moveAngleFloat", this.moveAngle);
            }
        }
        else {
            //stopped
            if(isMoving) {
                isMoving = false;
                anim.SetBool("isMoving", isMoving);
                this.moveAngle = 0;
                anim.SetFloat("moveAngleFloat", this.moveAngle);
            }

            //since we use distnace to ally to know if we should run, this is just safer
            if(isRunning) {
                isRunning = false;
                anim.SetBool("running", isRunning);
            }
        }
    }

    public void setHitAtAngle(float hitAngle) {
        anim.SetFloat("hitAngle", hitAngle); 
        anim.SetTrigger("hit");
    }
    public void setExplode() {
        anim.SetTrigger("destroy"); //just sets the trigger flag
    }

    public void setJump() {
        anim.SetTrigger("jump"); //just sets the trigger flag
    }

    public void setLand() {
        anim.SetTrigger("land"); //just sets the trigger flag
    }
}
