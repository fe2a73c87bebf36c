/*
 * Extension helpers: two set a CanvasGroup fully visible and usable or fully hidden and unusable,
 * and HasInIt forwards to List.Contains.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public static class PL_UtilityExtensionMethods 
{
    public static void ShowUIAndMakeUsable(this CanvasGroup cCG) 
    {
        cCG.alpha = 1.0f;
        cCG.blocksRaycasts = true;
        cCG.interactable = true;
    }
    public static void HideUIAndMakeUnusable(this CanvasGroup cCG)
    {
        cCG.alpha = 0.0f;
        // Turning off raycast blocking as well as alpha stops an invisible group from catching
        // clicks meant for UI behind it.
        cCG.blocksRaycasts = false;
        cCG.interactable = false;
    }

    /// <summary>
    /// Whether the list holds an item equal to this one.
    /// </summary>
    public static bool HasInIt<tType>(this List<tType> lstList, tType cItem)
    {
        return lstList.Contains(cItem);
    }
}
