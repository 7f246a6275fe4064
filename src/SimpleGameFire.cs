/*
 * Turns a fire effect and its light on or off together, and remembers the state for IsFire.
 */
using UnityEngine;

public class SimpleGameFire : MonoBehaviour
{
    #region Members

	[SerializeField]
	private GameObject fireObject;
	[SerializeField]
	private GameObject light;

	private bool fire;

    #endregion

    #region Methods
	
    public void SetFire(bool state)
	{
		fire = state;
		light.SetActive(state);
		fireObject.SetActive(state);
	}

	public bool IsFire()
	{
		return fire;
	}
    #endregion
}
