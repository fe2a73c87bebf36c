/*
 * Loads the platform layer's scenes one at a time in additive mode, in three steps that the booter
 * calls in order. The first step loads the core platform-layer scene. The second loads four
 * game-specific scenes: game data, save/load UI, message dialog UI and button helper bar. The
 * third loads the loading-screen UI, the splash container and the splash screens scene. Each load
 * passes a message that states what the scene must contain or that it must be in the build.
 */
using UnityEngine;

namespace PlatformLayer
{
    public static class SceneHelper
    {
        public static void StepOne_AdditiveLoad_CorePlatformLayerScene()
        {
            LoadSceneAdditive(Constants.k_strScene_00_PlatformLayer, "all scenes in Assets/PlatformLayer/PL_Scenes & Assets/PlatformLayer/PL_Scenes/SubScenes must be added to the build");
        }
        public static void StepTwo_AdditiveLoad_MandatoryGameSpecificScenes()
        {
            LoadSceneAdditive(Constants.k_strScene_00a_GameSpecificData, "must contain an instance of a class derived from PL_GameSpecificBase (defines how saving loading etc. are handled for a specific title)");
            LoadSceneAdditive(Constants.k_strScene_00b_SaveLoadUI, "must supply a scene containing an instance of PLUI_LoadAndSave (controls the UI for autosave / load)");
            LoadSceneAdditive(Constants.k_strScene_00c_MessageDialogUI, "you must supply a scene containing an instance of PLUI_MessageDialog which controls the UI for message dialogs");
            LoadSceneAdditive(Constants.k_strScene_00d_UIButtonHelperBar, "you must supply a scene containing an instance of PLUI_ButtonHelperBar which controls the UI for the UI button helper bar");
        }
        public static void StepThree_AdditiveLoad_CoreAndGameSpecificScenesRequiredForBuilds()
        {
            LoadSceneAdditive(Constants.k_strScene_00e_LoadingScreenUI, "must supply a scene containing an instance of PLUI_LoadingScree which contains custom content for the loading scren");
            // The container scene is requested before the splash screens scene, but the splash
            // coroutine still waits for the container to register.
            LoadSceneAdditive(Constants.k_strScene_00f_SplashContainer, "must supply a scene containing an instance of PL_SplashScreenContainer which contains custom content for splash screens");
            LoadSceneAdditive(Constants.k_strScene_01_SplashScreens, "all scenes in Assets/PlatformLayer/PL_Scenes & Assets/PlatformLayer/PL_Scenes/SubScenes must be added to the build");
        }

        /// <summary>
        /// Additive mode keeps the scenes already loaded, so each call adds one more scene instead
        /// of replacing the current ones; Unity completes the load on a later frame, not during
        /// this call.
        /// </summary>
        public static void LoadSceneAdditive(string strSceneName, string strErrorMessage)
        {
            int iNumScenesLoaded = UnityEngine.SceneManagement.SceneManager.sceneCount;
            UnityEngine.SceneManagement.SceneManager.LoadScene(strSceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }
    }
}
