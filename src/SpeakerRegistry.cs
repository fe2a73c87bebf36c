using UnityEngine;

/// <summary>
/// Every conversation speaker of the game, looked up by id.
/// </summary>
public class SpeakerRegistry : MonoBehaviour
{
    public static SpeakerRegistry registry;

    public Speaker[] speakers = new Speaker[0];

    void Awake()
    {
        registry = this;
    }

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public Speaker findSpeakerWithId(int speakerId)
    {
        foreach (Speaker speaker in speakers)
        {
            if (speaker != null && speaker.speakerId == speakerId)
            {
                return speaker;
            }
        }
        return null;
    }
}
