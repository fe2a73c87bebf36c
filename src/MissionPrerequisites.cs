using UnityEngine;

/// <summary>
/// Sits on a mission's prefab and says whether the mission may start. The base has no
/// conditions; a mission with some overrides getPrerequisitesMet. The reason shown is the
/// mission's localised prerequisites text.
/// </summary>
public class MissionPrerequisites : MonoBehaviour
{
    public MissionDetails mission;

    public virtual bool getPrerequisitesMet()
    {
        return true;
    }

    public virtual string getPrerequisitesFailedReason()
    {
        return mission.getLocalisedMissionPrerequisites();
    }
}
