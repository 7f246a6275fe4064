/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class ImagePulse : MonoBehaviour
{
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
