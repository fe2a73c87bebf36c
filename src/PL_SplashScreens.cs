/*
 * Plays the splash screens from the registered PL_SplashScreenContainer by crossfading between two
 * canvas groups, then shows the autosave message and requests the title screen. A coroutine
 * started in Start waits for the container. For each splash it fades the new sprite in on one
 * displayer while fading the other out, plays the splash's clip, holds for its display time in
 * real time, and then swaps the faders' roles. SplashFader moves one CanvasGroup's alpha at a
 * fixed rate per second toward 0 or 1.
 */
using UnityEngine;
using System.Collections;
using PlatformLayer;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class PL_SplashScreens : MonoBehaviour 
{
    public CanvasGroup m_SplashDisplayerA;
    public CanvasGroup m_SplashDisplayerB;

    public AudioSource m_SplashAudioSource;

    private void Awake()
    {
        // disable at start to avoid camera flickers
        m_SplashDisplayerA.alpha = 0.0f;
        m_SplashDisplayerB.alpha = 0.0f;
    }

    private void Start()
    {
        StartCoroutine(CoShowSplashesThenAutoSaveMessageThenLoadTitleScreen());
    }

    private void Update()
    {
    }


    private IEnumerator CoShowSplashesThenAutoSaveMessageThenLoadTitleScreen()
    {
        // Scenes loaded with SceneManager.LoadScene finish on a later frame, so the container may
        // not be registered yet when this starts.
        while(null == Singleton<PL_SplashScreenContainer>.Instance)
        {
            yield return null;
        }



        // The faders trade roles after each splash: one shows the new sprite fading in while the
        // other fades the previous sprite out.
        SplashFader   cSplashFader_In = new SplashFader(m_SplashDisplayerA);
        SplashFader   cSplashFader_Out = new SplashFader(m_SplashDisplayerB);

        // B starts blank and transparent, so on the first splash its fade-out is already finished
        // and only A fades in.
        cSplashFader_Out.ForceSprite(null);
        cSplashFader_Out.ForceAlpha(0.0f);


        int iMaxSplashes = PL_SplashScreenContainer.GetNumSplashes();
        int iCurrentSplash = 0;
        // With no splashes the loop is skipped and the autosave message follows straight away.
        while(iCurrentSplash < iMaxSplashes)
        {
            cSplashFader_In.InitFadeIn(PL_SplashScreenContainer.GetSplashSprite(iCurrentSplash), PL_SplashScreenContainer.GetFadeTime());
            cSplashFader_Out.InitFadeOut(PL_SplashScreenContainer.GetFadeTime());

            while(false == cSplashFader_In.FadeHasFinished() || false == cSplashFader_Out.FadeHasFinished())
            {
                // Yielding before updating leaves one unchanged frame after each fade starts;
                // unscaled delta keeps fades running when Time.timeScale is 0.
                yield return null;
                cSplashFader_In.UpdateFade(Time.unscaledDeltaTime);
                cSplashFader_Out.UpdateFade(Time.unscaledDeltaTime);
            }

            AudioClip clipToPlay = PL_SplashScreenContainer.GetSplashAudioClip(iCurrentSplash);
            // Skipped when the item has no clip, so a clip from an earlier splash keeps playing.
            if (clipToPlay)
            {
                if (m_SplashAudioSource.isPlaying)
                {
                    m_SplashAudioSource.Stop();
                }
                m_SplashAudioSource.clip = clipToPlay;
                m_SplashAudioSource.Play();
            }
                
            yield return new WaitForSecondsRealtime(PL_SplashScreenContainer.GetDisplayTime(iCurrentSplash));

            var cTemp = cSplashFader_Out;
            cSplashFader_Out = cSplashFader_In;
            cSplashFader_In = cTemp;

            ++iCurrentSplash;
        }


        // autosave for moving to this level
        PLManager.Get().LoadAndSaveUI.DisplayUI_AutoSaveMessage();
        yield return new WaitForSecondsRealtime(PL_SplashScreenContainer.GetDefaultDisplayTime());

        PLManager.Get().LoadAndSaveUI.HideAllUI();

        PLManager.Get().LoadingScreen.RequestLoadLevel(Constants.k_strScene_02_TitleScreen);
    }

    /// <summary>
    /// The CanvasGroup's GameObject must also carry an Image, since sprites are set on that Image
    /// while alpha is faded on the group.
    /// </summary>
    public class SplashFader
    {
        private float m_fFadeDeltaPerSecond;

        private Image m_cImage;
        private CanvasGroup m_cCanvasGroup;

        public SplashFader(CanvasGroup cCanvasGroup)
        {
            m_cCanvasGroup = cCanvasGroup;
            m_cImage = cCanvasGroup.GetComponent<Image>();
        }

        public void InitFadeIn(Sprite cSprite, float fFadeTime)
        {
            m_cImage.sprite = cSprite;
            // Rate is in alpha per second; a fade time of 0.5 gives 2, so at 60 fps alpha rises
            // about 0.033 per frame and reaches 1 after about 30 frames.
            m_fFadeDeltaPerSecond = 1.0f / fFadeTime;
        }

        public void InitFadeOut(float fFadeTime)
        {
            m_fFadeDeltaPerSecond = -1.0f / fFadeTime;
        }

        public void ForceSprite(Sprite cSprite)
        {
            m_cImage.sprite = cSprite;
        }

        public void ForceAlpha(float fForceThisAlpha)
        {
            m_cCanvasGroup.alpha = fForceThisAlpha;
        }

        public void UpdateFade(float fTimeStep)
        {
            float fAlphaDeltaThisFrame = m_fFadeDeltaPerSecond * fTimeStep;
            m_cCanvasGroup.alpha = Mathf.Clamp01(m_cCanvasGroup.alpha + fAlphaDeltaThisFrame);
        }

        public bool FadeHasFinished()
        {
            // Exact comparison works because Clamp01 returns exactly 0 or 1 once a step
            // overshoots; the sign of the rate picks which target counts as finished.
            return m_cCanvasGroup.alpha == (m_fFadeDeltaPerSecond < 0.0f ? 0.0f : 1.0f);
        }
    };
}
