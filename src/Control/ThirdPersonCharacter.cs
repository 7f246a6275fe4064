using UnityEngine;

namespace Control
{
	/// <summary>
	/// Walks, runs, crouches and jumps the player's Rigidbody from ThirdPersonUserControl's input
	/// and passes the state to the Animator.
	/// </summary>
	[RequireComponent(typeof(Rigidbody))]
	public class ThirdPersonCharacter : MonoBehaviour
	{
		[SerializeField] private float walkSpeed = 2f;
		[SerializeField] private float runSpeed = 5f;
		[SerializeField] private float crouchSpeed = 1f;
		[SerializeField] private float jumpPower = 5f;
		[SerializeField] private float groundCheckDistance = 0.2f;

		private Rigidbody m_Rigidbody;
		private Animator m_Animator;

		private void Awake()
		{
			m_Rigidbody = GetComponent<Rigidbody>();
			m_Animator = GetComponentInChildren<Animator>();
		}

		/// <summary>
		/// move is in world space; a longer input is cut to length 1. Walking sets Forward to half,
		/// running to full. While swimming ThirdPersonUserControl moves the body itself, so only the
		/// Animator follows.
		/// </summary>
		public void Move(Vector3 move, bool crouch, bool jump, bool swim, bool run)
		{
			if (move.magnitude > 1f)
				move = move.normalized;

			bool grounded = Physics.Raycast(new Ray(transform.position + Vector3.up * 0.1f, Vector3.down), 0.1f + groundCheckDistance);
			if (!swim)
			{
				float speed = crouch ? crouchSpeed : run ? runSpeed : walkSpeed;
				Vector3 velocity = move * speed;
				velocity.y = grounded && jump && !crouch ? jumpPower : m_Rigidbody.velocity.y;
				m_Rigidbody.velocity = velocity;
			}

			m_Animator.SetFloat("Forward", Vector3.Dot(move, transform.forward) * (run ? 1f : 0.5f));
			m_Animator.SetFloat("Turn", Vector3.Dot(move, transform.right));
			m_Animator.SetBool("Crouch", crouch);
			m_Animator.SetBool("OnGround", grounded);
			m_Animator.SetBool("Swim", swim);
		}
	}
}
