/*
 * Entry point for showing tips: Awake finds the tips canvas animator under a scene object named
 * TipsWrapper, if one exists. showTipForId records the id, including repeats, and forwards it to
 * TipsCanvas.shared.
 */
using UnityEngine;
using System.Collections.Generic;

public class TipsController : MonoBehaviour {

    public static TipsController controller;
    [HideInInspector]
    public Animator anim;
    [HideInInspector]
    public float tipFloat;
    [HideInInspector]
    public GameObject tipWrapper;
    [HideInInspector]
    private List<float> tipsDone = new List<float>();

    void Awake()
    {
        controller = this;
        tipWrapper = GameObject.Find("TipsWrapper");
        // anim stays null when no TipsWrapper object is in the scene.
        if (tipWrapper != null)
        {
            GameObject tipsCanvasObj = tipWrapper.transform.FindChild("TipsCanvas").gameObject;
            anim = tipsCanvasObj.GetComponent<Animator>();
        }
    }
    
    public void showTipForId(float id)
    {
        tipsDone.Add(id);
        tipFloat = id;
        TipsCanvas.shared.setTip(id);
    }
}
