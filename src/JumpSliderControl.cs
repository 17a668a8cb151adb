/*
 * Turns mouse or touch swipes into bike moves. A press is accepted only in the middle 90% of the
 * screen width, and its start is stored. On release, the normalised drag vector picks its larger
 * axis: horizontal calls MoveLeft or MoveRight, upward jumps and downward slides. The matching
 * RunnerControl animation also plays when that component is on this object. Nothing runs while
 * paused or while jumpSlideAllowed is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class JumpSliderControl : MonoBehaviour
{
    public static JumpSliderControl Instance;

    public bool jumpSlideAllowed = true;

    private float _hSlide;
    private float _vSlide;

    [SerializeField] BikeControl _bike;
    Vector3 slide = Vector3.zero, startSlide=Vector3.zero;

    bool _mouseDown;

    void Awake()
    {
        Instance = this;
        _hSlide = Screen.width * 0.05f;
        _vSlide = Screen.width * 0.1f;
        Debug.Log("**** _hSlide " + _hSlide + " _vSlide " + _vSlide);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.isPause || !jumpSlideAllowed)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            if (Input.mousePosition.x > Screen.width * 0.05f)
            {
                if (Input.mousePosition.x < Screen.width * 0.95f)
                {
                    _bike.isJumping = false;
                    _bike.isSliding = false;
                    slide = Vector3.zero;
                    startSlide = Vector3.zero;
                    startSlide = Input.mousePosition;
                    _mouseDown = true;
                }
            }
        }
        // Releases are ignored completely while help is active, and _mouseDown then stays true
        // until a later release.
        if (Input.GetMouseButtonUp(0) && GameManager.HelpActive == false)
        {
            // These flags are cleared on every release, even one whose press fell outside the
            // accepted band.
            _bike.isTurning = false;
            _bike.isJumping = false;
            _bike.isSliding = false;
            if (_mouseDown)
            {
                _mouseDown = false;
                slide = Input.mousePosition - startSlide;
                slide.Normalize();
                // A tap with no movement normalises to zero, and equal axes fail both tests, so
                // neither case triggers a move.
                if (Mathf.Abs(slide.x) > Mathf.Abs(slide.y))
                {
                    if (slide.x > 0)
                    {
                        _bike.MoveRight();
                    }
                    else
                    {
                        _bike.MoveLeft();
                    }
                }
                else if (Mathf.Abs(slide.y) > Mathf.Abs(slide.x))
                {
                    if (slide.y > 0)
                    {//Jump
                        Debug.Log("JumpPlayer");
                        _bike.JumpPlayer();
                        if (GetComponent<RunnerControl>())
                        {
                            GetComponent<RunnerControl>().JumpAnim();
                        }
                    }
                    else
                    {//Slide
                        Debug.Log("SlidePlayer");
                        _bike.SlidePlayer();
                        if (GetComponent<RunnerControl>())
                        {
                            GetComponent<RunnerControl>().SlideAnim();
                        }
                    }
                }

                slide = Vector3.zero;
            }
        }
    }
}
