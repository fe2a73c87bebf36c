/*
 * Toggles the tower's "open" animator bool, touching the animator only when the requested state
 * differs from the current one.
 */
using UnityEngine;

public class RadioTower : MonoBehaviour
{
    public static RadioTower shared;
    private Animator anim;
    public bool isOpen = false;

    private void Start()
    {
        shared = this;
        anim = GetComponent<Animator>();
    }

    public void setOpen(bool setOpenState)
    {
        if (isOpen != setOpenState)
        {
            isOpen = setOpenState;
            anim.SetBool("open", isOpen);
        }
    }
}
