/*
 * Moves a train against its own forward direction at _speed units per second, independent of frame
 * rate, while the game is not paused and GameManager lets trains move.
 */
using UnityEngine;

public class TrainMovement : MonoBehaviour {

    bool rightTurn, straight;
    Quaternion turn;
    [SerializeField] public float _speed = 0.2f;
    float val;

    void Start()
    {

    }
    /// <summary>
    /// Records RightTurn and NoTurn trigger tags in flags; NoTurn also clears rightTurn.
    /// </summary>
    void OnTriggerEnter(Collider cols)
    {


        if (cols.CompareTag("LeftTurn"))
        {

        }
        if (cols.CompareTag("RightTurn"))
        {
            rightTurn = true;
        }

        if (cols.CompareTag("NoTurn"))
        {
            straight = true;
            rightTurn = false;
        }
    }
    void Update()
    {
        if (GameManager.isPause || !GameManager.trainsMovable)
        {
            return;
        }
        transform.position -= transform.forward * _speed * Time.deltaTime;
    }
}
