/*
 * Toggles animators and mesh renderers at runtime from gamepad chords. Holding the left face
 * button and right stick click arms it. The first right-face press then caches every Animator in
 * the scene and every MeshRenderer under the listed roots, inactive ones included. After that, a
 * top-face press with a d-pad direction held flips one setting across all the cached objects.
 */
using UnityEngine;

public class InteractiveProfileHelper : MonoBehaviour 
{
	public GameObject[] m_RootGameObjectsToControl;

	/// <summary>
	/// Both arrays stay null until the first capture, and a null m_acAnimators is what marks that
	/// state.
	/// </summary>
	private MeshRenderer[] m_acMeshRenderers;
	private Animator[] m_acAnimators;

	// Use this for initialization
	void Start () 
	{
	
	}

	// Update is called once per frame
	void Update () 
	{
		if (PLManager.Get().InputManager.ButtonIsPressed(PL_InputManager.EJoyPadButtons.Face_Left) && PLManager.Get().InputManager.ButtonIsPressed(PL_InputManager.EJoyPadButtons.StickClick_Right))
		{
			if (m_acAnimators == null)
			{
				// Capture happens once; afterwards m_acAnimators is set, so control goes to the
				// else branch and right-face presses do nothing.
				if (PLManager.Get().InputManager.ButtonHasJustBeenPressed(PL_InputManager.EJoyPadButtons.Face_Right))
				{
					// has not been initialised, so get it first

					m_acAnimators = FindObjectsOfType(typeof(Animator)) as Animator[];

					// this process doesn't warrant the use of Linq, in these circumstances
					System.Collections.Generic.List<MeshRenderer> lstAllMeshRendererSoFar = new System.Collections.Generic.List<MeshRenderer>(512);

					// Null entries in the root list are skipped.
					foreach(GameObject obj in m_RootGameObjectsToControl)
					{
						if (null != obj)
						{
							// true includes renderers on inactive objects.
							MeshRenderer[] acLocalMeshRender = obj.GetComponentsInChildren<MeshRenderer>(true);
							lstAllMeshRendererSoFar.AddRange(acLocalMeshRender);
						}
					}

					m_acMeshRenderers = lstAllMeshRendererSoFar.ToArray();
				}
			}
			else if (PLManager.Get().InputManager.ButtonHasJustBeenPressed(PL_InputManager.EJoyPadButtons.Face_Top))
			{
				// Only one d-pad branch runs per press; when several are held, left wins over up,
				// up over down, and down over right.
				if (PLManager.Get().InputManager.ButtonIsPressed(PL_InputManager.EJoyPadButtons.Dpad_Left))
				{
					foreach(Animator cAnim in m_acAnimators)
					{
						// Flips between AlwaysAnimate and CullCompletely; any other mode becomes
						// AlwaysAnimate on the first press.
						cAnim.cullingMode = (cAnim.cullingMode != UnityEngine.AnimatorCullingMode.AlwaysAnimate) ? UnityEngine.AnimatorCullingMode.AlwaysAnimate : UnityEngine.AnimatorCullingMode.CullCompletely;
					}
				}
				else if (PLManager.Get().InputManager.ButtonIsPressed(PL_InputManager.EJoyPadButtons.Dpad_Up))
				{
					foreach(Animator cAnim in m_acAnimators)
					{
						cAnim.enabled = !cAnim.enabled;
					}
				}
				else if (PLManager.Get().InputManager.ButtonIsPressed(PL_InputManager.EJoyPadButtons.Dpad_Down))
				{
					foreach(MeshRenderer cRenderer in m_acMeshRenderers)
					{
						cRenderer.enabled = !cRenderer.enabled;
					}
				}
				else if (PLManager.Get().InputManager.ButtonIsPressed(PL_InputManager.EJoyPadButtons.Dpad_Right))
				{
					foreach(MeshRenderer cRenderer in m_acMeshRenderers)
					{
						// Deactivates or reactivates the renderer's whole GameObject, children
						// included, whereas Dpad_Down only hides the renderer. The cached
						// references let a second press bring the objects back.
						cRenderer.gameObject.SetActive(!cRenderer.gameObject.activeSelf);
					}
				}
			}
		}
	}
}
