namespace PlatformLayer
{
    /// <summary>
    /// Names of the platform layer's scenes, in the order that SceneHelper and the splash screens
    /// load them. Each must be in the build settings.
    /// </summary>
    public static class Constants
    {
        public const string k_strScene_00_PlatformLayer = "00_PlatformLayer";
        public const string k_strScene_00a_GameSpecificData = "00a_GameSpecificData";
        public const string k_strScene_00b_SaveLoadUI = "00b_SaveLoadUI";
        public const string k_strScene_00c_MessageDialogUI = "00c_MessageDialogUI";
        public const string k_strScene_00d_UIButtonHelperBar = "00d_UIButtonHelperBar";
        public const string k_strScene_00e_LoadingScreenUI = "00e_LoadingScreenUI";
        public const string k_strScene_00f_SplashContainer = "00f_SplashContainer";
        public const string k_strScene_01_SplashScreens = "01_SplashScreens";
        public const string k_strScene_02_TitleScreen = "02_TitleScreen";
    }
}
