/*
 * Keeps this object at a fixed offset from a target transform each LateUpdate. It can also copy
 * the target's rotation and pin chosen axes to a start position. Awake measures the offset and
 * start position from the scene unless they were set to non-zero values beforehand, and the script
 * runs in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SimpleFollow : MonoBehaviour
{
	#region Members
    public static SimpleFollow instance;
	[SerializeField]
	private Transform _transform;
	[SerializeField]
	private bool useLocal;
	public bool freezeX;
	public bool freezeY;
	public bool freezeZ;
	public Vector3 deltaPosition;
	public Vector3 startPosition;
	public bool makeInstance;

	[Range(0f, 5f)] [SerializeField] private float smooth = 0.25f;

	private Vector3 plusDelta = Vector3.zero;

	#endregion

	#region Properties

	public Transform m_transform{
		get{ return _transform;}
		set{_transform = value;}
	}

	#endregion

	#region Unity methods

	private void Awake()
	{
        if(makeInstance)
            instance = this;
		// Zero means unset here. A zero start position becomes the current position, and a zero
		// offset becomes the distance from the target; for example, this object at (0,2,-5) with
		// the target at the origin gives (0,2,-5).
		if (startPosition == Vector3.zero)
			startPosition = transform.position;
		if (deltaPosition == Vector3.zero && m_transform)
			deltaPosition = startPosition - m_transform.position;
	}

	/// <summary>
	/// LateUpdate runs after Update, so the follow uses the target's position for this frame.
	/// </summary>
	private void LateUpdate()
	{
		if (m_transform)
		{
		    transform.position = m_transform.position +
		                         deltaPosition;
		    // When set, the target's rotation is copied, but the offset is still applied in world
		    // space and does not turn with the target.
		    if (useLocal)
		        transform.rotation = m_transform.rotation;
			if (freezeX)
				transform.position -= Vector3.right * (transform.position.x - startPosition.x);
			if (freezeY)
				transform.position -= Vector3.up * (transform.position.y - startPosition.y);
			if (freezeZ)
				transform.position -= Vector3.forward * (transform.position.z - startPosition.z);
		}
	}

	#endregion
}
