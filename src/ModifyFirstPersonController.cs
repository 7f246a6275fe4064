/*
 * Moves a CharacterController each frame from CnControls virtual axes: yaw turns the whole body,
 * pitch tilts the main camera within minY..maxY, and vertical speed comes from gravity, a
 * ground-hugging force or a jump. Update compares grounded state with the previous frame to detect
 * landing and ledges, then drives footstep audio through ProgressStepCycle. While isLock is set,
 * no input is read and no movement, gravity included, is applied.
 */
using UnityEngine;
using CnControls;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(AudioSource))]
public class ModifyFirstPersonController : MonoBehaviour
{

    /// <summary>
    /// Picks the step-cycle multiplier: 1 when true, runstepLenghten otherwise.
    /// </summary>
    [SerializeField] private bool   _isWalking;
    [SerializeField] private float walkSpeed;
    [SerializeField] private float runSpeed;
    [SerializeField] [Range(0f, 1f)] private float runstepLenghten;
    [SerializeField] private float jumpSpeed;
    /// <summary>
    /// Applied as downward speed while grounded so the controller stays pressed to the ground and
    /// keeps reporting isGrounded.
    /// </summary>
    [SerializeField] private float stickToGroundForce;
    [SerializeField] private float _gravityMultiplier;
    [SerializeField] private float _stepInterval;
    [SerializeField] private AudioClip[] _footstepSounds;    // an array of footstep sounds.
    [SerializeField] private AudioClip _jumpSound;           // the sound played when character leaves the ground.
    [SerializeField] private AudioClip _landSound;           // the sound played when character touches back on ground.

    private Camera firstPersonCamera;
    private bool _jump;
    private float _yRotation;
    private Vector2 _input;
    private CharacterController _characterController;
    private bool _previouslyGrounded;
    private Vector3 _originalCameraPosition;
    private float _stepCycle;
    private float _nextStep;
    private bool _jumping;
    private Animator _animator;
    
    
    /// <summary>
    /// Only its y component feeds the velocity, carrying vertical speed across frames so gravity
    /// can accumulate.
    /// </summary>
    private Vector3 _moveDir = Vector3.zero;

    private float rotationY;
    private float rotationX;

    private float forwardSpeed;
    private float sideSpeed;

    public float minX = -360f;
    public float maxX = 360f;
    public float minY = -45f;
    public float maxY = 45f;
    public float sensX = 10f;
    public float sensY = 10f;
    private float verticalRotation = 0f;
    private float rotationLeftRight = 0f;
    public bool isLock;

    private void PlayLandingSound()
    {
        // Play landing sound
        GetComponent<AudioSource>().clip = _landSound;
        GetComponent<AudioSource>().Play();
        // Pushes the next footstep half a cycle ahead so no step sound plays right on top of the
        // landing sound.
        _nextStep = _stepCycle + .5f;
    }

    public void lockControl()
    {
        isLock =! isLock;
    }

    public void SetSenstitivity (float sens)
    {
        sensY = sensX = sens;
    }

    private void Start()
    {
        _animator = GetComponentInChildren<Animator>();
        _characterController = GetComponent<CharacterController>();
        firstPersonCamera = Camera.main;
        _originalCameraPosition = firstPersonCamera.transform.localPosition;
        _stepCycle = 0f;
        _nextStep = _stepCycle / 2f;
        _jumping = false;
    }

    /// <summary>
    /// The request stays queued while airborne, so a press in midair makes the player jump on the
    /// first grounded frame.
    /// </summary>
    public void jump ()
    {
        _jump = true;
    }

    public bool testMode = false;
    private void Update()
    {
        // Overwrites both speeds with 20 every frame; clearing testMode later does not bring back
        // the old values.
        if (testMode)
        {
            walkSpeed = 20f;
            jumpSpeed = 20f;
        }
        

        // Walking off a ledge without jumping zeroes the leftover -stickToGroundForce, so the fall
        // starts from rest.
        if (!_characterController.isGrounded && !_jumping && _previouslyGrounded)
        {
            _moveDir.y = 0f;
        }

        // landing on ground
        if (!_previouslyGrounded && _characterController.isGrounded)
        {
            PlayLandingSound();
            _moveDir.y = 0f;
            _jumping = false;
        }

        // Must follow both checks above, which compare against the previous frame's state.
        _previouslyGrounded = _characterController.isGrounded;


        if (!isLock)
        {
            // Built from the previous frame's speeds, since they are refreshed further down;
            // dividing by walkSpeed turns them back into axis values of about -1..1.
            _input = new Vector2(sideSpeed / walkSpeed, forwardSpeed / walkSpeed);

            rotationLeftRight = CnInputManager.GetAxis("MouseTouchX") * sensX;
            transform.Rotate(0, rotationLeftRight, 0);

            // Subtracting makes an upward drag raise the view; sensX also scales this pitch delta.
            verticalRotation -= CnInputManager.GetAxis("MouseTouchY") * sensX;
            verticalRotation = Mathf.Clamp(verticalRotation, minY, maxY);
            firstPersonCamera.transform.localRotation = Quaternion.Euler(verticalRotation, 0, 0);

            if (_characterController.isGrounded)
            {
                _moveDir.y = -stickToGroundForce;

                if (_jump)
                {
                    _moveDir.y = jumpSpeed;
                    PlayJumpSound();
                    _jump = false;
                    _jumping = true;
                }
            }
            else
            {
                // Gravity accumulates while airborne: with gravity -9.81, multiplier 2 and a 0.02
                // s frame, vertical speed drops by about 0.39 each frame.
                _moveDir += Physics.gravity * _gravityMultiplier * Time.deltaTime;
            }

            forwardSpeed = CnInputManager.GetAxis("Vertical") * walkSpeed;
            sideSpeed = CnInputManager.GetAxis("Horizontal") * walkSpeed;

           

            Vector3 _velocity = Vector3.right * sideSpeed + Vector3.up * _moveDir.y + Vector3.forward * forwardSpeed;
            Rigidbody rb = GetComponent<Rigidbody>();

            // Turns the local-space velocity into world space by the body's yaw and scales it to
            // this frame's distance for Move.
            _velocity = transform.rotation * _velocity * Time.deltaTime;

            _characterController.Move(_velocity);
            ProgressStepCycle(walkSpeed);

        }
    }

    private void PlayJumpSound()
    {
        GetComponent<AudioSource>().clip = _jumpSound;
        GetComponent<AudioSource>().Play();
    }


    /// <summary>
    /// Advances the cycle by actual speed plus the walking speed term while moving with input; e.g.
    /// speed 5 at walk plus 5 gives 10 per second, so a _stepInterval of 5 plays a step every half
    /// second.
    /// </summary>
    private void ProgressStepCycle(float speed)
    {
        if (_characterController.velocity.sqrMagnitude > 0 && (_input.x != 0 || _input.y != 0))
        {
            _stepCycle += (_characterController.velocity.magnitude + (speed * (_isWalking ? 1f : runstepLenghten))) * Time.deltaTime;
        }

        if (!(_stepCycle > _nextStep))
        {
            return;
        }

        _nextStep = _stepCycle + _stepInterval;

        PlayFootStepAudio();
    }

    /// <summary>
    /// Needs at least two clips; the swap below makes the first two clips alternate on successive
    /// steps, and later clips never play.
    /// </summary>
    private void PlayFootStepAudio()
    {
        if (!_characterController.isGrounded)
        {
            return;
        }
        // play the footstep sound at index 1
        int n = 1;
             
        GetComponent<AudioSource>().clip = _footstepSounds[n];
        GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
        // swap the played sound with the one at index 0
        _footstepSounds[n] = _footstepSounds[0];
        _footstepSounds[0] = GetComponent<AudioSource>().clip;
    }
}
