/*
 * Steers a BikeControl automatically. Each unpaused frame it casts a 10-unit ray along world
 * forward and reacts to the name of whatever it hits: it turns away from trains, jumps over
 * stoppages and cars, and slides under gates. When nothing is in range, it normalizes the turn.
 */
using UnityEngine;

public class AiController : MonoBehaviour
{

    [SerializeField]
    BikeControl playerControl;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (GameManager.isPause)
            return;

        RaycastHit hit;

        Debug.DrawRay(transform.position, Vector3.forward * 10f, Color.red);

        if (Physics.Raycast(transform.position, Vector3.forward, out hit, 10))
        {

            if (hit.transform.name.Contains("Train"))
            {
                // Picks the turn by side: left when x is positive, right at 0 or below.
                if (transform.position.x > 0)
                {
                    playerControl.LeftTurnAI();
                }
                else
                {
                    playerControl.RightTurnAI();
                }
            }

            if (hit.transform.name.Contains("Stopage") || hit.transform.name.Contains("AICar"))
            {
                playerControl.JumpPlayer();
            }

            if (hit.transform.name.Contains("GATE_Vehicle") || hit.transform.name.Contains("Stop_Rotate"))
            {
                playerControl.SlidePlayer();
            }
        }

        else
        {
            playerControl.NormalizeTurn();
        }
    }
}
