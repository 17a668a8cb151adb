/*
 * Spawns extra pickups at random child points. AddCollectable spawns only when ChallengesHandler
 * lists current collectables. AddBooster does nothing while the bike's booster is on.
 */
using UnityEngine;

public class StaticTrafficObject : MonoBehaviour {
	[SerializeField]
	Transform[] points;
	[SerializeField]
	Transform[] powerupPoints;
	void Start () {
		
	}

	void OnDestroy(){
	}

	/// <summary>
	/// Static, so one count is shared by every instance and isn't reset by this class.
	/// </summary>
	static int totalShowed=0;
	public void AddCollectable(){
		totalShowed++;
		if (ChallengesHandler.Instance.currentCollectables.Count > 0) {
			// Integer Random.Range excludes the max, so any index in points can be chosen.
			Instantiate (TrainsCreator.Instance.GetCollectable ()
				, points [Random.Range (0, points.Length)].position
				, Quaternion.identity);
		}
	}

	public void AddBooster(){
		if (BikeControl.Instance.boosterOn)
			return;
		Instantiate (TrainsCreator.Instance.GetBooster ()
			, powerupPoints [Random.Range (0, powerupPoints.Length)].position
			, Quaternion.identity);
	}
}
