/*
 * Sets Time.timeScale back to 1 on Start, so game time runs at normal speed even if it was left
 * slowed or paused.
 */
using UnityEngine;

public class TimeStarter : MonoBehaviour 
{
    void Start()
    {
        Time.timeScale = 1.0f;
    }
}
