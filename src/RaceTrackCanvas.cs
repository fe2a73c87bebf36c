/*
 * Drives the race HUD: an elapsed-time clock, a lap counter, the player's position and a list of
 * per-racer split tags. startRace starts the clock and stores the lap total, and setLap rewrites
 * the lap text against that total. Each addTagForRacer call appends a tag and gives it the next
 * position number, so after clearTags racers must be added in finishing order. Visibility goes
 * through the ChildCanvasEnabler on the parent, and disabling the object clears the tags and stops
 * the clock.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceTrackCanvas : MonoBehaviour
{
    public static RaceTrackCanvas shared;

    public GameObject raceTag;
    public GameObject playerRaceTag;

    Text playerPositionText;
    Text lapText;
    Text currentTimeText;
    Transform raceTagParent;

    bool isShowing;

    ChildCanvasEnabler parentEnabler;

    /// <summary>
    /// Number of tags added since the last clearTags, which is also the position given to the next
    /// racer.
    /// </summary>
    int currentPosition;
    /// <summary>
    /// Time.time recorded by startRace; Update measures the clock from it.
    /// </summary>
    float timeAtRaceStart;
    bool countingUp;
    int numberOfLaps;

    void Awake()
    {
        RaceTrackCanvas.shared = this;

        // A ChildCanvasEnabler must be on the parent transform, and the four child paths below
        // must exist, or Awake throws.
        parentEnabler = transform.parent.GetComponent<ChildCanvasEnabler>();

        raceTagParent = transform.FindChild("TopLeftGroup/TopTopLeftWhiteBG/SplitsGroup");
        playerPositionText = transform.FindChild("TopLeftGroup/TopTopLeftWhiteBG/Position_Group/P_Ammount").GetComponent<Text>();
        lapText = transform.FindChild("TopLeftGroup/TopTopLeftWhiteBG/Lap_Group/Lap_Ammount").GetComponent<Text>();
        currentTimeText = transform.FindChild("TopLeftGroup/TopTopLeftWhiteBG/Time_Group/Time_Ammount").GetComponent<Text>();
    }

    /// <summary>
    /// Forwards to the parent enabler only when the requested state differs from the cached one, so
    /// repeated calls do nothing.
    /// </summary>
    public void setShowing(bool shouldShow)
    {
        if (shouldShow != isShowing)
        {
            isShowing = shouldShow;
            parentEnabler.setShouldShow(shouldShow);
        }
    }

    public void Update()
    {
        if (countingUp)
        {
            // For example, 75.237 s gives minutes 1, seconds 15.237 and hundredths about 23.7,
            // which displays as 01:15:24 because the "00" format rounds the hundredths.
            float raceTimePassed = Time.time - timeAtRaceStart;
            float minutesCount = Mathf.Floor(raceTimePassed / 60f);
            float secondsCount = raceTimePassed % 60f;
            float hundredthsCount = (secondsCount * 100) % 100;
            if (secondsCount > 59)
            {
                secondsCount = 59;
            }

            currentTimeText.text = string.Format("{0:00}:{1:00}:{2:00}", minutesCount, Mathf.Floor(secondsCount), hundredthsCount);
        }
    }

    /// <summary>
    /// Resets the HUD whenever the canvas goes inactive, so the next startRace begins with no tags
    /// and a blank timer.
    /// </summary>
    void OnDisable()
    {
        clearTags();
        isShowing = false;

        currentTimeText.text = string.Empty;
        countingUp = false;
    }

    public void startRace(int numberOfLapsToSet)
    {
        countingUp = true;
        timeAtRaceStart = Time.time;
        numberOfLaps = numberOfLapsToSet;
        // The lap display always starts at lap 1; setLap takes over after that.
        lapText.text = "1/" + numberOfLaps;
    }

    public void setLap(int lapNumber)
    {
        lapText.text = lapNumber + "/" + numberOfLaps;
    }

    /// <summary>
    /// Destroys every tag under the split group and restarts position numbering at 0. Destroy takes
    /// effect at the end of the frame, so the old tags still exist until then.
    /// </summary>
    public void clearTags()
    {
        foreach (Transform transf in raceTagParent)
        {
            Destroy(transf.gameObject);
        }
        currentPosition = 0;
    }

    /// <summary>
    /// Appends one racer tag, and each call's position is one higher than the previous one. The
    /// time is shown as a gap: the first racer gets "-", and the others get "+s:hh", built from
    /// seconds modulo 60 and hundredths. For example, a time of 63.25 displays as "+3:25".
    /// </summary>
    public void addTagForRacer(string name, float time, bool isPlayer)
    {
        currentPosition++;

        GameObject tagToUse = isPlayer ? playerRaceTag : raceTag;
        GameObject raceTagObj = Instantiate(tagToUse, Vector2.zero, Quaternion.identity) as GameObject;
        raceTagObj.transform.SetParent(raceTagParent);
        raceTagObj.transform.localScale = new Vector3(1, 1, 1);

        Text playerName = raceTagObj.transform.FindChild("RacerName_Text").GetComponent<Text>();
        Text playerPos = raceTagObj.transform.FindChild("Position_Text").GetComponent<Text>();
        Text playerTime = raceTagObj.transform.FindChild("Split_Text").GetComponent<Text>();

        playerName.text = name;
        playerPos.text = string.Empty + currentPosition;

        float raceRecord = time;
        float secondsRecord = raceRecord % 60f;
        float hundredthsRecord = (raceRecord * 100) % 100;
        if (secondsRecord > 59)
        {
            secondsRecord = 59;
        }

        if (currentPosition == 1)
        {
            playerTime.text = "-";
        }
        else
        {
            playerTime.text = "+" + string.Format("{0:0}:{1:00}", Mathf.Floor(secondsRecord), hundredthsRecord);
        }

        // Only the player's tag updates the large position readout.
        if (isPlayer)
        {
            playerPositionText.text = string.Empty + currentPosition;
        }
    }
}
