/*
 * Keeps an agent's emotional state and mirrors each change onto two animators: the one on the
 * EmotionalMarker child and the on-screen marker that OnScreenMarkerManager returns in Start.
 * Awake caches that child animator and the pathing component. Start registers the marker hidden
 * and applies any friendliness already set, and OnDestroy unregisters it by transform. Each setter
 * writes state before firing a trigger named after it and skips a repeat of the current state. A
 * setter is refused while pathing reports ragdolling, except when the target is chill. Chill and
 * dead hide the marker, and the other states show it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmotionalController : MonoBehaviour
{
    //Refs
    [HideInInspector]
    public Animator emotionAnim;
    /// <summary>
    /// Every setter compares against this so the same trigger is not fired twice in a row; a value
    /// of dead also blocks setChill.
    /// </summary>
    public EmotionState state;          //serialized so i can know what state it is in the editor

    /// <summary>
    /// This is null until Start runs, and every setter checks it, so a change made before then
    /// reaches only the local animator.
    /// </summary>
    [HideInInspector]
    public GuiMarker guiMarker;     //The Marker object...

    [HideInInspector]
    public AgentEnforcerPathing pathing;

    //
    //Friendliness => Want this to be here so that the marker can be updated/initialized properly
    //
    [HideInInspector]
    public bool isFriendlyToPlayer = false;

    /// <summary>
    /// This is virtual, so a subclass can replace these lookups; an override that skips this one
    /// leaves emotionAnim null.
    /// </summary>
    public virtual void Awake()
    {
        // Find with a plain name searches only the direct children of this transform.
        emotionAnim = transform.Find("EmotionalMarker").GetComponent<Animator>();
        pathing = GetComponent<AgentEnforcerPathing>();
    }

    public virtual void Start()
    {
        // The marker is keyed by this transform, which OnDestroy passes back to remove it.
        guiMarker = OnScreenMarkerManager.manager.addMarkerType(OnScreenMarkerType.agentEmotion, transform);
        // The marker starts hidden; a later setter for scanning, aggro, protective or spotting, or
        // a call to setFriendly, turns it on.
        guiMarker.markerActive = false;

        // This picks up a flag set by setFriendly before the marker existed; a false flag is not
        // pushed here.
        if (isFriendlyToPlayer)
        {
            guiMarker.anim.SetBool("isFriendly", isFriendlyToPlayer);
        }
    }

    public virtual void OnDestroy()
    {
        // Removal is keyed by the same transform that Start passed to addMarkerType.
        if (OnScreenMarkerManager.manager != null) //because of scene restarts
        {
            OnScreenMarkerManager.manager.removeMarker(transform);
        }
    }

    public virtual void setChill()
    {
        // This needs the local animator initialized, not only present, and it does not check
        // ragdolling, so an agent can calm down mid-ragdoll.
        if (emotionAnim != null && emotionAnim.isInitialized)
        {
            // Dead blocks this path, so a dead agent stays dead here; setState is the route from
            // dead back to chill.
            if (state != EmotionState.chill && state != EmotionState.dead)
            {
                state = EmotionState.chill;
                // Both animators are driven by triggers named Chill, Scanning, Aggro, Protective,
                // Spotting and Dead.
                emotionAnim.SetTrigger("Chill");

                if (guiMarker != null && guiMarker.anim.isInitialized)
                {
                    // disableMarker is called only when the marker is showing; markerActive is
                    // then cleared either way.
                    if (guiMarker.markerActive)
                    {
                        guiMarker.disableMarker();
                    }

                    guiMarker.markerActive = false;
                    guiMarker.anim.SetTrigger("Chill");
                }
            }
        }
    }

    public virtual void setScanning()
    {
        // While ragdolling, the request is dropped and state keeps its old value; for example,
        // setScanning during a ragdoll leaves aggro in place.
        if (!pathing.getIsRagdolling())
        {
            if (emotionAnim != null)
            {
                // Guarding on state keeps the trigger from being queued again while that state
                // already holds.
                if (state != EmotionState.scanning)
                {
                    state = EmotionState.scanning;
                    emotionAnim.SetTrigger("Scanning");

                    if (guiMarker != null && guiMarker.anim.isInitialized)
                    {
                        // Each non-calm state sets markerActive without checking it first, unlike
                        // the hide path.
                        guiMarker.markerActive = true;
                        guiMarker.anim.SetTrigger("Scanning");
                    }
                }
            }
        }
    }

    public virtual void setAggro()
    {
        if (!pathing.getIsRagdolling())
        {
            if (emotionAnim != null)
            {
                if (state != EmotionState.aggro)
                {
                    state = EmotionState.aggro;
                    emotionAnim.SetTrigger("Aggro");

                    if (guiMarker != null && guiMarker.anim.isInitialized)
                    {
                        guiMarker.markerActive = true;
                        guiMarker.anim.SetTrigger("Aggro");
                    }
                }
            }
        }
    }

    public virtual void setProtective()
    {
        if (!pathing.getIsRagdolling())
        {
            if (emotionAnim != null)
            {
                if (state != EmotionState.protective)
                {
                    state = EmotionState.protective;
                    emotionAnim.SetTrigger("Protective");

                    if (guiMarker != null && guiMarker.anim.isInitialized)
                    {
                        guiMarker.markerActive = true;
                        guiMarker.anim.SetTrigger("Protective");
                    }
                }
            }
        }
    }

    public virtual void setSpotting()
    {
        if (!pathing.getIsRagdolling())
        {
            if (emotionAnim != null)
            {
                if (state != EmotionState.spotting)
                {
                    state = EmotionState.spotting;
                    emotionAnim.SetTrigger("Spotting");

                    if (guiMarker != null && guiMarker.anim.isInitialized)
                    {
                        guiMarker.markerActive = true;
                        guiMarker.anim.SetTrigger("Spotting");
                    }
                }
            }
        }
    }

    public virtual void setDead()
    {
        // With no pathing component, or while ragdolling, the call does nothing.
        if (pathing != null && !pathing.getIsRagdolling())
        {
            if (emotionAnim != null)
            {
                // Once the agent is dead, repeat calls fire nothing.
                if (state != EmotionState.dead)
                {
                    state = EmotionState.dead;
                    emotionAnim.SetTrigger("Dead");

                    if (guiMarker != null && guiMarker.anim.isInitialized)
                    {
                        if (guiMarker.markerActive)
                        {
                            guiMarker.disableMarker();
                        }

                        guiMarker.markerActive = false;
                        guiMarker.anim.SetTrigger("Dead");
                    }
                }
            }
        }
    }

    /// <summary>
    /// This single entry point covers every state. It combines the ragdoll rule used by most
    /// setters with setChill's initialized-animator check, and unlike setChill it lets a dead agent
    /// return to chill.
    /// </summary>
    public virtual void setState(EmotionState nextState)
    {
        //Check if we can...
        if (!pathing.getIsRagdolling() || nextState == EmotionState.chill)
        {
            if (emotionAnim != null && emotionAnim.isInitialized)
            {
                if (nextState != state) //avoid triggering an animation again that is already triggered.
                {
                    // state is updated before the switch, so the switch and any reader of state
                    // see the new value.
                    state = nextState;

                    switch (state)
                    {
                        case (EmotionState.chill):
                            emotionAnim.SetTrigger("Chill");

                            if (guiMarker != null && guiMarker.anim.isInitialized)
                            {
                                if (guiMarker.markerActive)
                                {
                                    guiMarker.disableMarker();
                                }

                                guiMarker.markerActive = false;
                                guiMarker.anim.SetTrigger("Chill");
                            }

                            break;

                        case (EmotionState.aggro):
                            emotionAnim.SetTrigger("Aggro");

                            if (guiMarker != null && guiMarker.anim.isInitialized)
                            {
                                guiMarker.markerActive = true;
                                guiMarker.anim.SetTrigger("Aggro");
                            }

                            break;

                        case (EmotionState.protective):
                            emotionAnim.SetTrigger("Protective");

                            if (guiMarker != null && guiMarker.anim.isInitialized)
                            {
                                guiMarker.markerActive = true;
                                guiMarker.anim.SetTrigger("Protective");
                            }

                            break;

                        case (EmotionState.scanning):
                            emotionAnim.SetTrigger("Scanning");

                            if (guiMarker != null && guiMarker.anim.isInitialized)
                            {
                                guiMarker.markerActive = true;
                                guiMarker.anim.SetTrigger("Scanning");
                            }

                            break;

                        case (EmotionState.spotting):
                            emotionAnim.SetTrigger("Spotting");

                            if (guiMarker != null && guiMarker.anim.isInitialized)
                            {
                                guiMarker.markerActive = true;
                                guiMarker.anim.SetTrigger("Spotting");
                            }

                            break;

                        case (EmotionState.dead):
                            emotionAnim.SetTrigger("Dead");

                            if (guiMarker != null && guiMarker.anim.isInitialized)
                            {
                                if (guiMarker.markerActive)
                                {
                                    guiMarker.disableMarker();
                                }

                                guiMarker.markerActive = false;
                                guiMarker.anim.SetTrigger("Dead");
                            }

                            break;

                        // Any EmotionState value not listed above is handled exactly like dead.
                        default:
                            emotionAnim.SetTrigger("Dead");
                            if (guiMarker != null && guiMarker.anim.isInitialized)
                            {
                                if (guiMarker.markerActive)
                                {
                                    guiMarker.disableMarker();
                                }

                                guiMarker.markerActive = false;
                                guiMarker.anim.SetTrigger("Dead");
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The flag is stored even when no animator is present, so Start can still apply it. With an
    /// animator, it also forces markerActive on, whatever the current state.
    /// </summary>
    public virtual void setFriendly(bool isFriendly)
    {
        isFriendlyToPlayer = isFriendly;
        if (emotionAnim != null)
        {
            emotionAnim.SetBool("isFriendly", isFriendly);

            if (guiMarker != null && guiMarker.anim.isInitialized)
            {
                guiMarker.markerActive = true;
                guiMarker.anim.SetBool("isFriendly", isFriendly);
            }
        }
    }
}
