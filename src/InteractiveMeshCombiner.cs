/*
 * Merges the meshes under this object at start, using one of two methods chosen in the inspector.
 * The naive method merges every child mesh into one mesh on this object, drawn with the first
 * part's material. The proper method groups meshes by shared material and builds one combined
 * child object for each material used by more than one mesh. Both call
 * CombineMeshesRelativeToRootObject, which bakes each part's transform into this object's space,
 * and then destroy the original renderers and filters.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractiveMeshCombiner : MonoBehaviour
{
	public enum ECombineMeshes
	{
		Naively,
		Properly
	};

	public ECombineMeshes m_CombineMeshMethod;

	// Use this for initialization
	void Start()
	{
		switch(m_CombineMeshMethod)
		{
		case ECombineMeshes.Naively: CombineMeshes_Naive(); break;
		case ECombineMeshes.Properly: CombineMeshes_Properly(); break;
		}
	}

	void CombineMeshes_Naive()
	{
		// Parts are mapped into this object's local space, so the combined mesh sits correctly
		// under this object's own transform.
		Matrix4x4 mWorldToLocalRootObject = transform.worldToLocalMatrix;

		// Gathered before the combined filter is added, so the new filter is not part of its own
		// input.
		MeshFilter[] acMeshFiltersToCombine = GetComponentsInChildren<MeshFilter>();
		MeshFilter cCombinedFilter = gameObject.AddComponent<MeshFilter>();
		CombineMeshesRelativeToRootObject(acMeshFiltersToCombine, mWorldToLocalRootObject, cCombinedFilter);

		MeshRenderer cCombinedRenderer = gameObject.AddComponent<MeshRenderer>();

		// The first part's material is used for the whole mesh, so parts with other materials
		// render with it too.
		cCombinedRenderer.sharedMaterial = acMeshFiltersToCombine[0].GetComponent<Renderer>().sharedMaterial;

		// remove all the individual renderers and filters from the scene, to clear up their shadow info
		// too. We don't need individual shadows for these anymore.
		for(int j=0; j<acMeshFiltersToCombine.Length; j++)
		{
			// Destroy takes effect later in the frame, so the loop can still read each filter
			// after its renderer has been queued.
			Destroy(acMeshFiltersToCombine[j].GetComponent<Renderer>());
			Destroy(acMeshFiltersToCombine[j]);
		}
	}

	void CombineMeshes_Properly()
	{
		// true includes inactive children, so their meshes are merged too.
		Renderer[] acAllSubRenderers = GetComponentsInChildren<Renderer>(true);

		Dictionary<Material, List<MeshFilter>> dictPerMaterialList = new Dictionary<Material, List<MeshFilter>>();
		foreach(Renderer cRenderer in acAllSubRenderers)
		{
			MeshFilter cFilter = cRenderer.GetComponent<MeshFilter>();
			// Renderers without a MeshFilter, such as skinned meshes, are left as they are.
			if (cFilter == null)
			{
				continue;
			}
			if (!dictPerMaterialList.ContainsKey(cRenderer.sharedMaterial))
			{
				dictPerMaterialList.Add(cRenderer.sharedMaterial, new List<MeshFilter>());
			}
			dictPerMaterialList[cRenderer.sharedMaterial].Add(cFilter);
		}

		Material[] acMaterialsToCombine = new Material[dictPerMaterialList.Keys.Count];
		dictPerMaterialList.Keys.CopyTo(acMaterialsToCombine, 0);

		// All combined objects go under one child named CombinedMeshes, so they move with this
		// object.
		GameObject cCombinedMeshesRoot = new GameObject("CombinedMeshes");
		cCombinedMeshesRoot.transform.parent = transform;

		foreach(Material cCurrentMaterial in acMaterialsToCombine)
		{
			// Only materials shared by two or more meshes get a combined object; a mesh that is
			// alone with its material keeps its own renderer.
			List<MeshFilter> lstMeshFiltersToCombine = dictPerMaterialList[cCurrentMaterial];

			// could check optimum number of vertices here: 64000 max per combined mesh.
			if (lstMeshFiltersToCombine.Count > 1)
			{
				GameObject cNewGo = new GameObject(cCurrentMaterial.name);
				// The new object copies this object's world pose and lossy scale before parenting,
				// so its local-to-world matrix matches this object's. The vertices, baked in this
				// object's local space, then land where the originals were.
				cNewGo.transform.position = transform.position;
				cNewGo.transform.rotation = transform.rotation;
				cNewGo.transform.localScale = transform.lossyScale;
				cNewGo.transform.parent = cCombinedMeshesRoot.transform;

				MeshRenderer cCombinedRenderer = cNewGo.AddComponent<MeshRenderer>();
				cCombinedRenderer.sharedMaterial = cCurrentMaterial;
				MeshFilter cCombinedFilter = cNewGo.AddComponent<MeshFilter>();

				CombineMeshesRelativeToRootObject(lstMeshFiltersToCombine.ToArray(), transform.worldToLocalMatrix, cCombinedFilter);

				// remove all the individual renderers and filters from the scene, to clear up their shadow info
				// too. We don't need individual shadows for these anymore.
				for(int k = 0; k < lstMeshFiltersToCombine.Count; k++)
				{
					Destroy(lstMeshFiltersToCombine[k].GetComponent<Renderer>());
					Destroy(lstMeshFiltersToCombine[k]);
				}
			}
		}
	}

	void CombineMeshesRelativeToRootObject(MeshFilter[] acMeshFiltersToCombine, Matrix4x4 mRootWorldToLocal, MeshFilter cCombinedFilter)
	{
		CombineInstance[] acMeshCombines = new CombineInstance[acMeshFiltersToCombine.Length];
		for(int i=0; i<acMeshFiltersToCombine.Length; i++)
		{
			acMeshCombines[i].mesh = acMeshFiltersToCombine[i].sharedMesh;
			// The part's local-to-world followed by the root's world-to-local gives the part's
			// pose in root space. For example, a child 1 unit right of an unrotated, unscaled root
			// gets its vertices shifted by 1 in x.
			acMeshCombines[i].transform = mRootWorldToLocal * acMeshFiltersToCombine[i].transform.localToWorldMatrix;
		}

		// A new Mesh is assigned, so the combined result is written into it rather than into any
		// shared mesh.
		cCombinedFilter.mesh = new Mesh();
		cCombinedFilter.mesh.CombineMeshes(acMeshCombines);
	}
}
