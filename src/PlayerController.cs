/*
 * Moves a first-person player with a CharacterController. Update checks grounding, feeds the
 * animator, and reads jump, movement and look input only while grounded. In the air it applies
 * gravity; on touchdown it plays a landing sound. It then yaws the animator body, pitches the
 * camera and moves the controller. AnimatorUsed selects the mode. When true, grounding comes from
 * CharacterController.isGrounded and only vertical motion, plus forward speed while airborne, is
 * moved here. When false, grounding uses a raycast and the full side, forward and vertical vector
 * is moved, rotated to the player's facing. UI toggles set the walking and crouching flags.
 */
using CnControls;
using UnityEngine;
using UnityEngine.UI;


using Random = UnityEngine.Random;

[RequireComponent(typeof(AudioSource))]
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Splits the run cycle into halves when choosing the JumpLeg sign.
    /// </summary>
    private const float k_Half = 0.5f;
    public bool SimulatePhysics;
    [SerializeField]
    public bool walking;

    [SerializeField]
    public bool crouching;

    [SerializeField]
    public bool swiming;

    [SerializeField]
    private float walkSpeed;

    [SerializeField]
    private float runSpeed;

    [SerializeField, Range(0f, 1f)]
    private float runstepLenghten;

    [SerializeField]
    private float jumpSpeed;

    [SerializeField]
    private float stickToGroundForce;

    [SerializeField]
    private float _gravityMultiplier;

    private float _stepInterval;

    private AudioClip[] _footstepSounds;    // an array of footstep sounds that will be randomly selected from.

    private AudioClip _jumpSound;           // the sound played when character leaves the ground.

    private AudioClip _landSound;           // the sound played when character touches back on ground.

    private Camera firstPersonCamera;           // A reference to the main camera in the scenes transform

    private bool _jump;                     // Whether or not the character will attempt to jump

    private float _yRotation;

    public CharacterController characterController;        // A reference to the main CharacterController component attached to the player

    private bool _previouslyGrounded;       // Whether or not the character was grounded in the previous frame
    private Vector3 _originalCameraPosition;

    private float _stepCycle;
    private float _nextStep;

    public bool AnimatorUsed = true;
    [SerializeField] private Rigidbody _rigidBody;



    [SerializeField] private float rayToGroundLenght = 0.3f;
    public Animator m_Animator;

    private Vector3 _moveDir = Vector3.zero;
    public float minY = -60f;
    public float maxY = 60f;


    public float sensX = 10;
    public float sensY = 10;
    private float forwardSpeed;
    private float sideSpeed;
    private float verticalRotation;
    private float horizontalRotation;
    private bool my_isGrounded;



    /// <summary>
    /// Searches this object, then its parents, then its children, and caches the first controller
    /// found.
    /// </summary>
    private CharacterController _characterController
    {
        get
        {
            if (characterController == null)
            {
                characterController = GetComponent<CharacterController>();
            }
            if (characterController == null)
            {
                characterController = GetComponentInParent<CharacterController>();
            }
            if (characterController == null)
            {
                characterController = GetComponentInChildren<CharacterController>();
            }
            return characterController;
        }
        set { characterController = value; }
    }

    private Rigidbody rigidBody
    {
        get
        {
            if (_rigidBody == null)
                _rigidBody = GetComponent<Rigidbody>();
            return _rigidBody;
        }
        set { _rigidBody = value; }
    }

    private AudioSource audioSource;

    private AudioSource _audioSource
    {
        get
        {
            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
            }
            return audioSource;
        }
        set { audioSource = value; }
    }

    private void PlayLandingSound()
    {
        _audioSource.clip = _landSound;
        _audioSource.Play();
        _nextStep = _stepCycle + .5f;
    }

    public void SetRun()
    {
        // Walking is on whenever the run toggle is off.
        walking = !InterfaceController.Instance.runToggle.isOn;
    }

    public void SetCrouch()
    {
        crouching = InterfaceController.Instance.crouchToggle.isOn;
        if (crouching)
        {
            // Crouching halves the follow height and standing doubles it, so alternating calls
            // return to the start: 1.6 becomes 0.8, then 1.6 again.
            SimpleFollow.instance.deltaPosition.y /= 2;
        }
        else
        {
            SimpleFollow.instance.deltaPosition.y *= 2;
        }

        if (AnimatorUsed)
        {
            m_Animator.SetBool("Crouch", crouching);
        }
    }


    /// <summary>
    /// Speed is the axis value times walkSpeed, clamped to -8.5..10 forward and -5..5 sideways, and
    /// tighter while walking or swimming. With walkSpeed 12 and a full axis, 12 is clamped to 10,
    /// then to 5 when walking.
    /// </summary>
    private void GetInput()
    {
        forwardSpeed = CnInputManager.GetAxis("Vertical") * walkSpeed;
        sideSpeed = CnInputManager.GetAxis("Horizontal") * walkSpeed;
        // Pitch builds up across frames, while yaw is a per-frame delta. Both use sensX.
        verticalRotation -= CnInputManager.GetAxis("MouseTouchY") * sensX * Time.deltaTime;
        horizontalRotation = CnInputManager.GetAxis("MouseTouchX") * sensX * Time.deltaTime;

        forwardSpeed = Mathf.Clamp(forwardSpeed, -8.5f, 10f);
        sideSpeed = Mathf.Clamp(sideSpeed, -5f, 5f);
        if (walking || swiming)
        {
            forwardSpeed = Mathf.Clamp(forwardSpeed, -3f, 5f);
            sideSpeed = Mathf.Clamp(sideSpeed, -3f, 3f);
        }
    }

    /// <summary>
    /// Copies the global sensitivity into both axes.
    /// </summary>
    public void updateSens()
    {
        sensY = MySingleton.Instance.senstitivity;
        sensX = sensY;
    }

    private void CheckIsGrounded()
    {
        if (AnimatorUsed)
        {
            my_isGrounded = _characterController.isGrounded;
        }
        else
        {
            // The ground ray starts 0.1 above the animator's position and points down for
            // rayToGroundLenght.
            Ray ray = new Ray(m_Animator.transform.position + Vector3.up * 0.1f,
                Vector3.down);
            my_isGrounded = Physics.SphereCast(ray, 0.3f, rayToGroundLenght);
            // The raycast result is the one that sets grounding.
            my_isGrounded = Physics.Raycast(ray, rayToGroundLenght);

            Debug.DrawLine(m_Animator.transform.position + Vector3.up * 0.1f,
                transform.position + Vector3.down * rayToGroundLenght);
        }
    }

    [SerializeField]
    private void UpdateAnimator()
    {
        if (m_Animator != null)
        {
            m_Animator.SetFloat("Forward", forwardSpeed, 0.1f, Time.deltaTime);
            m_Animator.SetFloat("Turn", sideSpeed, 0.1f, Time.deltaTime);
            m_Animator.SetBool("OnGround", my_isGrounded);
            if (!my_isGrounded)
            {
                // While airborne, the Jump parameter follows the rigidbody's vertical velocity.
                m_Animator.SetFloat("Jump", rigidBody.velocity.y);
            }
            // Position within the current state's loop, from 0 to 1. The first half gives
            // +forwardSpeed and the second half its negative, which picks the leading leg.
            float runCycle =
                Mathf.Repeat(
                    m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime,
                    1);
            float jumpLeg = (runCycle < k_Half ? 1 : -1) * forwardSpeed;
            if (my_isGrounded)
            {
                m_Animator.SetFloat("JumpLeg", jumpLeg);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Caches the main camera and its starting local position.
        firstPersonCamera = Camera.main;
        _originalCameraPosition =firstPersonCamera.transform.localPosition;
        _stepCycle = 0f;
        _nextStep = _stepCycle / 2f;
    }

    // Update is called once per frame
    void Update()
    {
        CheckIsGrounded();
        UpdateAnimator();
        Vector3 m_Extra_move = Vector3.zero;
        if (my_isGrounded)
        {
            // A jump press is latched and used on a grounded frame.
            if (!_jump)
            {
                _jump = CnInputManager.GetButtonDown("Jump");
            }
            if (_jump)
            {
                _moveDir.y = jumpSpeed;

                PlayJumpSound();
                _jump = false;

            }
            // Input is read only while grounded, so in the air the speeds keep their last values.
            GetInput();
        }
        else
        {
            
            if (AnimatorUsed)
            {
                // While airborne with the animator in use, the last forward speed keeps carrying
                // the player.
                m_Extra_move = Vector3.forward * forwardSpeed + Vector3.up * _moveDir.y;
            }
            // No look input is read in the air, so the view does not keep turning.
            horizontalRotation = 0;
            // Gravity adds up in the air. With gravity -9.81 and a multiplier of 2, the vertical
            // speed falls by 19.62 each second.
            _moveDir += Physics.gravity * _gravityMultiplier * Time.deltaTime;
        }



        // Landing zeroes the vertical speed so the next fall or jump starts from rest.
        if (!_previouslyGrounded && my_isGrounded)
        {
            PlayLandingSound();
            _moveDir.y = 0f;

        }

        // Syncs the previous state after the landing test above.
        if (_previouslyGrounded != my_isGrounded)
        {
            _previouslyGrounded = my_isGrounded;

        }

        if (m_Animator != null)
        {
            m_Animator.transform.Rotate(0, horizontalRotation, 0);
        }
        verticalRotation = Mathf.Clamp(verticalRotation, minY, maxY);
        // Pitch is clamped to minY..maxY. Yaw adds this frame's turn to the camera's own local
        // yaw.
        firstPersonCamera.transform.localRotation = Quaternion.Euler(verticalRotation, firstPersonCamera.transform.localRotation.eulerAngles.y + horizontalRotation,
            0); ;

        if (!AnimatorUsed)
        {
            // Builds the full move from side, vertical and forward speeds, then rotates it to the
            // player's facing.
            m_Extra_move += Vector3.right * sideSpeed + Vector3.up * _moveDir.y + Vector3.forward * forwardSpeed;
            m_Extra_move = transform.rotation * m_Extra_move;
            _characterController.Move(m_Extra_move * Time.deltaTime);
        }
        else
        {
            // Grounded horizontal speed is not moved here; only vertical motion and any airborne
            // forward speed are.
            m_Extra_move += Vector3.up * _moveDir.y;
            _characterController.Move(transform.rotation * m_Extra_move * Time.deltaTime);
        }


    }

    private void PlayJumpSound()
    {
        _audioSource.clip = _jumpSound;
        _audioSource.Play();
    }

    /// <summary>
    /// Advances the step cycle by the controller's speed plus `speed`, scaled by runstepLenghten
    /// when running. After passing _nextStep it plays a footstep and schedules the next one
    /// _stepInterval later.
    /// </summary>
    private void ProgressStepCycle(float speed)
    {
        var velocity = _characterController.velocity;

        if (velocity.sqrMagnitude > 0 && (sideSpeed / walkSpeed != 0f || forwardSpeed / sideSpeed != 0f))
        {
            _stepCycle += (_characterController.velocity.magnitude + (speed * (!walking ? runstepLenghten : 1f))) *
                         Time.deltaTime;


        }
        if (!(_stepCycle > _nextStep))
        {
            return;
        }

        _nextStep = _stepCycle + _stepInterval;

        PlayFootStepAudio();
    }


    /// <summary>
    /// Plays only on the ground and always uses the clip at index 1.
    /// </summary>
    private void PlayFootStepAudio()
    {
        if (!my_isGrounded)
        {
            return;
        }
        int n = 1;
        audioSource.clip = _footstepSounds[n];
        audioSource.PlayOneShot(audioSource.clip);
        // move picked sound to index 0 so it's not picked next time
        _footstepSounds[n] = _footstepSounds[0];
        _footstepSounds[0] = audioSource.clip;
    }


}
