/*
 * Ticking the flag unloads unused assets once and unticks it, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Optimize : MonoBehaviour
{
	[SerializeField]
	private bool O;

	private void Update()
	{
		if (O)
		{
			O = false;
			Resources.UnloadUnusedAssets();
		}
	}
}
