/*
 * Spawns a grid of copies of the object it sits on, m_Columns by m_Rows, starting at
 * m_RootTransformForClones. It then plays the walk clip at 2.4 speed on the original and on each
 * copy. Every copy runs Awake too, and the static flag below is what keeps them from spawning
 * grids of their own.
 */
using UnityEngine;

public class CivilianLegacyAnimation_LoadTester : MonoBehaviour 
{
	public Animation legacyAnim;
	public int m_Rows = 10;
	public int m_Columns = 10;
	public float m_Separation = 2.0f;
	string walk = "Basic_Walk_Forward_Legacy";
	public Transform m_RootTransformForClones;

	/// <summary>
	/// Static, so it is shared by the template and all its clones; only the first Awake in the
	/// process spawns the grid.
	/// </summary>
	static bool s_bHasBeenInitialised = false;

	public void Awake()
	{
		Time.timeScale = 1.0f;

		legacyAnim = GetComponentInChildren<Animation> ();
		StaticInitialise(this, m_RootTransformForClones);
	}

	public void Start () 
	{
		legacyAnim[walk].speed = 2.4f;
		legacyAnim.Play(walk);
	}

	static void StaticInitialise(CivilianLegacyAnimation_LoadTester cTemplateCivilian, Transform cRootTransform)
	{
		if (!s_bHasBeenInitialised)
		{
			s_bHasBeenInitialised = true;

			Vector3 vPos = cRootTransform.transform.position;
			float fOrigX = vPos.x;
			Quaternion qRot = cRootTransform.transform.rotation;

			// With the defaults 10 by 10 and separation 2, each row runs from the root's x down to
			// x-18 and each new row steps 2 back in z. That gives 100 clones in addition to the
			// template.
			for (int j = 0; j < cTemplateCivilian.m_Columns; j++)
			{
				for (int i = 0; i < cTemplateCivilian.m_Rows; i++)
				{
					Instantiate(cTemplateCivilian.gameObject, vPos, qRot);

					// update the position in X for the next civilian in the row
					vPos.x -= cTemplateCivilian.m_Separation;
				}

				vPos.x = fOrigX;
				vPos.z -= cTemplateCivilian.m_Separation;

			}
		}
	}
}
