/*
 * Drives the same emotion states through a particle system's texture-sheet start frame and a
 * search plane object, both found under the EmotionalMarkerV2 child, instead of through animators.
 * Awake does not call the base Awake, so emotionAnim is never set. Start and OnDestroy are
 * overridden empty, so no on-screen marker is registered or removed. Each setter records state,
 * picks a start frame with setModulesForState and shows the search plane only for scanning. Dead
 * hides both the plane and the particle object instead of changing the frame.
 */
using UnityEngine;

public class EmotionalControllerV2 : EmotionalController { 
    [HideInInspector]
    public ParticleSystem emotionalParticle;
    ParticleSystem.TextureSheetAnimationModule texModule;
    [HideInInspector]
    public GameObject particleObject;
    [HideInInspector]
    public GameObject searchPlane;

    public override void Awake() {
	    pathing = GetComponent<AgentEnforcerPathing>();

        // A path argument lets FindChild reach a grandchild; if that child is absent, the particle
        // fields stay null.
        Transform particleChild = transform.FindChild("EmotionalMarkerV2/EmotionalParticle");

        if(particleChild != null) {
            particleObject = particleChild.gameObject;
            emotionalParticle = particleChild.GetComponent<ParticleSystem>();
            texModule = emotionalParticle.textureSheetAnimation;
        }

        Transform searchPlaneChild = transform.FindChild("EmotionalMarkerV2/SearchScanPlane");

        if(searchPlaneChild != null) {
            searchPlane = searchPlaneChild.gameObject;
        }
    }

    /// <summary>
    /// ParticleSystem module structs act as handles, so writing startFrame on this local copy
    /// changes the live particle system. Chill and aggro pick a frame based on isFriendlyToPlayer,
    /// and scanning and spotting share one frame. Dead, or any other state, leaves the frame
    /// unchanged.
    /// </summary>
    public void setModulesForState(EmotionState state) {
        ParticleSystem.TextureSheetAnimationModule m = emotionalParticle.textureSheetAnimation;

        switch(state) {
            case(EmotionState.chill) :
            if(isFriendlyToPlayer) {
                m.startFrame = 0.6666667f;
            }
            else {
                m.startFrame = 0.0f;
            }
            
            break;
            case(EmotionState.aggro) :
            if(isFriendlyToPlayer) {
                m.startFrame = 0.8333333f;
            }
            else {
                m.startFrame = 0.16666667f;
            }
            
            break;
            case(EmotionState.scanning) :
            m.startFrame = 0.33333334f;
            break;
            case(EmotionState.protective) :
            m.startFrame = 0.5f;
            break;
            case(EmotionState.spotting):
            m.startFrame = 0.33333334f;
            break;
        }
    }

    //Stop this from runnign
    public override void Start() {
        
    }

    public override void OnDestroy() {
        
    }

    /// <summary>
    /// This skips the ragdoll and animator checks of the base version, but dead still cannot be
    /// left through here.
    /// </summary>
    public override void setChill() {
        if(state != EmotionState.chill && state != EmotionState.dead) {
            state = EmotionState.chill;
            setModulesForState(state);

            tryDisableSearch();
        }
    }

    public override void setScanning() {
        if(!pathing.getIsRagdolling()) {
            if(state != EmotionState.scanning) {
                state = EmotionState.scanning;
                setModulesForState(state);
                tryEnableSearch();            
            }
        }
    }

    public override void setAggro() {
        if(!pathing.getIsRagdolling()) {
            if(state != EmotionState.aggro) {
                state = EmotionState.aggro;
                setModulesForState(state);
                tryDisableSearch();
            }
        }
    }

    public override void setProtective() {
        if(!pathing.getIsRagdolling()) {
            if(state != EmotionState.protective) {
                state = EmotionState.protective;
                setModulesForState(state);
                tryDisableSearch();
            }
        }
    }

    public override void setSpotting() {
        if(!pathing.getIsRagdolling()) {
            if(state != EmotionState.spotting) {
                state = EmotionState.spotting;
                setModulesForState(state);
                tryDisableSearch();
            }
        }
    }

    /// <summary>
    /// No frame is chosen for dead; hiding the particle object takes its place.
    /// </summary>
    public override void setDead() {
        if(pathing != null && !pathing.getIsRagdolling()) {
            if(state != EmotionState.dead) {
                state = EmotionState.dead;
                tryDisableSearch();
                tryDisableParticle();
            }
        }
    }

    /// <summary>
    /// This uses the same gating as the base version minus the animator-initialized check, since
    /// this class has no animator.
    /// </summary>
    public override void setState(EmotionState nextState) {
        //Check if we can...
        if(!pathing.getIsRagdolling() || nextState == EmotionState.chill) {
            // The comparison stops setModulesForState and the plane toggles from rerunning for an
            // unchanged state.
            if(nextState != state) { //avoid triggering an animation again that is already triggered.
                state = nextState;

                switch(state) {
                    case (EmotionState.chill) :
                    setModulesForState(state);
                    tryDisableSearch();
                    break;

                    case (EmotionState.aggro) :
                    setModulesForState(state);
                    tryDisableSearch();
                    break;

                    case (EmotionState.protective) :
                    setModulesForState(state);
                    tryDisableSearch();
                    break;

                    case (EmotionState.scanning) :
                    setModulesForState(state);
                    tryEnableSearch();
                    break;

                    case (EmotionState.spotting) :
                    setModulesForState(state);
                    tryDisableSearch();
                    break;

                    case (EmotionState.dead) :
                    tryDisableSearch();
                    tryDisableParticle();
                    break;

                    default:
                    tryDisableSearch();
                    tryDisableParticle();
                    break;
                }
            }
        }
    }



    /// <summary>
    /// Only the chill and aggro frames depend on friendliness, so only those states are refreshed.
    /// In any other state, the new flag takes effect at the next switch to chill or aggro.
    /// </summary>
    public override void setFriendly(bool isFriendly) {
        isFriendlyToPlayer = isFriendly; //keep this here

        //just reset the animation...
        if(state == EmotionState.chill) {
            setModulesForState(EmotionState.chill);
        }

        if(state == EmotionState.aggro) {
            setModulesForState(EmotionState.aggro);
        }
    }


    /// <summary>
    /// This compares against activeInHierarchy, so SetActive is called only when the plane
    /// currently looks active.
    /// </summary>
    public void tryDisableSearch() {
        if(searchPlane.activeInHierarchy) {
            searchPlane.SetActive(false);
        }
    }

    public void tryEnableSearch() {
        if(!searchPlane.activeInHierarchy) {
            searchPlane.SetActive(true);
        }
    }

    /// <summary>
    /// This uses the same check-then-toggle pattern as the search plane, applied to the particle
    /// object.
    /// </summary>
    public void tryDisableParticle() {
        if(particleObject.activeInHierarchy) {
            particleObject.SetActive(false);
        }
    }

    public void tryEnableParticle() {
        if(!particleObject.activeInHierarchy) {
            particleObject.SetActive(true);
        }
    }
}
