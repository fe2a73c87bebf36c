/*
 * Wires each tab's button so that a click fires that tab's trigger on this object's Animator.
 * Listeners are added once in Awake, and null tabs or a missing Animator are skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TabAnimatorControl : MonoBehaviour {
    public TabInControl[] tabs;

    Animator tabAnim;

    void Awake() {
        this.tabAnim = this.GetComponent<Animator>();
        if (this.tabAnim != null) {
            for (int i = 0; i < this.tabs.Length; i++) {
                // tab is declared inside the loop, so each listener captures its own tab and not
                // the last one.
                TabInControl tab = this.tabs[i];
                if (tab != null) {
                    tab.tabButton.onClick.AddListener(() => {
                        this.tabAnim.SetTrigger(tab.triggerString);
                    });
                }
            }
        }
    }
}

[System.Serializable]
public class TabInControl {
    public string triggerString;
    public Button tabButton;
}
