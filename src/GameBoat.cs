using UnityEngine;

/// <summary>
/// A boat the player steers: ThirdPersonUserControl hands it the move input instead of the
/// character.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class GameBoat : MonoBehaviour
{
	[SerializeField]
	private float speed = 4f;

	private Rigidbody _rigidbody;

	private void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// The input comes in the boat's own axes (forward and right), so it is turned to the boat's
	/// facing; the vertical velocity is left to the water and gravity.
	/// </summary>
	public void RigidbodyMove(Vector3 move)
	{
		Vector3 velocity = transform.rotation * move * speed;
		velocity.y = _rigidbody.velocity.y;
		_rigidbody.velocity = velocity;
	}
}
