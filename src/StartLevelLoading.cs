using UnityEngine;

public class StartLevelLoading : MonoBehaviour
{
	// Set by MySingleton on devices with little memory, to force the low quality level.
	public static bool forceLow;
}
