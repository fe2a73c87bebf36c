using UnityEngine;

/// <summary>Marks an Animator (on an object tagged AnimCustomCull) that AnimatorFrustumCulling runs only while its sphere is seen.</summary>
public class AnimatorToCull : MonoBehaviour
{
	public Animator anim;
	public float boundingSphereRadius = 1f;

	void Awake()
	{
		if (anim == null)
		{
			anim = GetComponent<Animator>();
		}
	}
}
