/*
 * Removes an obstacle once it falls destroyDistance units behind the player's bike along z,
 * leaving removal to SnakeControler when one is attached. A vehicle counts as escaped when it
 * first drops 10 units behind, adding to the train and total counters only for challenges with a
 * train target.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {

    [SerializeField]
	BikeControl _player;
    [SerializeField]
    int destroyDistance = 50 ;

    /// <summary>
    /// Keeps each vehicle from being counted more than once.
    /// </summary>
    bool crossed;

    [SerializeField]
    bool isVehicle;

    // Use this for initialization
    void Start () {
        _player = GameManager.Instance._bikeControl;
    }
	
	// Update is called once per frame
	void Update () {
        if(transform.position .z < _player.transform.position.z - destroyDistance)
        {
            if (GetComponent<SnakeControler>())
            {
                GetComponent<SnakeControler>().DestroyMe();
            }
            else
                Destroy(gameObject);
        }

        if (isVehicle && !crossed)
        {
            if (transform.position.z < _player.transform.position.z - 10)
            {
                crossed = true;
                if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetTrainsCrossed > 0)
                {
                    GameManager.Instance.trainsCrossed++;
                    GameManager.Instance.totalTargetsCollected++;
                }
            }
        }
	}
}
