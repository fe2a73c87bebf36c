/*
 * On every instance that is not the server, disables the assigned animator so only the server
 * animates the platform.
 */
using UnityEngine;
using UnityEngine.Networking;

public class LevelPlatformNetworked : NetworkBehaviour
{
    public Animator animatorToDisableAsClient;

    // Use this for initialization
    void Start ()
    {
        if (!isServer && animatorToDisableAsClient != null)
        {
            animatorToDisableAsClient.enabled = false;
        }
    }
	
}
