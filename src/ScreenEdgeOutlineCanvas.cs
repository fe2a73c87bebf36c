/*
 * Mirrors two public flags, aggro and incognito, into same-named Animator booleans, writing to the
 * Animator only when a value actually changes. The static shared reference and the Animator are
 * both set in Start, so callers must wait until Start has run.
 */
using UnityEngine;

public class ScreenEdgeOutlineCanvas : MonoBehaviour
{
    public static ScreenEdgeOutlineCanvas shared;
    Animator anim;

    public bool isIncognito;
    public bool isAggroed;

    void Start()
    {
        shared = this;

        anim = GetComponent<Animator>();
    }

    public void setAggroed(bool aggroToSet)
    {
        if (isAggroed != aggroToSet)
        {
            isAggroed = aggroToSet;
            anim.SetBool("aggro", isAggroed);
        }
    }

    public void setIncognito(bool incognitoToSet)
    {
        if (isIncognito != incognitoToSet)
        {
            isIncognito = incognitoToSet;
            anim.SetBool("incognito", isIncognito);
        }
    }
}
