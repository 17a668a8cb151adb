/*
 * Drives one rider on a three-lane runner track, either the player or an AI bike, moving it
 * forward at _speed each physics step and sliding it between lanes at x -4, 0 and 4. FixedUpdate
 * also changes global gravity depending on whether a downward raycast finds layer-11 ground, and
 * fails the run below y -50. Collision and trigger handlers decide crashes, pickups and station
 * stops. A crash unfreezes the rigidbody and records lastCrashedPos, which ResetBike later uses to
 * respawn. Boosters and vehicle modes change _speed, and timed Invoke calls undo them by restoring
 * _orgSpeed.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class BikeControl : MonoBehaviour
{
    [SerializeField]
    public float _speed = 0.2f;
    [SerializeField]
    public float _orgSpeed = 30;
    public bool turningAllowed = true;
    Quaternion targRotation = Quaternion.identity;
    /// <summary>
    /// Every Awake assigns this, so it holds the last BikeControl to wake; BikeWheel reads it.
    /// </summary>
    public static BikeControl Instance;

    /// <summary>
    /// Scales the yaw part of the AI lean rotation: at lean 30 the target is yaw -15 and roll 30.
    /// </summary>
    float bikeDrift = 0.5f;
    [SerializeField]
    bool KeyboardEnabled = true;
    Vector3 slide = Vector3.zero;
    Vector3 startSlide = Vector3.zero;
    public GameObject[] bikeSet, bodySet;
    [SerializeField]
    AudioSource _soundSource;
    [SerializeField]
    bool IsAI;
    
    [SerializeField]
    public float _currentSpeed;
    [SerializeField]
    Rigidbody _rigidBody;
    [SerializeField]
    ParticleSystem.EmissionModule _emission;
    [SerializeField]
    ParticleSystem.MainModule _mainMod;
    [SerializeField]
    ParticleSystem _particles;
    [HideInInspector]
    public bool isTurning,isSliding,isJumping;
    Quaternion targRotation2;

    bool playerStopped;
    /// <summary>
    /// Airborne gravity state for the player bike. gravityVal is written to Physics.gravity each
    /// airborne step, then lowered by gravityMultiplier per second and kept between maxGravity and
    /// minGravity. Landing on layer-11 ground resets all four to these starting values.
    /// </summary>
    float gravityVal = 20f;
    float gravityMultiplier = 100f;
    float maxGravity = -80f;
    float minGravity = -20f;

    private void Awake()
    {
        Instance=this;
        // Particle modules are struct handles onto the particle system, so caching them lets
        // FixedUpdate and SetParticleColor change emission and colour later.
        _emission=_particles.emission;
        _mainMod=_particles.main;
        // Layers 8 and 9 collide only when NeedCollision is set; boosters and shields switch this
        // off, and their endings switch it back on only under the same flag.
        if(!NeedCollision)
        Physics.IgnoreLayerCollision(8,9);
        else
         Physics.IgnoreLayerCollision(8,9,false);
        Physics.IgnoreLayerCollision(8,10);
        if (!IsAI)
        {
            turningAllowed = true;
        }
        sheildEffect.SetActive(false);
        // Every bike and body model is hidden first, so only the chosen index ends up visible.
        foreach (var item in bikeSet)
        {
            item.SetActive(false);
        }
        foreach (var item in bodySet)
        {
            item.SetActive(false);
        }
        int ind = UpgradeHandler.selectedBike;
        if (!IsAI)
        {
            // UpgradeHandler.selectedBike must be a valid index into both arrays.
            bikeSet[UpgradeHandler.selectedBike].SetActive(true);
            bodySet[UpgradeHandler.selectedBike].SetActive(true);
        }
        else
        {
            // Integer Random.Range excludes the upper bound, giving 0 to 7, so both arrays need at
            // least eight entries for AI bikes.
            ind = UnityEngine.Random.Range(0, 8);
            bikeSet[ind].SetActive(true);
            bodySet[ind].SetActive(true);
        }
            // Takes the animator from the body that shows: the player's selected one, or the AI's
            // random one.
            _playerAnimator = bodySet[ind].GetComponent<Animator>();
    }
    void Start()
    {
        // AssignSpeed must run before the copy into _orgSpeed, so that SetToOriginalSpeed returns
        // to the mode speed (for example 28 in subway) rather than the serialized value.
        AssignSpeed();
        _orgSpeed=_speed;
        // Saves the starting constraints; crashes set them to None and ResetBike puts these back.
        lastConstraints=_rigidBody.constraints;
    }

    /// <summary>
    /// Chooses the starting forward speed from the game mode: the track's value in challenge mode,
    /// 28 for subway, 35 for multiplayer and 15 otherwise.
    /// </summary>
    void AssignSpeed()
    {
        if (GameManager._mode == GameMode.challenge)
        {
            _speed = TrackCreator.Instance.GetPlayerInitSpeed();
        }
        else if (GameManager._mode == GameMode.subway)
        {
            _speed = 28;
        }
        else if (GameManager._mode == GameMode.multiplay)
        {
            _speed = 35;
            // Turning off collisions within the bike's own layer lets multiplayer bikes on that
            // layer pass through each other.
            Physics.IgnoreLayerCollision(gameObject.layer, gameObject.layer);
        }
        else
        {
            _speed = 15;
        }
        // Needs TrackCreator.Instance and its current theme set when Start runs, in every mode.
        Debug.Log("AssignSpeed "+_speed+" mode "+TrackCreator.Instance._currentTheme[TrackCreator.Instance.currentSet].A.name);

    }

    /// <summary>
    /// AI lean in degrees: positive up to 30 for left turns, negative down to -30 for right turns,
    /// and eased back to 0 by NormalizeTurn.
    /// </summary>
    float leanAngle;
    private void FixedUpdate()
    {
        // While paused or stopped, the bike neither moves nor runs any of the checks below, and
        // its engine sound is off.
        if (GameManager.isPause || playerStopped)
        {
            _soundSource.enabled = false;
            return;
        }

        if (_rigidBody)
        {
            // Moves along the bike's own forward axis scaled by the step, so at speed 28 and a
            // 0.02 s step it advances 0.56 units per step.
            _rigidBody.transform.position += _rigidBody.transform.forward * (_speed * Time.deltaTime);

        }
        else
        {
            transform.position += Vector3.forward * _speed;

        }
        if (turningAllowed)
        {
            if (movingRight)
            {
                // Lane change at 15 units per second. The clamp stops the bike exactly on targetX
                // so the equality check below can end the move; going from 0 to 4 at 0.3 per step
                // takes 14 steps.
                transform.position += Vector3.right * (Time.deltaTime * 15);
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, -5, targetX), transform.position.y, transform.position.z);

                // While the car model is active, it turns toward a heading of 130 degrees during a
                // right move, 50 during a left move, and 90 when neither runs.
                if (RunnerControl.Instance._car.activeSelf)
                {
                    RunnerControl.Instance._car.transform.rotation = Quaternion.Slerp(RunnerControl.Instance._car.transform.rotation, Quaternion.Euler(0, 130, 0), Time.deltaTime * 3);

                }
                if (transform.position.x == targetX)
                {
                    movingRight = false;
                    // Arrival replaces the -150 gravity set by MoveRight or MoveLeft with -25.
                    Physics.gravity = Vector3.up * -25;
                }
            }

            if (movingLeft)
            {
                transform.position -= Vector3.right * (Time.deltaTime * 15);
                // Mirror of the right move: the target lane is the lower clamp bound.
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, targetX, 5), transform.position.y, transform.position.z);
                if (RunnerControl.Instance._car.activeSelf)
                {
                    RunnerControl.Instance._car.transform.rotation = Quaternion.Slerp(RunnerControl.Instance._car.transform.rotation, Quaternion.Euler(0, 50, 0), Time.deltaTime * 3);

                }
                if (transform.position.x == targetX)
                {
                    movingLeft = false;
                    Physics.gravity = Vector3.up * -25;
                }
            }
        }
        _emission.enabled = isTurning;
        if (isTurning)
        {
            if (transform.position.x >= 4 || transform.position.x <= -4)
            {
                isTurning = false;
            }
        }
        // Caps rigidbody velocity at 20, which limits jumps and falls. Forward motion comes from
        // position changes and isn't capped.
        _rigidBody.velocity = Vector3.ClampMagnitude(_rigidBody.velocity, 20);

        RaycastHit hit;
        // Casts up to 3 units down from 1 unit above the origin, so ground up to 2 units below the
        // bike counts. A hit on any layer other than 11 leaves isGrounded and gravity as they
        // were.
        if (Physics.Raycast(transform.position + Vector3.up * 1, -Vector3.up * 3, out hit, 3))
        {
            if (hit.collider.gameObject.layer == 11)
            {
                isGrounded = true;
                if (!IsAI)
                {
                    Physics.gravity = Vector3.up * -10;
                }
                gravityVal = 20;
                minGravity = -20;
                maxGravity = -80;
                gravityMultiplier = 100;
            }
        }
        else
        {
            isGrounded = false;
            if (!IsAI)
            {

                // Physics.gravity is global, so these player writes also act on AI bikes. With
                // multiplier 100 and a 0.02 s step the value drops by 2 per step and is clamped to
                // -80..-20, so gravity grows from -20 to -80 over about 30 steps. After
                // SlidePlayer it drops by 20 per step, down to -500.
                Physics.gravity = Vector3.up * gravityVal;
                gravityVal -= Time.deltaTime * gravityMultiplier;
                gravityVal = Mathf.Clamp(gravityVal, maxGravity, minGravity);
            }
        }

        if (transform.position.y < -50)
        {
            PlayerFailed();

        }

        if (!movingLeft && !movingRight)
        {
            if (RunnerControl.Instance._car.activeSelf)
            {
                RunnerControl.Instance._car.transform.rotation = Quaternion.Slerp(RunnerControl.Instance._car.transform.rotation, Quaternion.Euler(0, 90, 0), Time.deltaTime * 4);

            }
        }
       


    }

    /// <summary>
    /// For the player, the first failure clears the camera target, so this early return stops later
    /// steps below y -50 from calling Fail again until ResetBike restores the target. With the
    /// booster on, the fall is ignored.
    /// </summary>
    void PlayerFailed()
    {
        if (SmoothFollow.Instance.target == null)
            return;
        if (!boosterOn)
        {
            SoundManager.obj.PlaySource3Clip(3);
            GameManager.Instance.Fail(transform.GetComponent<BikeControl>());
            lastCrashedPos = transform.position;
            // With no constraints the bike tumbles freely until ResetBike restores
            // lastConstraints.
            _rigidBody.constraints = RigidbodyConstraints.None;
            _rigidBody.velocity = Vector3.zero;
            _rigidBody.angularVelocity = Vector3.zero;
            RunnerControl.Instance.SetToFallAnim();
            if (!IsAI)
                SmoothFollow.Instance.target = null;
        }

    }

    /// <summary>
    /// Works only when grounded. Clearing velocity first makes the jump independent of any fall
    /// speed, and ForceMode.Force acts for one physics step.
    /// </summary>
    public void JumpPlayer()
    {
        if (!isGrounded)
        {
            return;
        }
        _rigidBody.velocity = Vector3.zero;
        _rigidBody.AddForce(transform.up*GetJumpForce(), ForceMode.Force);
        isJumping = true;
        // The jump sets animator Turn to 4; SlideFinished sets it back to 0.
        _playerAnimator.SetInteger("Turn", 4);
        if (PlayerHelp.Instance)
        {
            PlayerHelp.Instance.checkJumpAndSlide();
        }

    }

    /// <summary>
    /// Picks the force by comparing theme references: 900 for subway, 650 for road, and 0 for any
    /// other theme, where a jump adds no force but still sets isJumping.
    /// </summary>
    int GetJumpForce()
    {
        
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.subwayTheme)
            return 900;
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
            return 650;
        return 0;
    }
    /// <summary>
    /// In the air, a slide makes gravity grow ten times faster and up to -500, pulling the bike
    /// down; landing restores the normal values.
    /// </summary>
    public void SlidePlayer()
    {
        if (!isGrounded)
        {
            gravityMultiplier = 1000;
            maxGravity = -500;
            
        }
        isSliding = true;
        if (PlayerHelp.Instance)
        {
            PlayerHelp.Instance.checkJumpAndSlide();
        }
        SmoothFollow.Instance.EnableSlideView();
        SoundManager.obj.PlaySource1Clip(1);
    }
    public void MoveRight()
    {
        // Clears velocity and sets gravity to -150 so the bike stays pressed down while crossing
        // lanes.
        _rigidBody.velocity = Vector3.zero;
        Physics.gravity = Vector3.up * -150;
        movingLeft = false; movingRight = true;
        // From the left lane the target is the middle lane, and from the middle it is the right;
        // between the middle and the right lane, or on it, the target is the right lane.
        if (transform.position.x < 0)
        {
            xIndex = 1;
        }
        else if (transform.position.x >= 0)
        {
            xIndex = 2;
        }
        targetX = playerXposes[xIndex];

        if (PlayerHelp.Instance)
        {
            // Runs checkPlayerTurn on PlayerHelp one second later, by name.
            PlayerHelp.Instance.Invoke("checkPlayerTurn", 1);
        }
        SoundManager.obj.PlaySource1Clip(2);


    }
    public void MoveLeft()
    {
        _rigidBody.velocity = Vector3.zero;
        Physics.gravity = Vector3.up * -150;
        movingRight = false; movingLeft = true;
        // Mirror of MoveRight: right lane goes to middle, middle or left of it goes to left.
        if (transform.position.x > 0)
        {
            xIndex = 1;
        }
        else if (transform.position.x <= 0)
        {
            xIndex = 0;
        }
        targetX = playerXposes[xIndex];
        if (PlayerHelp.Instance)
        {
            PlayerHelp.Instance.Invoke("checkPlayerTurn", 1);
        }
        SoundManager.obj.PlaySource1Clip(2);



    }

    /// <summary>
    /// True only while a rightward lane change is under way; it says nothing about which lane the
    /// bike is in.
    /// </summary>
    public bool isOnRight()
    {
        return movingRight;
    }
    public void SetParticleColor()
    {
        _mainMod.startColor = TrackCreator.Instance.GetColor();
    }

    /// <summary>
    /// Reverses the slide camera, clears both flags and returns animator Turn to 0.
    /// </summary>
    public void SlideFinished()
    {
        isSliding=false;
        isJumping=false;
        SmoothFollow.Instance.EnableOriginalView();
        _playerAnimator.SetInteger("Turn", 0);
    }
    int targetX;
    bool movingRight, movingLeft;
    int xIndex=0;
    [SerializeField]
    public bool isGrounded;
    /// <summary>
    /// Lane centres for indices 0, 1 and 2; MoveRight picks index 1 or 2 and MoveLeft picks 0 or 1.
    /// </summary>
    int[] playerXposes = new int[] { -4, 0, 4 };
    [SerializeField]
    public Animator _playerAnimator;

    RigidbodyConstraints lastConstraints;

    /// <summary>
    /// Moves 0.1 units left per call and adds 4 degrees of lean, capped at 30: the eighth call is
    /// clamped from 32 to 30. It sets isTurning, which pauses NormalizeTurn until FixedUpdate
    /// clears it at the lane edges.
    /// </summary>
    public void LeftTurnAI()
    {
        transform.position -= Vector3.right * 0.1f;
        leanAngle += 4;
        leanAngle = Mathf.Clamp(leanAngle, 0, 30);
        targRotation = Quaternion.Euler(new Vector3(0, -bikeDrift, 1) * leanAngle);
        isTurning=true;
    }
    /// <summary>
    /// Only when not turning, steps the lean 4 degrees toward zero; the clamp keeps it from
    /// crossing zero, so a lean of 2 becomes 0, not -2.
    /// </summary>
    public void NormalizeTurn()
    {
        if (!isTurning)
        {
            if (leanAngle > 0)
            {
                leanAngle -= 4;
                leanAngle = Mathf.Clamp(leanAngle, 0, 90);
            }
            else
            {
                leanAngle += 4;
                leanAngle = Mathf.Clamp(leanAngle, -90, 0);
            }

            targRotation = Quaternion.Euler(new Vector3(transform.rotation.x, -bikeDrift, 1) * leanAngle);
        }
    }

    /// <summary>
    /// Mirror of LeftTurnAI: moves 0.1 units right and leans down to -30.
    /// </summary>
    public void RightTurnAI()
    {
        transform.position += Vector3.right * 0.1f;
        leanAngle -= 4;
        leanAngle = Mathf.Clamp(leanAngle, -30, 0);
        targRotation = Quaternion.Euler(new Vector3(0, -bikeDrift, 1) * leanAngle);
        isTurning=true;
    }

    GameObject lastTrain;
    /// <summary>
    /// Every unpaused collision first zeroes velocity and spin, so the ramp forces below start from
    /// rest.
    /// </summary>
    private void OnCollisionEnter(Collision cols)
    {
        if (GameManager.isPause)
        {
            return;
        }
        _rigidBody.velocity = Vector3.zero;
        _rigidBody.angularVelocity = Vector3.zero;
        if (cols.collider.CompareTag("Ramp"))
        {
            // ForceMode.Acceleration ignores mass; the big ramp uses twice this value.
            _rigidBody.AddRelativeForce(Vector3.up * 5000, ForceMode.Acceleration);
            Debug.Log("Ramp Jump");
        }
        if (cols.collider.CompareTag("RampBig"))
        {
            _rigidBody.AddRelativeForce(Vector3.up * 10000, ForceMode.Acceleration);
            Debug.Log("Ramp Jump Big");
        }
        // With the booster or shield on, the bike passes through. Otherwise the run fails, and
        // disabling the hit collider stops the same obstacle from failing it again.
        if (cols.collider.CompareTag("Danger") && !boosterOn)
        {
            SoundManager.obj.PlaySource3Clip(3);
            GameManager.Instance.Fail(transform.GetComponent<BikeControl>());
            cols.collider.enabled=false;
            lastCrashedPos = transform.position;
            lastTrain = cols.gameObject;
            _rigidBody.constraints = RigidbodyConstraints.None;
            _rigidBody.velocity = Vector3.zero;
            _rigidBody.angularVelocity = Vector3.zero;
            RunnerControl.Instance.SetToFallAnim();
            // Pushes the bike away from the obstacle's centre.
            Vector3 normal = (transform.position - cols.transform.position).normalized;
            _rigidBody.AddForce(normal * 1500, ForceMode.Force);
            if (!IsAI)
                SmoothFollow.Instance.target = null;
        }
        if (cols.collider.CompareTag("Danger2") && !boosterOn)
        {
            SoundManager.obj.PlaySource3Clip(3);
            GameManager.Instance.Fail(transform.GetComponent<BikeControl>());
            cols.collider.enabled=false;
            lastCrashedPos = transform.position;
            lastTrain = cols.gameObject;
            _rigidBody.constraints = RigidbodyConstraints.None;
            _rigidBody.velocity = Vector3.zero;
            _rigidBody.angularVelocity = Vector3.zero;
            Vector3 normal = (transform.position - cols.transform.position).normalized;
            _rigidBody.AddForce(normal * 1500, ForceMode.Force);
            RunnerControl.Instance.SetToFallAnim();
            if (!IsAI)
                SmoothFollow.Instance.target = null;
        }
        // Snaps the bike to the station's x and straightens it, then locks lane changes and jump
        // or slide until a StationTriggerExit trigger.
        if (cols.collider.CompareTag("StationTrigger"))
        {
            SmoothFollow.Instance.EnableStationView();
            transform.position = new Vector3(cols.transform.position.x, transform.position.y, transform.position.z);
            turningAllowed = false;
            JumpSliderControl.Instance.jumpSlideAllowed = false;

            transform.rotation = Quaternion.identity;
            targRotation = Quaternion.identity;
            _playerAnimator.SetInteger("Turn", 0);
        }

    }

    //booster
    bool isSliderSafe;
    [SerializeField]
    GameObject bikeLight;
    [SerializeField]
    GameObject sheildEffect;
    public bool isTrallyOn;

    [SerializeField]
    Transform bikeBody, body2;
    public void StopBounce()
    {
    }
    /// <summary>
    /// FixedUpdate returns early while playerStopped is set, so the bike stays still until
    /// ResetBike clears the flag.
    /// </summary>
    public void StopBike()
    {
        _rigidBody.velocity = Vector3.zero;
        _rigidBody.angularVelocity = Vector3.zero;
        playerStopped = true;
        GetComponent<RunnerControl>().SetIdleAnim();
        Debug.Log("Stop bike" + transform.name);

    }
    public void ResetBike()
    {
        // Removes every TrainMovement object before the respawn.
        TrainMovement[] trains = FindObjectsOfType<TrainMovement>();
        foreach (var item in trains)
        {
            Destroy(item.gameObject);
        }
        Debug.Log("Reset Bike "+IsAI);
        
        if (!IsAI)
            SmoothFollow.Instance.target = transform;
        _rigidBody.constraints = lastConstraints;
        _rigidBody.velocity = Vector3.zero;
        transform.eulerAngles = Vector3.zero;
        _rigidBody.angularVelocity = Vector3.zero;
        if (!TrackCreator.Instance.IsHillStation)
        {
            // Keeps the crash x and z. A crash above y 0 respawns 1 unit higher, otherwise at y 5;
            // a fall below -50 at z 120 restarts at y 5, z 120.
            if (lastCrashedPos.y > 0)
            {
                transform.position = new Vector3(lastCrashedPos.x, lastCrashedPos.y + 1, lastCrashedPos.z);
            }
            else
            {
                transform.position = new Vector3(lastCrashedPos.x, 5, lastCrashedPos.z);
            }
        }
        else
        {
            
            // On a hill station, x becomes -4 for hillLeft or 4 for hillRight, and right wins if
            // both are set. With neither set, the position is left unchanged.
            if (TrackCreator.Instance.hillLeft)
            {
                transform.position = new Vector3(-4, 5, lastCrashedPos.z);
            }
                
            if (TrackCreator.Instance.hillRight)
            {
                transform.position = new Vector3(4, 5, lastCrashedPos.z);
            }
        }
        body2.localPosition = Vector3.zero;
        if (!IsAI)
        {
            turningAllowed = true;
        }
        JumpSliderControl.Instance.jumpSlideAllowed = true;
        _playerAnimator.SetInteger("Turn", 0);
        SetToOriginalSpeed();
        // Clears the flag set by a failed slide five seconds after the respawn.
        Invoke("DisableSliderSafe", 5);
        if(NeedCollision){
        Physics.IgnoreLayerCollision(8, 9, false);
        }
        // The respawned bike is protected: a 4-second shield in multiplayer, otherwise a 5-second
        // booster without the collect effect at 1.5 times _orgSpeed.
        if(GameManager._mode == GameMode.multiplay){
            EnableShield();
        }else  EnableBooster(false);
        playerStopped=false;
        RunnerControl.Instance.SetToRunAnim();
        GetComponent<RunnerControl>().HideTrally();
        GetComponent<RunnerControl>().StopCar(true);
    }
    Vector3 lastCrashedPos = Vector3.zero;
    [SerializeField]
    bool NeedCollision=true;
    /// <summary>
    /// The tag checks run one after another on the same collider; a Danger hit while the booster is
    /// on returns before the later checks.
    /// </summary>
    private void OnTriggerEnter(Collider cols)
    {
        if (GameManager.isPause)
        {
            return;
        }
        // Only the player collects coins.
        if (cols.CompareTag("Coin") && !IsAI)
        {
            Destroy(cols.gameObject);
            GameManager.Instance.AddCoin();
            SoundManager.obj.PlaySource3Clip(4);
        }
        // Unlike coins, fuel is also taken by AI bikes. The collider is disabled at once, and
        // since Destroy takes effect after the frame, the Collectable index is still readable
        // below.
        if (cols.CompareTag("Fuel"))
        {
            cols.enabled=false;
            Destroy(cols.gameObject);
            GameManager.Instance.AddFuel(50, cols.gameObject.GetComponent<Collectable>()._myIndex);
            SoundManager.obj.PlaySource3Clip(2);
        }


        // As a trigger, the station only aligns the bike; it doesn't lock turning the way the
        // collision version does.
        if (cols.CompareTag("StationTrigger"))
        {
            transform.position = new Vector3(cols.transform.position.x, transform.position.y, transform.position.z);
            transform.rotation = Quaternion.identity;
            targRotation = Quaternion.identity;
            _playerAnimator.SetInteger("Turn", 0);
        }
        if (cols.CompareTag("StationTriggerExit"))
        {
            SmoothFollow.Instance.EnableStationView();
            // Turning comes back only for the player, while jump and slide come back for every
            // bike.
            if (!IsAI)
                turningAllowed = true;
            JumpSliderControl.Instance.jumpSlideAllowed = true;
        }
        if (cols.CompareTag("Booster"))
        {
            Destroy(cols.gameObject);
            EnableBooster();
        }
        if (cols.CompareTag("flyBooster"))
        {
            Destroy(cols.gameObject);
            EnableFly();
        }
        if (cols.CompareTag("carBooster"))
        {
            Destroy(cols.gameObject);
            EnableCar();
        }
        if (cols.CompareTag("trallyBooster"))
        {
            Destroy(cols.gameObject);
            EnableTrally();
        }
        if (cols.CompareTag("Danger"))
        {
            if (boosterOn)
                return;
            GameManager.Instance.Fail(transform.GetComponent<BikeControl>());
            cols.enabled=false;
            lastCrashedPos = transform.position;
            lastTrain = cols.gameObject;
            _rigidBody.constraints = RigidbodyConstraints.None;
            _rigidBody.velocity = Vector3.zero;
            _rigidBody.angularVelocity = Vector3.zero;
            Vector3 normal = (transform.position - cols.transform.position).normalized;
            _rigidBody.AddForce(normal * 1500, ForceMode.Force);
            if (!IsAI)
                SmoothFollow.Instance.target = null;
            SoundManager.obj.PlaySource3Clip(1);
            RunnerControl.Instance.SetToFallAnim();

        }
        if (cols.CompareTag("NightTrigger"))
        {
            GameManager.Instance.SetNightMode();

        }
        if (cols.CompareTag("SlideObstacle"))
        {
            Debug.Log("-- slide Obstacle " + _playerAnimator.GetInteger("Turn"));
            Debug.Log("" + _playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Slide"));
            // Passes if the animator's Turn is 3, the Slide state is playing, or the booster is
            // on; a pass counts while the current challenge has a slide target, and the collider
            // is then disabled so it counts only once.
            if (_playerAnimator.GetInteger("Turn") == 3 || _playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Slide") || boosterOn)
            {
                if(ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetSlides>0){
                   GameManager.Instance.slides++;
                   GameManager.Instance.totalTargetsCollected++;
                }
                cols.enabled=false;
                return;
            }
            else
            {
                // A failed slide sets isSliderSafe, which ResetBike clears five seconds after the
                // respawn.
                EnableSliderSafe();
                GameManager.Instance.Fail(transform.GetComponent<BikeControl>());
                lastCrashedPos = transform.position;
                lastTrain = cols.gameObject;
                _rigidBody.constraints = RigidbodyConstraints.None;
                _rigidBody.velocity = Vector3.zero;
                _rigidBody.angularVelocity = Vector3.zero;
                Vector3 flyDir = (transform.position - cols.transform.position).normalized;
                _rigidBody.AddForce(flyDir * 1500, ForceMode.Force);
                RunnerControl.Instance.SetToFallAnim();
                if (!IsAI)
                    SmoothFollow.Instance.target = null;
                SoundManager.obj.PlaySource3Clip(1);
          
            }
        }
    }

    void EnableSliderSafe()
    {
        isSliderSafe=true;
    }

    void DisableSliderSafe()
    {
        isSliderSafe=false;
    }

    public void SwitchOnLight(bool action)
    {
        bikeLight.SetActive(action);
    }
    [HideInInspector]
    public bool boosterOn;
    public void EnableBooster(bool needEffect = true)
    {
        boosterOn = true;
         Physics.IgnoreLayerCollision(8, 9);
        // Based on _orgSpeed, so subway speed 28 becomes 42.
        _speed = _orgSpeed * 1.5f;
        // Each pickup restarts the 5 seconds, so overlapping boosters end 5 seconds after the last
        // one.
        CancelInvoke("StopBooster");
        Invoke("StopBooster", 5);
        Debug.Log("booster activated");
        if (needEffect)
        {
            GameManager.Instance.CollectEffect();
        }
        sheildEffect.SetActive(true);
        GameManager.Instance.boosterEffect.gameObject.SetActive(true);
        SoundManager.obj.PlaySource3Clip(0);
        // Removes all trains; StopBooster later re-enables train creation.
        TrainsCreator.Instance.StopAndDestroyAllTrains();
    }
    /// <summary>
    /// Kinematic mode stops physics from moving the bike. DOTween raises it to y 30 over 2 seconds
    /// while FixedUpdate keeps it moving forward at 20, and DisableFly runs 20 seconds later.
    /// </summary>
    public void EnableFly()
    {
        _speed = 20;
        _rigidBody.isKinematic = true;
        transform.DOMoveY(30, 2);
        GetComponent<RunnerControl>().SetIdleAnim();
        GetComponent<RunnerControl>().StartFlying();
        Invoke("DisableFly", 20);
    }
    /// <summary>
    /// Runs the car mode at speed 20 for 20 seconds and removes every slide obstacle so none can
    /// fail the rider meanwhile.
    /// </summary>
    public void EnableCar()
    {
        _speed = 20;
        GetComponent<RunnerControl>().SetIdleAnim();
        GetComponent<RunnerControl>().StartCar();
        Invoke("DisableCar", 20);
        isTrallyOn = true;
        DestroyAllSliders();
    }

    void DisableCar()
    {
        SetToOriginalSpeed();
        GetComponent<RunnerControl>().SetToRunAnim();
        // Attempts a jump 0.15 s later; it only happens if the bike is grounded then.
        Invoke("JumpPlayer", 0.15f);
        GetComponent<RunnerControl>().StopCar(true);
       
    }
    public void EnableTrally()
    {
        _speed = 20;
        GetComponent<RunnerControl>().SetToSkateAnim();
        GetComponent<RunnerControl>().StartTrally();
        Invoke("DisableTrally", 20);
        isTrallyOn = true;
        DestroyAllSliders();
    }
    void DestroyAllSliders()
    {
        // FindGameObjectsWithTag returns only active objects, so inactive sliders survive.
        GameObject[] sliders=GameObject.FindGameObjectsWithTag("SlideObstacle");
        foreach(GameObject item in sliders){
            Destroy(item);
        }

    }

    void DisableTrally()
    {
        SetToOriginalSpeed();
        GetComponent<RunnerControl>().SetToRunAnim();
        Invoke("JumpPlayer", 0.15f);
        GetComponent<RunnerControl>().StopTrally();
    }

    void DisableFly()
    {
        
        SetToOriginalSpeed();
        GetComponent<RunnerControl>().SetToRunAnim();
        GetComponent<RunnerControl>().StopFlying();
        _rigidBody.isKinematic = false;
    }
    /// <summary>
    /// Gives invulnerability for 4 seconds without changing speed.
    /// </summary>
    void EnableShield()
    {
        boosterOn = true;
        Physics.IgnoreLayerCollision(8, 9);
        sheildEffect.SetActive(true);
        Invoke("DisableShield", 4);
    }
    void DisableShield()
    {
        boosterOn = false;
        if(NeedCollision){
        Physics.IgnoreLayerCollision(8, 9,false);
        }
        sheildEffect.SetActive(false);
    }
    /// <summary>
    /// Ends the booster: vulnerability, collision, speed and visuals return, and train creation
    /// resumes.
    /// </summary>
    void StopBooster()
    {
        boosterOn = false;
        if(NeedCollision){
        Physics.IgnoreLayerCollision(8, 9,false);
        }
        SetToOriginalSpeed();
        sheildEffect.SetActive(false);
        GameManager.Instance.boosterEffect.gameObject.SetActive(false);
        TrainsCreator.Instance.trainsCreationEnabled = true;
    }
    public void SetToOriginalSpeed()
    {
        _speed = _orgSpeed;
    }
}
