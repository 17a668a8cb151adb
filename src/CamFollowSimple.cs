/*
 * Moves the camera toward the player's position plus offset in LateUpdate, at most distance units
 * per second, and holds still while no player is set.
 */
using UnityEngine;

public class CamFollowSimple : MonoBehaviour
{
    Camera thisCam;
    public Transform player;
    public bool isLost;
    void Start()
    {
        thisCam = GetComponent<Camera>();
    }

    [SerializeField]
    float distance;
    [SerializeField]
    public Vector3 offset;
    void LateUpdate()
    {
        if (player == null)
        {
            return;
        }
        transform.position = Vector3.MoveTowards(transform.position, player.position + offset, Time.deltaTime * distance);
    }
    public void SetOffsetZ(float val)
    {
        offset.z = val;
    }
    

}
