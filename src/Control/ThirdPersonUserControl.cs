/*
 * Turns player input into character, camera and boat motion each physics step. FixedUpdate reads
 * the CnInputManager axes, or uses values injected once by SetControll, then rotates the camera
 * pivot and the body. It then drifts the rigidbody directly while swimming and passes a move
 * vector to either GameBoat or ThirdPersonCharacter. Swim, run, crouch, aim and sensitivity are
 * flags set through UserControl static events, which are subscribed while the component is
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using CnControls;

namespace Control
{
	[RequireComponent(typeof (ThirdPersonCharacter))]
	public class ThirdPersonUserControl : MonoBehaviour
	{
		[HeaderAttribute("Move Axis")]
		[SerializeField]
		public string horizontalAxisMove = "Horizontal";
		[SerializeField]
		public string verticalAxisMove = "Vertical";

		[SerializeField]
		[HeaderAttribute("Rotate Axis")]
		public string horizontalAxisCamera = "MouseTouchX";
		[SerializeField]
		public string verticalAxisCamera = "MouseTouchY";

		[SerializeField]
		[Tooltip("Camera Angles")]
		Vector2 cameraMinMaxAngle = new Vector2(-45, 60);
		[SerializeField]
		public float Sensetivity = 1f;

		private const int aimSpeed = 10;
		[SerializeField]
		private bool run = true;


		/// <summary>
		/// Returns the last instance that ran Awake, falling back to a scene search when none is
		/// set.
		/// </summary>
		public static ThirdPersonUserControl instance
		{
			get
			{
				if(!_instance)
				{
					_instance = FindObjectOfType<ThirdPersonUserControl>();
				}

				return _instance;
			}
		}

		public static ThirdPersonUserControl _instance;

		public ThirdPersonCharacter m_Character { get; private set; } 
		public GameBoat m_Boat;

		[SerializeField] private Transform m_CameraAxis;
		[SerializeField] private Transform FPCamera;
		private Vector3 m_CamForward;             
		private Vector3 m_Move;
		private bool m_Jump;

        [SerializeField] private bool crouching;
        [SerializeField] private bool swim;


        public bool Jump
		{
			set
			{
				m_Jump = value;
			}
		}


		Rigidbody _cachedRigidbody;
		bool canControl = true;

		void Awake()
		{
			_instance = this;
			_cachedRigidbody = this.GetComponent<Rigidbody>();
		}

		private void Start()
		{
			// An inspector-assigned character is kept; otherwise the required sibling component is
			// fetched.
			if (!m_Character)
			{
				m_Character = GetComponent<ThirdPersonCharacter>();
			}

			GetComponent<Rigidbody>().isKinematic = false;
		}

		private void OnEnable()
		{
			// Each handler added here is removed in OnDisable, so a disabled controller receives
			// no settings events.
			UserControl.onSetSwim += SetSwim;
			UserControl.onChangeSensetivity += SetSensetivity;
			UserControl.onSetRun += SetRun;
			UserControl.onSetCrouch += SetCrouch;
			UserControl.onSetAim += OnSetAim;
			
		}

		private void OnDisable()
		{
			UserControl.onSetSwim -= SetSwim;
			UserControl.onSetRun -= SetRun;
			UserControl.onChangeSensetivity -= SetSensetivity;
			UserControl.onSetCrouch -= SetCrouch;
			UserControl.onSetAim -= OnSetAim;
			
		}

		private bool isAim;
		private float _moveV, _moveH, _camH;
		public float _camV;
		[SerializeField]
		private bool isDebug = false;
		public void OnSetAim()
		{
			isAim = !isAim;
		}

		public void SetSensetivity(int value)
		{
			// The int is widened to float, so sensitivity steps are whole numbers.
			Sensetivity = value;
		}

		public void SetSwim(bool state)
		{
			swim = state;
		}

		public void SetRun(bool state)
		{
			run = state;
		}

		public void SetCrouch(bool state)
		{
			crouching = state;
			 
			// Crouching halves the follow camera's vertical offset and standing doubles it back.
			// The offset returns to its starting value only when true and false calls alternate.
			if(crouching)
			{
				SimpleFollow.instance.deltaPosition.y /= 2f;
			}
			else
			{
				SimpleFollow.instance.deltaPosition.y *= 2f;
			}
		}

		/// <summary>
		/// Injects one frame of axis values; the next FixedUpdate moves by them instead of reading
		/// input, then control returns.
		/// </summary>
		public void SetControll(float _moveV, float _moveH, float _camH, float _camV)
		{
			canControl = false;
			this._moveV = _moveV;
			this._moveH = _moveH;
			this._camH = _camH;
			this._camV = _camV;

		}


		private string targetsList;
		int i = 0;
		private float changeTime;
		List<Transform> targets = new List<Transform>();


		
		void FixedUpdate()
		{

			// A step after SetControll moves by its values instead of reading input, and re-enables
			// normal input for the following step.
			if (canControl)
			{
			// read inputs
			if (!m_Jump)
			{
				// Jump is latched: once a press is seen it stays true until the end of the step,
				// even if later reads return false.
				m_Jump = CnInputManager.GetButtonDown("Jump");
			}

			_moveV = CnInputManager.GetAxis(verticalAxisMove);
			_moveH = CnInputManager.GetAxis(horizontalAxisMove);

			
			// The vertical camera angle accumulates across steps. For example, with an axis of 1,
			// sensitivity 1 and a step of 0.02 s, 0 becomes -0.02. The horizontal value is only
			// this step's yaw delta.
			_camV = _camV- CnInputManager.GetAxis(verticalAxisCamera) * Sensetivity * Time.deltaTime;
			_camH = CnInputManager.GetAxis(horizontalAxisCamera) * Sensetivity * Time.deltaTime;
			}
			// Input reading is restored here, so an injected SetControll frame lasts exactly one
			// step.
			canControl = true;

            // With the default limits, the pitch stays within -45 to 60 degrees.
            _camV = Mathf.Clamp(_camV, cameraMinMaxAngle.x, cameraMinMaxAngle.y);

            m_CameraAxis.rotation = Quaternion.Euler(_camV, m_CameraAxis.rotation.eulerAngles.y + _camH, 0);
            transform.rotation = Quaternion.Euler(0, m_CameraAxis.rotation.eulerAngles.y + _camH, 0);

            if (swim)
			{
				// While swimming, physics velocity is zeroed and the position is moved by hand.
				// Holding Jump rises one unit per second; otherwise the body drifts along the
				// first-person camera's forward and right axes.
				if(_cachedRigidbody.velocity != Vector3.zero)
				{
					_cachedRigidbody.velocity = Vector3.zero;
				}

				if(CnInputManager.GetButton("Jump"))
				{
					_cachedRigidbody.position += Vector3.up * Time.deltaTime;
				}
				else
				{
					_cachedRigidbody.position += (FPCamera.transform.forward * _moveV + FPCamera.transform.right * _moveH) * Time.deltaTime;
				}
			}


			if (isDebug)
			{
				Debug.LogWarning(string.Format("MOVE  _moveH = {0} ; _moveV = {1}", _moveH, _moveV));
				Debug.LogWarning(string.Format("1  camHorizontal = {0} ; camVertical = {1}", _camH, _camV));
				Debug.LogWarning(string.Format("2  camHorizontal = {0} ; camVertical = {1}", CnInputManager.GetAxis(horizontalAxisCamera), CnInputManager.GetAxis(verticalAxisCamera)));
			}
			// calculate move direction
			if (m_CameraAxis != null && m_Boat == null)
			{
			// On foot with a camera pivot, movement is relative to the body's yaw; otherwise it
			// uses world axes.
			m_Move = _moveV * transform.forward + _moveH * transform.right;


			}
			else
			{
				m_Move = _moveV*Vector3.forward + _moveH*Vector3.right;
			}


			if (m_Boat != null)
			{
				m_Boat.RigidbodyMove(m_Move);
			}
			else
			{
				m_Character.Move(m_Move, crouching, m_Jump, swim, run);
			}

			// Clearing the latch here means each press produces one jump request.
			m_Jump = false;

				
		}


		public float aimNear = 1f;
	}
}
