/*
 * Each prompt is a GameObject that is switched on or off according to the flags of the top stack
 * entry, and an empty stack hides every prompt. Requesters are matched by reference, and one
 * requester may push several entries. Hide removes that requester's newest entry, while
 * HideAllInStackShownBy removes all of its entries. Every change redraws the bar, and the user
 * name is filled in only when the top entry's flags ask for it and there is a valid active user.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlatformLayer;

/// <summary>
/// The bar of button prompts at the foot of the screen. Each Show pushes the requester's prompts on
/// a stack and the top entry is displayed, so a dialog's prompts cover the menu's and the menu's
/// come back when the dialog hides its own.
/// </summary>
public class PLUI_ButtonHelpBar : MonoBehaviour
{
    /// <summary>
    /// Flags combine as bits; for example Confirm | Back = 6 shows those two prompts and hides the
    /// other three.
    /// </summary>
    [Flags]
    public enum EDisplayFlags
    {
        None = 0,
        UserName = 1,
        Confirm = 2,
        Back = 4,
        Navigation = 8,
        UserPicker = 16
    }

    public GameObject m_UserName;
    public Text m_UserNameText;
    public GameObject m_Confirm;
    public GameObject m_Back;
    public GameObject m_Navigation;
    public GameObject m_UserPicker;

    class SRequest
    {
        /// <summary>
        /// The == test on object compares references, so only the same instance counts as the same
        /// requester.
        /// </summary>
        public object cRequester;
        public EDisplayFlags eFlags;
    }

    List<SRequest> m_lstStack = new List<SRequest>();

    public void Show(object cRequester, EDisplayFlags eFlags)
    {
        // Duplicate entries are allowed, so pushing twice needs two Hide calls to undo.
        m_lstStack.Add(new SRequest { cRequester = cRequester, eFlags = eFlags });
        UpdateDisplay();
    }

    /// <summary>
    /// Removes the requester's latest entry.
    /// </summary>
    public void Hide(object cRequester)
    {
        // Take the stack [menu, dialog, menu]: Hide(menu) removes index 2 and the dialog's prompts
        // show. When no entry matches, the display is still refreshed.
        int iIndex = m_lstStack.FindLastIndex(sRequest => sRequest.cRequester == cRequester);
        if (iIndex >= 0)
        {
            m_lstStack.RemoveAt(iIndex);
        }
        UpdateDisplay();
    }

    public void HideAllInStackShownBy(object cRequester)
    {
        m_lstStack.RemoveAll(sRequest => sRequest.cRequester == cRequester);
        UpdateDisplay();
    }

    public bool RequestersButtonsAreCurrentlyVisible(object cRequester)
    {
        // This is false on an empty stack and true only when the requester owns the top entry.
        return m_lstStack.Count > 0 && m_lstStack[m_lstStack.Count - 1].cRequester == cRequester;
    }

    EDisplayFlags GetDisplayedFlags()
    {
        return m_lstStack.Count > 0 ? m_lstStack[m_lstStack.Count - 1].eFlags : EDisplayFlags.None;
    }

    void Awake()
    {
        this.CreateSingletonOrDestroyIfDuplicate();
        // With the stack empty, this first refresh hides every prompt.
        UpdateDisplay();
    }

    void OnDestroy()
    {
        if (this == Singleton<PLUI_ButtonHelpBar>.Instance)
        {
            Singleton<PLUI_ButtonHelpBar>.DestroyBySettingToNull();
        }
    }

    void UpdateDisplay()
    {
        EDisplayFlags eFlags = GetDisplayedFlags();
        SetShown(m_UserName, eFlags, EDisplayFlags.UserName);
        SetShown(m_Confirm, eFlags, EDisplayFlags.Confirm);
        SetShown(m_Back, eFlags, EDisplayFlags.Back);
        SetShown(m_Navigation, eFlags, EDisplayFlags.Navigation);
        SetShown(m_UserPicker, eFlags, EDisplayFlags.UserPicker);

        // PLManager.Get is used without a check, so PLManager must exist before Awake runs here.
        // The && short-circuits, so ActiveUser is read only when the text and the flag are both
        // present.
        PLManager cPLM = PLManager.Get();
        if (null != m_UserNameText && 0 != (eFlags & EDisplayFlags.UserName) && cPLM.ActiveUser.IsValid())
        {
            m_UserNameText.text = cPLM.IdentityManager.UserManager.GetUserDisplayName(cPLM.ActiveUser);
        }
    }

    static void SetShown(GameObject objPrompt, EDisplayFlags eFlags, EDisplayFlags eFlag)
    {
        if (null != objPrompt)
        {
            objPrompt.SetActive(0 != (eFlags & eFlag));
        }
    }
}
