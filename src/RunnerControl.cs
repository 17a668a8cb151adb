/*
 * Drives the rider's Animator and the vehicle overlays of the BikeControl it is given, and is
 * reachable through the static Instance. The Set*Anim methods switch animator bools so one main
 * state is on, and reset the selected body's local pose. The chopper, car and trally methods show
 * an object, tween it with DOTween and hide it again when the tween finishes. Along the way they
 * switch the SmoothFollow view and flags on BikeControl and TrainsCreator.
 */
using UnityEngine;
using DG.Tweening;

public class RunnerControl : MonoBehaviour
{
    public static RunnerControl Instance;

    [SerializeField]
    private BikeControl _bike;

    [SerializeField]
    public GameObject chopper,_car,_trally;

    void Awake()
    {
        // Each Awake overwrites Instance, so with several instances the last one awakened is the
        // one returned.
        Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        chopper.SetActive(false);
	}

    public void SetIdleAnim()
    {
        _bike._playerAnimator.SetBool("Idle", true);
        _bike._playerAnimator.SetBool("Run", false);
        _bike._playerAnimator.SetBool("Fail", false);
        _bike._playerAnimator.SetBool("Skating", false);

        // bodySet is indexed by UpgradeHandler.selectedBike, which must be a valid index into it.
        _bike.bodySet[UpgradeHandler.selectedBike].transform.localPosition = new Vector3(0, 0.01f, 0);
        _bike.bodySet[UpgradeHandler.selectedBike].transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    public void SetToRunAnim()
    {
        _bike._playerAnimator.SetBool("Run", true);
        _bike._playerAnimator.SetBool("Idle", false);
        _bike._playerAnimator.SetBool("Fail", false);
        _bike._playerAnimator.SetBool("Skating", false);

        SetAnimationSpeed();

        _bike.bodySet[UpgradeHandler.selectedBike].transform.localPosition = new Vector3(0, 0.01f, 0);
        _bike.bodySet[UpgradeHandler.selectedBike].transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    public void SetToFallAnim()
    {
        _bike._playerAnimator.SetBool("Fail", true);
        _bike._playerAnimator.SetBool("Run", false);
        _bike._playerAnimator.SetBool("Idle", false);
    }

    /// <summary>
    /// The rider's animations play at the bike's pace: normal speed at the run's starting speed.
    /// </summary>
    void SetAnimationSpeed()
    {
        // Worked example: a _speed of 15 with an _orgSpeed of 10 gives 1.5, so animations play
        // half again as fast.
        _bike._playerAnimator.speed = _bike._speed / _bike._orgSpeed;
    }

    public void SetToSwimAnim()
    {
        _bike._playerAnimator.SetBool("Swim", true);
        _bike._playerAnimator.SetBool("Idle", false);
    }

    public void SetToSkateAnim()
    {
        _bike._playerAnimator.SetBool("Skating", true);
        _bike._playerAnimator.SetBool("Idle", false);
        _bike._playerAnimator.SetBool("Run", false);

        _bike.bodySet[UpgradeHandler.selectedBike].transform.localPosition = new Vector3(0, 0.03f, 0);
        _bike.bodySet[UpgradeHandler.selectedBike].transform.localEulerAngles = new Vector3(0, 20, 0);
    }

    public void JumpAnim()
    {
        // The Jump trigger fires only while the bike reports isJumping; the animation speed is
        // refreshed either way.
        if (_bike.isJumping)
        {
            _bike._playerAnimator.SetTrigger("Jump");
        }
        SetAnimationSpeed();
    }

    public void SlideAnim()
    {
        if (_bike.isGrounded)
        {
            _bike._playerAnimator.SetTrigger("Roll");
        }
        SetAnimationSpeed();
    }

    public void VictoryAnim()
    {
        _bike._playerAnimator.SetTrigger("Victory");
        SetAnimationSpeed();
    }

   
    public void StartFlying()
    {
        chopper.SetActive(true);
        // From() tweens from local y 30 back to the current y over 2 seconds, so the chopper
        // descends into place.
        chopper.transform.DOLocalMoveY(30, 2).From();
        SmoothFollow.Instance.EnableFlyingView();
    }
    public void StopFlying()
    {
        // Rises to local y 40 over 2 seconds; HideChopper then resets y to 0 and deactivates it,
        // ready for the next StartFlying.
        chopper.transform.DOLocalMoveY(40, 2).OnComplete(HideChopper);
        SmoothFollow.Instance.EnableOriginalView();
    }

   
    public void StartCar()
    {
        _car.SetActive(true);
        _car.transform.localPosition = new Vector3(0, 2f, -5);

        // Jumps from z -5 to z 2 at height 2, peaking 3 units up, one jump in one second; the
        // rider's mesh is hidden only once the jump completes.
        _car.transform.DOLocalJump(new Vector3(0,2f,2), 3, 1, 1).SetEase(Ease.InOutBounce).OnComplete(HideCharBody);
    }

    public void StopCar(bool needAnim = true)
    {
        UnHideCharBody();
        if (needAnim)
        {
            // Without animation the car is hidden at once; either way HideCar leaves it at z -5,
            // matching the start position StartCar sets.
            _car.transform.DOLocalMoveZ(-5, 1).OnComplete(HideCar);
        }
        else
        {
            HideCar();
        }
          
        SmoothFollow.Instance.EnableOriginalView();
        BikeControl.Instance.isTrallyOn = false;
    }

    void HideCar()
    {
        _car.transform.localPosition = new Vector3(_car.transform.localPosition.x, _car.transform.localPosition.y, -5);
        _car.SetActive(false);
    }

    public void StartTrally()
    {
        _trally.SetActive(true);
        _trally.GetComponent<Animation>().Play("CartStart");
        TrainsCreator.Instance.StopAndDestroyAllTrains();
    }

    public void StopTrally()
    {
        // Tweening the scale to its current value changes nothing and acts as a one-second delay
        // before HideTrally runs, while CartEnd plays.
        _trally.transform.DOScale(_trally.transform.localScale, 1).OnComplete(HideTrally);
        _trally.GetComponent<Animation>().Play("CartEnd");
        SmoothFollow.Instance.EnableOriginalView();
        TrainsCreator.Instance.trainsCreationEnabled = true;
        BikeControl.Instance.isTrallyOn = false;
    }

    public void HideTrally()
    {
        _trally.transform.localPosition = new Vector3(_trally.transform.localPosition.x, _trally.transform.localPosition.y, -5);
        _trally.SetActive(false);
    }

    void HideCharBody()
    {
        _bike._playerAnimator.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
    }

    void UnHideCharBody()
    {
        _bike._playerAnimator.GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;
    }
    void HideChopper()
    {
        chopper.transform.localPosition = new Vector3(chopper.transform.localPosition.x,0, chopper.transform.localPosition.z);
        chopper.SetActive(false);
    }
}
