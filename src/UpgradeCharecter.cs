/*
 * Animates one character on the upgrade screen. It grows toward scale 1.3 when its index matches
 * UpgradeHandler.selectedBike and shrinks toward 0.4 otherwise, while cycling the Animator's
 * _IdleBlend value.
 */
using UnityEngine;

public class UpgradeCharecter : MonoBehaviour
{
    [SerializeField]
    int myIndex;

    float motionVal;

    // Use this for initialization
    void Start ()
    {
        transform.GetComponentInChildren<Animator>().SetBool("Idle", true);

        motionVal = myIndex;
        // Indices above 5 start at a random integer from 0 to 4, since the int overload of
        // Random.Range excludes the maximum.
        if (myIndex>5)
        {
            motionVal = Random.Range(0, 5);
        }
        transform.GetComponentInChildren<Animator>().SetFloat("_IdleBlend", motionVal);
    }

    void OnEnable()
    {
        transform.GetComponentInChildren<Animator>().SetBool("Idle", true);
    }

	// Update is called once per frame
	void Update ()
    {
	    if(myIndex!=UpgradeHandler.selectedBike)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * 0.4f, Time.deltaTime * 5);
        }
        else
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * 1.3f, Time.deltaTime * 5);
        }

        AnimationTransition();
    }

    private void AnimationTransition()
    {
        if(motionVal<5)
        {
            // Adds 0.01 per frame, so a full cycle from 0 to 5 takes about 500 frames whatever the
            // frame rate, then wraps to 0.
            motionVal += 0.01f;
        }

        else if (motionVal >= 5)
        {
            motionVal = 0;
        }

        transform.GetComponentInChildren<Animator>().SetFloat("_IdleBlend", motionVal);
    }
}
