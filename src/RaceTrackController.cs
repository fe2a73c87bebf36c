using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The bike race track. dropInTrack shows it with its drop-in animation, whose final event calls
/// dropInFinished (running dropInFinishedAction once); spawnInTrack shows it at once;
/// switchOffTrack hides it.
/// </summary>
public class RaceTrackController : MonoBehaviour
{
    public static RaceTrackController controller;

    public GameObject track;

    [HideInInspector]
    public UnityAction dropInFinishedAction;

    private Animator anim;

    void Awake()
    {
        controller = this;
        anim = GetComponent<Animator>();
    }

    public void dropInTrack()
    {
        track.SetActive(true);
        anim.SetTrigger("dropIn");
    }

    public void dropInFinished()
    {
        UnityAction action = dropInFinishedAction;
        dropInFinishedAction = null;
        if (action != null)
        {
            action();
        }
    }

    public void spawnInTrack()
    {
        track.SetActive(true);
    }

    public void switchOffTrack()
    {
        track.SetActive(false);
    }
}
