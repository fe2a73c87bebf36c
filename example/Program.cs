// The start: the host's part only. It creates the first scene's object with PL_DefaultBooter,
// runs the frame loop for a while, and the engine log (Debug.Log) goes to the console.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
        SceneManager.sceneLoaded += (scene, mode) => Debug.Log("Scene loaded: " + scene.name + " (" + mode + ")");
        new GameObject("Booter").AddComponent<PL_DefaultBooter>();
        Engine.Run(frames);
        Debug.Log("Ran " + Time.frameCount + " frames, " + Time.time.ToString("0.00") + " s; " + SceneManager.sceneCount + " scenes loaded.");
    }
}
