/*
 * Toggles a registered loading canvas that draws above the load/save and message dialog canvases.
 * It also exposes an inspector-set minimum display time for callers.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLUI_LoadingScreen: MonoBehaviour
{
  public Canvas m_LoadingScreenCanvas;
  public CanvasGroup m_LoadingScreenCanvasGroup;
  public float m_MinimumLoadingScreenDisplayTime = 0.5f;

  public void Show()
  {
    m_LoadingScreenCanvas.enabled = true;
    m_LoadingScreenCanvasGroup.alpha = 1;
  }

  public void Hide()
  {
    m_LoadingScreenCanvas.enabled = false;
    m_LoadingScreenCanvasGroup.alpha = 0;
  }

  public float GetMinimumLoadingScreenDisplayTime()
  {
    return m_MinimumLoadingScreenDisplayTime;
  }

  void Awake()
  {
    PLManager.Get().RegisterUI_LoadingScreen( this );
    // Only the alpha is cleared here. The canvas keeps its scene-set enabled state until Show or
    // Hide runs.
    m_LoadingScreenCanvasGroup.alpha = 0;
    m_LoadingScreenCanvas.sortingOrder = 1003; // Load screen on top of message dialog!
  }
}
