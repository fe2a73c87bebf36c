using UnityEngine;


/// <summary>
/// Singleton. OnInputManagerPreUpdate must run once per frame before the input module's Process,
/// since the "just changed" checks compare against the previous call.
/// </summary>
public class PLUI_NavigationMode : MonoBehaviour
{
  public enum EMode
  {
    Controller,
    Mouse
  }

  EMode m_eMode;
  EMode m_eModeLast;

  bool m_bMouseButtonPressedLastFrame_Left;
  bool m_bMouseButtonPressedLastFrame_Middle;
  bool m_bMouseButtonPressedLastFrame_Right;



  public bool ModeHasJustChangedToMouse()
  {
    return m_eModeLast == EMode.Controller && EMode.Mouse == m_eMode;
  }
  public bool ModeHasJustChangedToController()
  {
    return m_eModeLast == EMode.Mouse && EMode.Controller == m_eMode;
  }
  public bool ModeIs( EMode eTestVsThis ) // just because PL API requires a comparison each time..
  {
    return eTestVsThis == m_eMode;
  }

  public void OnInputManagerPreUpdate()
  {
    // Saved first so each change flag is true for exactly one update.
    m_eModeLast = m_eMode;

    PL_InputManager cInput = PLManager.Get().InputManager;

    if ( ! cInput.HasMouseAndKeyboardInput() )
    {
      // Consoles will always default to controller
      m_eMode = EMode.Controller;
      return;
    }

    // For identifying buttons pressed, we need to track it like joypad controllers
    bool bMouseLButtonJustPressed = m_bMouseButtonPressedLastFrame_Left != cInput.MouseButtonIsPressed( PL_InputManager.EMouseButtons.Left );
    bool bMouseMButtonJustPressed = m_bMouseButtonPressedLastFrame_Middle != cInput.MouseButtonIsPressed( PL_InputManager.EMouseButtons.Middle );
    bool bMouseRButtonJustPressed = m_bMouseButtonPressedLastFrame_Right != cInput.MouseButtonIsPressed( PL_InputManager.EMouseButtons.Right );

    // Any of these counts as mouse activity.
    bool bMouseInputJustHappened = ( bMouseLButtonJustPressed ||
                                     bMouseMButtonJustPressed ||
                                     bMouseRButtonJustPressed ||
                                     cInput.GetMouseWheel() != 0 ||
                                     cInput.MouseIsMoving() );

    bool bControllerInputIsActive = ControllerInputIsActive();  
    
    // Controller wins when both happen in one frame; with neither, the mode stays as it was.
    if (bControllerInputIsActive)
    {
      m_eMode = EMode.Controller;
    }
    else if (bMouseInputJustHappened)
    {
      m_eMode = EMode.Mouse;
    }
  }
  protected virtual bool ControllerInputIsActive()
  {
    return PLManager.Get().InputManager.ControllerIsInActiveUse( PLManager.Get().ActiveController );
  }


  void Awake()
  {
    PlatformLayer.UnityMonobehaviourSingletonHelper.CreateSingletonOrDestroyIfDuplicate<PLUI_NavigationMode>( this );
  }

  void Start()
  {
    // On consoles we'll use controller I think; and quite possibly they may still have mice.... it's a physical possibility but
    // we might not make it happen via the UI.
    if (PLManager.Get().InputManager.HasMouseAndKeyboardInput())
    {
      m_eMode = EMode.Mouse;
      m_eModeLast = EMode.Mouse;
    }
    else
    {
      m_eMode = EMode.Controller;
      m_eModeLast = EMode.Controller;
    }
  }
}
