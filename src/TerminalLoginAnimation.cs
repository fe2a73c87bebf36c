/*
 * Types fixed strings into the user name and password Text fields one character at a time. Each
 * character waits a random 0 to 0.03 seconds, measured with real time, so typing still advances
 * while Time.timeScale is 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TerminalLoginAnimation : MonoBehaviour {

    public Text userName;
    public Text password;


    public void typeOutUserName()
    {
        StartCoroutine(TypeText("uSeRnAmE_224142", userName));
    }

    public void typeOutPassword()
    {
        StartCoroutine(TypeText("********************", password));
    }

    IEnumerator TypeText(string text, Text textComp)
    {
        // Clears the field first, so starting the coroutine again restarts the typing rather than
        // appending to the old text.
        textComp.text = string.Empty;
        char[] textArr = text.ToCharArray();
        for (int i = 0; i < textArr.Length; i++)
        {
            char letter = textArr[i];
            textComp.text += letter;

            var lastTime = Time.realtimeSinceStartup;
            var timer = 0.0f;
            // A random factor near zero skips the wait loop entirely, so several characters can
            // appear in the same frame.
            float time = 0.03f * Random.Range(0.0f, 1.0f);
            while (timer < time)
            {
                timer += Time.realtimeSinceStartup - lastTime;
                lastTime = Time.realtimeSinceStartup;
                yield return null;
            }
        }
    }
}
