/*
 * Each frame Update makes the view match the stack: it hides a shown dialog that is not the top
 * one, shows the top one, runs its Update and drops it once it reports StopDisplaying. Controller
 * connect and disconnect events set a flag that LateUpdate ages by one frame, so the change stays
 * visible through the following frame.
 */
using System.Collections.Generic;
using UnityEngine;
using PlatformLayer;

/// <summary>
/// The stack of message dialogs. The registered view shows the dialog of highest priority (the
/// latest pushed among equals) and each frame lets it update; a dialog that stops displaying leaves
/// the stack and the next one is shown.
/// </summary>
public class PL_DialogManager : MonoBehaviour
{
    /// <summary>
    /// Kept in push order, which GetTopDialog relies on so that the later dialog wins when
    /// priorities tie.
    /// </summary>
    List<PLD_MessageDialog_Model> m_lstDialogStack = new List<PLD_MessageDialog_Model>();
    bool m_bControllersChangedThisFrame;
    bool m_bControllersChangedLastFrame;
    /// <summary>
    /// Subscription is tried every Update until the identity manager and its controller manager
    /// exist, then it happens once.
    /// </summary>
    bool m_bSubscribedToControllerManager;

    public void PushDialogOntoDisplayStackIfNotAlreadyInStack(PLD_MessageDialog_Model cDialog)
    {
        // A dialog already in the stack is not added twice and is not told VWasAddedToStack again.
        if (m_lstDialogStack.Contains(cDialog))
        {
            return;
        }

        m_lstDialogStack.Add(cDialog);
        cDialog.VWasAddedToStack(this);
    }

    public bool IsDisplayingADialog()
    {
        PLUI_MessageDialog_View cView = PLManager.Get().MessageDialogUI;
        return null != cView && null != cView.GetCurrentlyDisplayedDialog();
    }

    public bool ControllersHaveBeenAddedOrRemovedSinceLastFrame()
    {
        // True in the frame of the change and the next one, since LateUpdate copies this frame's
        // flag into last frame's before clearing it.
        return m_bControllersChangedLastFrame || m_bControllersChangedThisFrame;
    }

    void Awake()
    {
        this.CreateSingletonOrDestroyIfDuplicate();
    }

    void Update()
    {
        SubscribeToControllerManager();

        PLUI_MessageDialog_View cView = PLManager.Get().MessageDialogUI;
        if (null == cView)
        {
            return;
        }

        PLD_MessageDialog_Model cTop = GetTopDialog();
        PLD_MessageDialog_Model cShown = cView.GetCurrentlyDisplayedDialog();
        if (cShown != cTop)
        {
            if (null != cShown)
            {
                cView.HideDialog(cShown);
            }
            if (null != cTop)
            {
                cView.ShowDialog(cTop);
            }
        }

        // A dialog that finishes leaves the view hidden this frame, and the next top is shown on
        // the following Update.
        if (null != cTop && PLD_MessageDialog_Model.EUpdateStatus.StopDisplaying == cTop.Update(cView))
        {
            m_lstDialogStack.Remove(cTop);
            cView.HideDialog(cTop);
        }
    }

    void LateUpdate()
    {
        m_bControllersChangedLastFrame = m_bControllersChangedThisFrame;
        m_bControllersChangedThisFrame = false;
    }

    void OnDestroy()
    {
        if (this == Singleton<PL_DialogManager>.Instance)
        {
            Singleton<PL_DialogManager>.DestroyBySettingToNull();
        }
    }

    PLD_MessageDialog_Model GetTopDialog()
    {
        PLD_MessageDialog_Model cTop = null;
        foreach (PLD_MessageDialog_Model cDialog in m_lstDialogStack)
        {
            // With >= a later entry replaces an equal one: with priorities 1, 2, 2 in push order,
            // the last 2 is returned.
            if (null == cTop || cDialog.Priority >= cTop.Priority)
            {
                cTop = cDialog;
            }
        }
        return cTop;
    }

    void SubscribeToControllerManager()
    {
        PL_IdentityManager cIdentityManager = PLManager.Get().IdentityManager;
        if (m_bSubscribedToControllerManager || null == cIdentityManager || null == cIdentityManager.ControllerManager)
        {
            return;
        }

        cIdentityManager.ControllerManager.Event_OnControllerWasConnected += CB_OnControllersChanged;
        cIdentityManager.ControllerManager.Event_OnControllerWasDisconnected += CB_OnControllersChanged;
        m_bSubscribedToControllerManager = true;
    }

    void CB_OnControllersChanged(SPL_ControllerID sController)
    {
        m_bControllersChangedThisFrame = true;
    }
}
