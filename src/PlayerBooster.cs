/*
 * While the booster is on and the game is not paused, touching a "Danger" collider spawns a blast
 * effect at the parent TrainMovement's position and removes it after 2 s. Every Danger collider
 * needs a TrainMovement in its parents. If the parent also has a SnakeControler, its speed is set
 * to zero and DestroyMe is called, whichever side the player hits from.
 */
using UnityEngine;

public class PlayerBooster : MonoBehaviour
{
    [SerializeField] BikeControl _player;

    RigidbodyConstraints _constraints;

    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnTriggerEnter(Collider cols)
    {
        if (GameManager.isPause)
        {
            return;
        }
        if (_player.boosterOn == false)
        {
            return;
        }
        if (cols.CompareTag("Danger"))
        {
            var clone = Instantiate(GameManager.Instance.blastEffect.gameObject, cols.transform.GetComponentInParent<TrainMovement>().transform.position, Quaternion.identity);
            Destroy(clone, 2);
            if (cols.transform.GetComponentInParent<SnakeControler>())
            {
                var dir = (this.transform.position - cols.transform.position).normalized;
                dir.x *= -1;
                if (this.transform.position.x - cols.transform.position.x > 1)
                {
                    cols.transform.GetComponentInParent<TrainMovement>()._speed = 0;
                    cols.transform.GetComponentInParent<SnakeControler>().DestroyMe();
                }
                else
                {
                    cols.transform.GetComponentInParent<TrainMovement>()._speed = 0;
                    cols.transform.GetComponentInParent<SnakeControler>().DestroyMe();
                }
            }
        }
    }
}
