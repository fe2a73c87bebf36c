/*
 * Logs a completion message with the achievement's name and completed text to the console.
 */
using UnityEngine;

public class Achievement : MonoBehaviour
{
    public string achievementName;
    public string completedString;
    public int id;
    public void completeAchievement()
    {
        Debug.Log("\nAchievement Complete!\n" + achievementName + "\n" + completedString);
    }
}
