/*
 * Checks start-up code on the test engine: the booter test watches the static sceneLoaded event
 * for two frames and expects eight additive loads in a fixed order, and the crypto test reads the
 * original and round-trip strings the service writes to the log.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : EngineTest
{
    [Fact]
    public void BooterLoadsThePlatformScenesAdditivelyInStepOrder()
    {
        var loaded = new List<string>();
        System.Action<Scene, LoadSceneMode> onLoaded = (s, mode) => { Assert.Equal(LoadSceneMode.Additive, mode); loaded.Add(s.name); };
        // Removed again in the finally, so the static event keeps no handler from this test once
        // it ends, even if Run throws.
        SceneManager.sceneLoaded += onLoaded;
        try
        {
            Make<PL_DefaultBooter>();
            Engine.Run(2);
        }
        finally { SceneManager.sceneLoaded -= onLoaded; }

        Assert.Equal(new[] { "00_PlatformLayer", "00a_GameSpecificData", "00b_SaveLoadUI", "00c_MessageDialogUI",
            "00d_UIButtonHelperBar", "00e_LoadingScreenUI", "00f_SplashContainer", "01_SplashScreens" }, loaded);
        Assert.Equal(9, SceneManager.sceneCount);
    }

    [Fact]
    public void CryptoServiceLogsARoundTripEqualToTheOriginal()
    {
        Make<CryptoService>();

        string original = log.Find(l => l.StartsWith("Original:")).Substring("Original:".Length).Trim();
        string roundTrip = log.Find(l => l.StartsWith("Round Trip:")).Substring("Round Trip:".Length).Trim();
        Assert.Equal("Here is some data to encrypt!", original);
        Assert.Equal(original, roundTrip);
    }
}
