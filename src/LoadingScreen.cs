using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PlatformLayer;

/// <summary>
/// Covers level loads with the platform layer's loading screen (PLUI_LoadingScreen). A requested
/// level loads additively, becomes the active scene, and every other scene except the platform
/// layer's own is unloaded; the screen stays up at least its minimum display time. In multiplayer
/// it also shows how many players are in the room, until the host clears it (donePressed).
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public static LoadingScreen shared;
    public static bool isShowing;

    public Text playersInRoomText;

    static readonly string[] k_astrPlatformLayerScenes =
    {
        Constants.k_strScene_00_PlatformLayer,
        Constants.k_strScene_00a_GameSpecificData,
        Constants.k_strScene_00b_SaveLoadUI,
        Constants.k_strScene_00c_MessageDialogUI,
        Constants.k_strScene_00d_UIButtonHelperBar,
        Constants.k_strScene_00e_LoadingScreenUI,
        Constants.k_strScene_00f_SplashContainer
    };

    public void RequestLoadLevel(string strSceneName)
    {
        StartCoroutine(CoLoadLevel(strSceneName));
    }

    public void updatePlayersInRoomText()
    {
        if (null != playersInRoomText)
        {
            playersInRoomText.text = GameObject.FindGameObjectsWithTag("Player").Length + "/" + ApplicationModel.multiplayerPlayerMax;
        }
    }

    public void donePressed()
    {
        isShowing = false;
        PLManager.Get().LoadingScreenUI.Hide();
    }

    IEnumerator CoLoadLevel(string strSceneName)
    {
        PLUI_LoadingScreen cUI = PLManager.Get().LoadingScreenUI;
        float fShownAt = Time.unscaledTime;
        isShowing = true;
        cUI.Show();
        PLManager.Get().FromGame_InformLoadingStarted();

        List<Scene> lstScenesToUnload = new List<Scene>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene cScene = SceneManager.GetSceneAt(i);
            if (System.Array.IndexOf(k_astrPlatformLayerScenes, cScene.name) < 0)
            {
                lstScenesToUnload.Add(cScene);
            }
        }

        yield return SceneManager.LoadSceneAsync(strSceneName, LoadSceneMode.Additive);
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(strSceneName));
        foreach (Scene cScene in lstScenesToUnload)
        {
            yield return SceneManager.UnloadSceneAsync(cScene);
        }

        while (Time.unscaledTime - fShownAt < cUI.GetMinimumLoadingScreenDisplayTime())
        {
            yield return null;
        }

        PLManager.Get().FromGame_InformLoadingStopped();
        donePressed();
    }

    void Awake()
    {
        shared = this;
        isShowing = false;
    }

    void OnDestroy()
    {
        if (this == shared)
        {
            shared = null;
        }
    }
}
