/*
 * In edit mode, ticking setParent once reparents each grandchild onto the mesh-collider object
 * found below it. The flag is cleared immediately, so the pass runs a single time.
 */
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class TreesToTerrain : MonoBehaviour
{
	[SerializeField]
	bool setParent;


	void Start()
	{

	}

	//Raycast from parent childrens pos
	// if collider mesh -> set parent
	
	void Update()
	{
		if (setParent)
		{
			setParent = false;
			foreach (var innerParent in transform)
			{
				// The children are copied into an array first, because SetParent removes them from
				// the transform being iterated.
				foreach (var child in ((Transform)innerParent).Cast<Transform>().ToArray())
				{
					// The ray starts 100 units above the child and points straight down. When
					// several mesh colliders are hit, the last one in the hit list becomes the
					// parent.
					RaycastHit[] hits = Physics.RaycastAll(child.position + new Vector3(0,100,0), new Vector3(0, -1, 0));
				
					foreach (var hit in hits)
					{
						if (hit.transform.GetComponent<MeshCollider>())
						{
							child.SetParent(hit.transform);
						}
					}
				}
			}
		}
	}
}
