/*
 * Shows one of three load/save overlays on a shared canvas by setting that canvas group's alpha to
 * 1 and the other two to 0. HideAllUI disables the canvas and zeroes all three.
 */
using UnityEngine;
using UnityEngine.UI;

public class PLUI_LoadAndSave: MonoBehaviour
{
  public Canvas m_LoadAndSaveUICanvas;
  public CanvasGroup m_AutoSaveMessage;
  public CanvasGroup m_LoadingUI;
  public CanvasGroup m_SavingUI;

  public void DisplayUI_AutoSaveMessage()
  {
    m_LoadAndSaveUICanvas.enabled = true;
    m_AutoSaveMessage.alpha = 1;
    m_LoadingUI.alpha = 0;
    m_SavingUI.alpha = 0;
  }

  public void DisplayUI_Saving()
  {
    m_LoadAndSaveUICanvas.enabled = true;
    m_SavingUI.alpha = 1;
    m_AutoSaveMessage.alpha = 0;
    m_LoadingUI.alpha = 0;
  }

  public void DisplayUI_Loading()
  {
    m_LoadAndSaveUICanvas.enabled = true;
    m_LoadingUI.alpha = 1;
    m_SavingUI.alpha = 0;
    m_AutoSaveMessage.alpha = 0;
  }

  public void HideAllUI()
  {
    m_LoadAndSaveUICanvas.enabled = false;
    m_LoadingUI.alpha = 0;
    m_SavingUI.alpha = 0;
    m_AutoSaveMessage.alpha = 0;
  }

  void Awake()
  {
    PLManager.Get().RegisterUI_LoadAndSave( this );
    // Sort order 1000 draws below the message dialog (1001) and the loading screen (1003).
    m_LoadAndSaveUICanvas.sortingOrder = 1000;
    HideAllUI();
  }
}
