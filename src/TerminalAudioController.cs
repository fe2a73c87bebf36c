using UnityEngine;

/// <summary>
/// A terminal's sounds: entering and leaving its screen, and the login animation's typing.
/// </summary>
public class TerminalAudioController : MonoBehaviour
{
    public AudioSource enterSource;
    public AudioSource exitSource;
    public AudioSource loginSource;

    public void enterTerminal()
    {
        if (enterSource != null)
        {
            enterSource.Play();
        }
    }

    public void exitTerminal()
    {
        if (exitSource != null)
        {
            exitSource.Play();
        }
    }

    public void playLoginAnimSounds()
    {
        if (loginSource != null)
        {
            loginSource.Play();
        }
    }
}
