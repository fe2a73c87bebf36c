using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests : EngineTest
{
    static T Child<T>(Transform parent, string path) where T : Component
    {
        Transform t = parent;
        foreach (string name in path.Split('/'))
        {
            Transform next = t.Find(name);
            if (next == null)
            {
                next = new GameObject(name).transform;
                next.SetParent(t);
            }
            t = next;
        }
        return t.gameObject.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
    }

    // Job 36 (the canvas part): the race canvas shows the lap and the running time.
    [Fact]
    public void RaceCanvasShowsLapAndTime()
    {
        GameObject wrapper = new GameObject("RaceWrapper");
        ChildCanvasEnabler enabler = wrapper.AddComponent<ChildCanvasEnabler>();
        GameObject canvasObj = new GameObject("RaceTrackCanvas");
        canvasObj.transform.SetParent(wrapper.transform);
        enabler.childTransform = canvasObj.transform;
        const string bg = "TopLeftGroup/TopTopLeftWhiteBG/";
        Child<Transform>(canvasObj.transform, bg + "SplitsGroup");
        Text lap = Child<Text>(canvasObj.transform, bg + "Lap_Group/Lap_Ammount");
        Text time = Child<Text>(canvasObj.transform, bg + "Time_Group/Time_Ammount");
        Child<Text>(canvasObj.transform, bg + "Position_Group/P_Ammount");
        RaceTrackCanvas canvas = canvasObj.AddComponent<RaceTrackCanvas>();

        canvas.setShowing(true);
        canvas.startRace(3);
        Assert.Equal("1/3", lap.text);
        Engine.RunFor(1.5f);
        Assert.StartsWith("00:01", time.text);
        canvas.setLap(2);
        Assert.Equal("2/3", lap.text);
    }
}
