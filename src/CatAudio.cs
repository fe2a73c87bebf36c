using UnityEngine;

/// <summary>
/// The tracka cat's sounds; atPlayer is its call on reaching the player.
/// </summary>
public class CatAudio : MonoBehaviour
{
    public AudioSource atPlayerSource;

    public void atPlayer()
    {
        if (atPlayerSource != null)
        {
            atPlayerSource.Play();
        }
    }
}
