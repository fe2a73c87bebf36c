using UnityEngine;

/// <summary>Something that switches its contents off and on over several frames when its area is culled or shown.</summary>
public class Streamer : MonoBehaviour
{
    public virtual void startDisable()
    {
    }

    public virtual void startEnable()
    {
    }
}
