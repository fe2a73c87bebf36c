/*
 * Fires the Animator's destroy trigger on request; destroyAnimComplete invokes destroyedAction
 * when one is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class FactoryStateManager : MonoBehaviour
{
	public static FactoryStateManager shared;
	public UnityAction destroyedAction;

	Animator anim;

	void Awake ()
	{
		shared = this;
		anim = GetComponent<Animator> ();
	}

	public void startDestroyAnimation ()
	{
		anim.SetTrigger ("destroy");
	}

	public void destroyAnimComplete ()
	{
		if (destroyedAction != null) {
			destroyedAction ();
		}
	}
}
