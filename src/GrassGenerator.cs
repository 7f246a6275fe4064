/*
 * Places grass prefabs. Generation casts maxNum downward rays from random points and spawns a
 * random prefab from the given array wherever a hit carries the chosen tag and lies within the
 * height range.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;
using RootMotion;


[ExecuteInEditMode]
public class GrassGenerator : MonoBehaviour
{
    
    #region FIELDS
    [SerializeField]
	bool GENERATE;
	[SerializeField]
	bool SetParent;
	[SerializeField]
	GameObject[] UsualGrass;
    [SerializeField]
    GameObject[] flowers;
	[SerializeField]
	GameObject[] DryGrass;
	[SerializeField]
	GameObject[] DesertSrass;
	[SerializeField]
	float densityPerMeter;
	[SerializeField]
	Vector3 terrainSize;
    [SerializeField]
    Vector2 range;
	GameObject go;
	[SerializeField]
	string Tag="Terrain";
    #endregion
    #region PROPERTIES
    /// <summary>
    /// Random point in procedural area
    /// </summary>
    public Vector3 randomPossition
    {
        get
        {
            // Center at half the terrain size plus half its height, offset inside a sphere of
            // radius terrainSize.z/2. For a size of (100,20,100) that is (50,20,50) plus up to 50
            // in any direction.
            return terrainSize / 2 + (Random.insideUnitSphere * terrainSize.z / 2) + Vector3.up * (terrainSize.y / 2);
        }
    }
    #endregion
    #region METHODS
    void Generation(GameObject[] prefabs, float maxNum)
	{
		for (int i = 0; i < maxNum; i++)
		{
			var hits = Physics.RaycastAll (randomPossition, -Vector3.up);
			// A ray can hit several tagged colliders, and each one spawns its own prefab.
			foreach (var hit in hits)
				if (hit.transform.tag == Tag) {
                    Vector3 pos = hit.point;
                    // Both bounds are exclusive. Hits at exactly range.x or range.y are skipped.
                    if (pos.y < range.y && hit.point.y > range.x)
                    {
                        var go = SmartPool.Instance.Spawn(
                            prefabs[Random.Range(0, prefabs.Length)],
                            hit.point,
                            Quaternion.identity
                        );
                        // Tilts the prefab halfway between the surface normal and world up, then
                        // gives it a random yaw.
                        go.transform.up = (Vector3.Normalize(hit.normal + Vector3.up));
                        go.transform.rotation *= Quaternion.Euler(0, Random.Range(0, 360), 0);

                        if (SetParent)
                        {
                            go.transform.SetParent(hit.transform);
                        }
                        else
                        {
                            go.transform.SetParent(this.go.transform);
                        }
                    }
				}
		}
	}
    #endregion
}
