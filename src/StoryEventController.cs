using UnityEngine;

/// <summary>
/// One-off story events of the current save slot (StoryEventStatus), read when the level starts
/// and written back as each happens.
/// </summary>
public class StoryEventController : MonoBehaviour
{
    public static StoryEventController controller;

    private StoryEventStatus status = new StoryEventStatus();

    void Awake()
    {
        controller = this;
        if (GameSaveManager.Instance != null)
        {
            status = GameSaveManager.Instance.GetStoryEventStatus();
        }
    }

    void Start()
    {
        if (status.pizzaDoorHasBeenOpened && PizzaDoorController.shared != null)
        {
            PizzaDoorController.shared.setPizzaDoorOpen();
        }
    }

    /// <summary>
    /// Set once the NuBaba missions have been opened and their introduction played.
    /// </summary>
    public bool nuBabaMissionsOpened
    {
        get { return status.nuBabaMissionsOpened; }
        set
        {
            status.nuBabaMissionsOpened = value;
            save();
        }
    }

    public void setPizzaDoorOpenedForFirstTime()
    {
        status.pizzaDoorHasBeenOpened = true;
        save();
    }

    void save()
    {
        if (GameSaveManager.Instance != null)
        {
            GameSaveManager.Instance.SetStoryEventStatus(status);
        }
    }
}
