/*
 * Clones m_objRootObject into a grid of rows of m_NumPerRow, in Awake or Start as chosen, and
 * parents each clone to the root's own parent.
 */
using UnityEngine;

public class ObjectCloner : MonoBehaviour
{
	public enum ECreateClones
	{
		OnAwake,
		OnStart
	};

	public GameObject m_objRootObject;
	public ECreateClones m_CreateClones;

	public int m_NumToClone = 100;
	public int m_NumPerRow = 10;
	public float m_ColumnGap = 2.0f;
	public float m_RowGap = 2.0f;

	void Awake()
	{
		if (m_CreateClones == ECreateClones.OnAwake)
		{
			CloneObjects();
		}
	}

	void Start()
	{
		if (m_CreateClones == ECreateClones.OnStart)
		{
			CloneObjects();
		}
	}

	void CloneObjects()
	{
		Vector3 vFwd = new Vector3(-m_ColumnGap, 0.0f, 0.0f);
		Vector3 vLeft = new Vector3(0.0f, 0.0f, -m_RowGap);
		// The first clone sits one column gap along -x from the root, not on top of it.
		Vector3 vFirstCloneOffset = m_objRootObject.transform.position + vFwd;

		Quaternion qRotation = m_objRootObject.transform.rotation;
		Vector3 vNewPosition = vFirstCloneOffset;

		for(int i=0; i<m_NumToClone; )
		{
			// i counts clones overall, so the last row may be short. For example, 25 clones at 10
			// per row gives rows of 10, 10 and 5, each row 2 further along -z by default.
			for(int j=0; j<m_NumPerRow && i<m_NumToClone; j++)
			{
				GameObject objNew = Instantiate(m_objRootObject, vNewPosition, qRotation) as GameObject;
				objNew.transform.parent = m_objRootObject.transform.parent;
				vNewPosition += vFwd;
				i++;
			}

			vNewPosition += vLeft;
			vNewPosition.x = vFirstCloneOffset.x;
		}
	}
}
