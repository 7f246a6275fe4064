using UnityEngine;

/// <summary>
/// Start and Update have no bodies, so this component adds no behaviour.
/// </summary>
public class Network_Test : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
