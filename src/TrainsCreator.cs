/*
 * Spawns the moving and parked traffic, barriers, coins, fuel and power-ups ahead of the player,
 * choosing prefabs by the current theme of TrackCreator. Update runs a timer, and each time it
 * fires it takes one "tick". On each tick AddNewTrain places a vehicle trackLength units ahead of
 * the player and sets distanceToAdd. CreateInGameElements then places the tick's other items, each
 * adding 30 to distanceToAdd, so they line up in order behind that vehicle. Lane choice,
 * difficulty tables and trainsSpeed are state shared across ticks, and the timer interval is
 * re-rolled after every vehicle.
 */
using UnityEngine;

public class TrainsCreator : MonoBehaviour
{

	
	[SerializeField]
	GameObject trainObject;
	[SerializeField]
	GameObject _coin, _coinHelp;
	[SerializeField]
	GameObject _ramp;
	[SerializeField]
	GameObject _fuel;
	[SerializeField]
	GameObject  _booster;
	[SerializeField]
	GameObject _flyBooster;
	[SerializeField]
	GameObject _carBooster;
	[SerializeField]
	GameObject _subwayCarBooster;
	[SerializeField]
	GameObject _challengeBooster;
	[SerializeField]
	GameObject[] _stoppages;
	[SerializeField]
	GameObject[] _slideStops;
	[SerializeField]
	GameObject[] trainObjects;
	[SerializeField]
	GameObject[] _trainsStatic;
	[SerializeField]
	GameObject[] vehicles;
	[SerializeField]
	GameObject[] vehiclesStatic;
	[SerializeField]
	GameObject[] sharks;

	/// <summary>
	/// Per difficulty index, a barrier is placed every Nth tick. For example, index 2 gives 2, so a
	/// barrier comes on every second tick.
	/// </summary>
	int[] stoppageDifficultFrequencyRoad = {3,3,2,2,1};
	int[] stoppageDifficultFrequencySubway = {3,3,2,2,1};

	public float _interval = 1.5f;
	[HideInInspector]
	public bool trainsCreationEnabled = true;

	[SerializeField]
	public Transform _player;
	/// <summary>
	/// Distance ahead of the player at which vehicles spawn. Update resets it from realLength on
	/// each tick.
	/// </summary>
	float trackLength = 336; // for normal tracks
	float realLength = 336; // for normal tracks
	/// <summary>
	/// Lateral lane offsets. The base spawn position has x = 0, so a spawned object's final x
	/// equals the chosen entry.
	/// </summary>
	int trackIndex = 2;
	float[] xPoses = {-4,0, 4};
	float[] xPosesLeftRight = {-4,4};
	float[] xPosesMiddleAndRight = {0,4};
	float[] xPosesMiddleAndLeft = {0,-4};

	public static TrainsCreator Instance;
	/// <summary>
	/// Seconds since the last tick, compared against _interval.
	/// </summary>
	float _delay;
	public GameManager _gameManager;
	int trainsCreated;
	/// <summary>
	/// Current speed given to each new moving vehicle. It starts at 20 and IncreaseTrainsSpeed
	/// raises it up to the cap for the difficulty.
	/// </summary>
	int trainsSpeed = 20;
	/// <summary>
	/// Base timer intervals in seconds, indexed by difficulty. CreateDifficulty adds up to 0.2 to
	/// the chosen value.
	/// </summary>
	float[] trafficIntervals = { 1.1f, 1.1f, 1f, 0.9f };
	float[] trainsIntervals = { 3f, 2.8f, 2.6f, 2.3f };
	/// <summary>
	/// Upper bound (exclusive) of compartment counts per difficulty. The lower bound is this value
	/// divided by 1.5 and rounded.
	/// </summary>
	int[] compartMaxCounts = { 7,7,8,9 };
	int[] trainChangeInSpeed = { 1,1,1,2 };
	int[] trainMaxSpeeds= { 30,40,50,60 };
	bool fuelAdded;
	bool rampAdded;
	bool coinsAdded;
	/// <summary>
	/// Running z position for the current tick's spawns. AddNewTrain sets it, and each later spawn
	/// in the same tick pushes it forward.
	/// </summary>
	float distanceToAdd;
	public GameObject[] AllCollectables;



	[SerializeField]
	bool needPowerups;
	int _index;

	int randomRow;
	/// <summary>
	/// Index of the lane used by the last vehicle. It is shared by all lane arrays, so it holds an
	/// index, not an x position.
	/// </summary>
	int lastRow;
	/// <summary>
	/// Starts as all. After a parked vehicle is placed, it narrows to the two lanes that vehicle
	/// leaves free.
	/// </summary>
	TracksAvailable _tracksAvailable;

	int compartmentCount;

	/// <summary>
	/// Flipped on every AddStopage call so that plain barriers and slide barriers take turns.
	/// </summary>
	bool alternateStopAndSlide;

	void Awake()
	{
		// Exposes the latest instance as a singleton. A scene with two creators keeps only the
		// last one to wake.
		Instance = this;
	}

	void Start ()
	{
		// Help mode places one fixed layout at start. Update never ticks in that mode.
		if (GameManager._mode == GameMode.help)
        {
			HelpModeCreation();
        }
	}

	public void SetInterval (float _val)
    {
		_interval = _val;
    }

	void Update ()
	{
		if (GameManager.isPause)
			return;

		// Accumulates frame time only while unpaused, so pausing holds the countdown.
		_delay += Time.deltaTime;


		if (_delay > _interval && GameManager._mode != GameMode.help)
		{
			// During the first four track loops vehicles spawn half as far ahead: 336 / 2 = 168
			// units.
			if (TrackCreator.Instance.trackLoop < 4)
				trackLength = realLength / 2;
			else
				trackLength = realLength;

			// Reset before spawning. The new _interval chosen inside AddNewTrain applies to the
			// next countdown.
			_delay = 0;
			AddNewTrain();
			// Incremented after the vehicle is placed. The modulo checks in AddNewTrain therefore
			// see the previous count, while the element creators see the new one.
			trainsCreated += 1;
			CreateInGameElements();
		}


	}

	void CreateInGameElements ()
    {
		// With traffic enabled, coins come every third tick, for example at counts 3, 6 and 9.
		// With traffic disabled they come on every tick.
		if (trainsCreated % (trainsCreationEnabled ? 3 : 1) == 0)
			CreateCoins();
		CreatePowerupsAndCollectables();


		// On the water theme GetStopageFrequency returns -1: no barriers there.
		if (GetStopageFrequency() > 0 && trainsCreated % GetStopageFrequency() == 0)
			AddStopage();


		if (trainsCreated % GetSliderFrequency() == 0)
		{

		}

		fuelAdded = false;
		rampAdded = false;
		coinsAdded = false;


	}

	int GetStopageFrequency ()
	{

        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.subwayTheme)
        {
            // On the subway theme, challenges that need slides use the road table instead; both
            // tables currently hold the same values.
            if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetSlides <= 0)
                return stoppageDifficultFrequencySubway[GameManager.Instance.GetDifficultyIndex];
            else if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetSlides > 0)
                return stoppageDifficultFrequencyRoad[GameManager.Instance.GetDifficultyIndex];
        }
        else if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
            return stoppageDifficultFrequencyRoad[GameManager.Instance.GetDifficultyIndex];

        // Themes that are none of subway, road or water fall back to a barrier every 10th tick.
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.waterTheme)
            return -1;
        else
            return 10;
	}

	int GetSliderFrequency ()
    {
		if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
			return (GetStopageFrequency() + Random.Range(2,3));
		else if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.subwayTheme)
			return (GetStopageFrequency() + Random.Range(2, 3));
		else
			return -1;

	}

	/// <summary>
	/// Fuel comes every getCollectableFrequency ticks; power-ups, where the scene wants them, every
	/// getPowerupFrequency ticks: the challenge booster in challenge mode, else one of the booster,
	/// the fly booster and the theme's ride.
	/// </summary>
	void CreatePowerupsAndCollectables()
    {
		// Fuel comes every 5th tick on road and subway and every 20th on other themes.
		if (trainsCreated % getCollectableFrequency() == 0)
			AddFuel();
		if (!needPowerups || trainsCreated % getPowerupFrequency() != 0)
			return;
		if (GameManager._mode == GameMode.challenge)
			AddChBooster();
		else
		{
			// Each of the three candidates has an equal chance, and the third one depends on the
			// theme.
			GameObject[] powerups = { _booster, _flyBooster, GetBooster() };
			AddBooster(powerups[Random.Range(0, powerups.Length)]);
		}
	}

	int getCollectableFrequency ()
    {
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
            return 5;
        else if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.subwayTheme)
            return 5;
        else
            return 20;
	}

	int getPowerupFrequency()
    {
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
            return 15;
        else if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.subwayTheme)
            return 20;
        else
            return 20;
    }

	public GameObject GetBooster()
    {
		if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
			return _carBooster;
		else if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.subwayTheme)
			return _subwayCarBooster;
        else
			return _carBooster;
			
	}

	public GameObject GetCollectable ()
    {
        // Picks a random entry of the challenge's current collectable index list and maps it
        // through AllCollectables. An empty list would make Random.Range return 0 and index past
        // the end.
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
            return AllCollectables[ChallengesHandler.Instance.currentCollectables[Random.Range(0,ChallengesHandler.Instance.currentCollectables.Count)]];
        else if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.subwayTheme)
			return AllCollectables[ChallengesHandler.Instance.currentCollectables[Random.Range(0, ChallengesHandler.Instance.currentCollectables.Count)]];
		else
            return _fuel;
	}

	void HelpModeCreation()
    {
		AddHelpObstacles();
    }

	void AddNewTrain ()
	{

		// With traffic disabled, this returns before distanceToAdd is reset. Later coins in such
		// ticks keep advancing from the last value, 60 units per tick.
		if (!trainsCreationEnabled)
			return;
		
		distanceToAdd = _player.position.z + trackLength;

		GameObject gob;
		
		if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
        {
			// On road, every 10th count tries a parked vehicle, but only if no StaticTrafficObject
			// exists yet, so at most one parked vehicle is live at a time.
			if (trainsCreated % 10 == 0 && FindObjectOfType<StaticTrafficObject>() == null)
            {
				Debug.Log("*** Add Static Vehicle " + "currentSet? " + TrackCreator.Instance.currentSet + " h1 " + TrackCreator.Instance.hill1 + " h2 " + TrackCreator.Instance.hill2);
				// On hill track sets or a hill station, this returns with no vehicle spawned. The
				// tick's items still follow from distanceToAdd, and the difficulty interval is
				// left as it was.
				if (TrackCreator.Instance.currentSet == TrackCreator.Instance.hill1 ||
						TrackCreator.Instance.currentSet == TrackCreator.Instance.hill2 ||
						TrackCreator.Instance.IsHillStation)
					return;
				gob = Instantiate(vehiclesStatic[Random.Range(0, vehiclesStatic.Length)], Vector3.forward * distanceToAdd, Quaternion.identity);
			}
			else
				gob = Instantiate(vehicles[Random.Range(0, vehicles.Length)], Vector3.forward * distanceToAdd, Quaternion.identity);
        }
		else if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.subwayTheme)
        {
			// Subway uses a shorter cycle: a parked train is tried every 6th count.
			if (trainsCreated % 6 == 0 && FindObjectOfType<StaticTrafficObject>() == null)
			{
				Debug.Log("*** Add Static Train " + "currentSet? " + TrackCreator.Instance.currentSet + " h1 " + TrackCreator.Instance.hill1 + " h2 " + TrackCreator.Instance.hill2);
				if (TrackCreator.Instance.currentSet == TrackCreator.Instance.hill1 ||
						TrackCreator.Instance.currentSet == TrackCreator.Instance.hill2 ||
						TrackCreator.Instance.IsHillStation)
					return;
				gob = Instantiate(_trainsStatic[Random.Range(0, _trainsStatic.Length)], Vector3.forward * distanceToAdd, Quaternion.identity);
			}
			else
				gob = Instantiate(trainObjects[Random.Range(0, trainObjects.Length)], Vector3.forward * distanceToAdd, Quaternion.identity);
		}
		else if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.waterTheme)
			gob = Instantiate(sharks[Random.Range(0, sharks.Length)], Vector3.forward * distanceToAdd, Quaternion.identity);
		else
			gob = Instantiate(vehicles[Random.Range(0, vehicles.Length)], Vector3.forward * distanceToAdd, Quaternion.identity);

		// Lifts every vehicle 2 units so it sits on the track surface.
		gob.transform.position += Vector3.up * 2;
		
		Debug.Log("-->> IsHillStation? " + TrackCreator.Instance.IsHillStation + " currentSet " + TrackCreator.Instance.currentSet);
		Debug.Log("_tracksAvailable " + _tracksAvailable + " trainsCreated " + trainsCreated);
		// On a hill station, lane choice is skipped and the vehicle goes to the hill's side lane,
		// x = +4 or -4.
		if (!TrackCreator.Instance.IsHillStation)
		{
			switch (_tracksAvailable)
			{
				case TracksAvailable.all:
					// Re-rolls until the index differs from the last vehicle's, so two vehicles in
					// a row never share an index. For example, with lastRow 1 the result is 0 or
					// 2.
					randomRow = Random.Range(0, xPoses.Length);
					while (randomRow == lastRow)
						randomRow = Random.Range(0, xPoses.Length);

					lastRow = randomRow;
					gob.transform.position += Vector3.right * xPoses[randomRow];
					break;

				case TracksAvailable.leftAndRight:
					// With two lanes, the re-roll forces alternation: if lastRow is 0 the pick is
					// 1. If lastRow is 2 from the three-lane case, neither index can match and the
					// first roll stands.
					randomRow = Random.Range(0, xPosesLeftRight.Length);
					while (randomRow == lastRow)
						randomRow = Random.Range(0, xPosesLeftRight.Length);
					lastRow = randomRow;
					gob.transform.position += Vector3.right * xPosesLeftRight[randomRow];
					break;

				case TracksAvailable.middleAndLeft:
					randomRow = Random.Range(0, xPosesMiddleAndLeft.Length);
					while (randomRow == lastRow)
						randomRow = Random.Range(0, xPosesMiddleAndLeft.Length);
					lastRow = randomRow;
					gob.transform.position += Vector3.right * xPosesMiddleAndLeft[randomRow];
					break;
				case TracksAvailable.middleAndRight:
					randomRow = Random.Range(0, xPosesMiddleAndRight.Length);
					while (randomRow == lastRow)
						randomRow = Random.Range(0, xPosesMiddleAndRight.Length);
					lastRow = randomRow;
					gob.transform.position += Vector3.right * xPosesMiddleAndRight[randomRow];
					// The enum's onlyRight, onlyLeft and onlyMiddle have no case here, so such a
					// value would leave the vehicle at x = 0.
					break;
			}
			// A parked vehicle blocks its lane, so later vehicles are limited to the other two.
			// For example, one parked at x = 4 switches to middleAndLeft. Only this code assigns
			// _tracksAvailable.
			if (gob.GetComponent<StaticTrafficObject>())
            {
				if (gob.transform.position.x == 0)
					_tracksAvailable = TracksAvailable.leftAndRight;
				else if (gob.transform.position.x == 4)
					_tracksAvailable = TracksAvailable.middleAndLeft;
				else if(gob.transform.position.x == -4)
					_tracksAvailable = TracksAvailable.middleAndRight;

				// Parked vehicles from the first five ticks carry no collectable or booster.
				if (trainsCreated > 5)
				{
					gob.GetComponent<StaticTrafficObject>().AddCollectable();
					gob.GetComponent<StaticTrafficObject>().AddBooster();
				}
            }
		}
		else
        {
			if (TrackCreator.Instance.hillRight)
				gob.transform.position += Vector3.right * 4;
			else
				gob.transform.position += Vector3.right * -4;
		}



		// The component converts to bool through Unity's object truth test: true when the vehicle
		// has a StaticTrafficObject.
		ConfigureTrain (gob, gob.GetComponent<StaticTrafficObject>());
		// Re-rolls _interval for the next countdown from the theme's table and the current
		// difficulty.
		CreateDifficulty();
	}


	void CreateDifficulty()
    {
        if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
        {
			// Unity's float Random.Range includes both ends. At difficulty index 0 on road, the
			// next tick comes after 1.1 to 1.3 seconds; trains at that index use 3.0 to 3.2.
			_interval = Random.Range(trafficIntervals[GameManager.Instance.GetDifficultyIndex], trafficIntervals[GameManager.Instance.GetDifficultyIndex] + 0.2f);
        }
        else
        {
			_interval = Random.Range(trainsIntervals[GameManager.Instance.GetDifficultyIndex], trainsIntervals[GameManager.Instance.GetDifficultyIndex] + 0.2f);
        }

	}


	void GetDifficulty()
	{
	}

	void ConfigureTrain (GameObject gob, bool IsStatic = false)
	{
		// Parked vehicles get no speed. Their segment count is fixed at 4.
		if (IsStatic)
        {
			if (gob.GetComponent<SnakeControler>())
				gob.GetComponent<SnakeControler>().totalShells = 4;
			return;
        }
		switch (_gameManager._difficutlyLevel)
		{
			case Difficulty.easy:
				gob.GetComponent<TrainMovement>()._speed = trainsSpeed;
				// Integer Random.Range excludes the maximum. Easy gives round(7 / 1.5) = 5, so the
				// range is 5 to 6. Hard gives 5 to 7, and extremeHard gives 6 to 8.
				compartmentCount = Random.Range(Mathf.RoundToInt(compartMaxCounts[0] / 1.5f), compartMaxCounts[0]);
				break;
			case Difficulty.medium:
				gob.GetComponent<TrainMovement>()._speed = trainsSpeed;
				compartmentCount = Random.Range(Mathf.RoundToInt(compartMaxCounts[1] / 1.5f), compartMaxCounts[1]);
				break;
			case Difficulty.hard:
				gob.GetComponent<TrainMovement>()._speed = trainsSpeed;
				compartmentCount = Random.Range(Mathf.RoundToInt(compartMaxCounts[2] / 1.5f), compartMaxCounts[2]);
				break;
			case Difficulty.extremeHard:
				gob.GetComponent<TrainMovement>()._speed = trainsSpeed;
				compartmentCount = Random.Range(Mathf.RoundToInt(compartMaxCounts[3] / 1.5f), compartMaxCounts[3]);
				break;
			default:
				gob.GetComponent<TrainMovement>()._speed = trainsSpeed;
				compartmentCount = Random.Range(Mathf.RoundToInt(compartMaxCounts[1] / 1.5f), compartMaxCounts[1]);
				break;
		}

		// A hill station overrides the rolled count with a fixed 4 segments.
		if (TrackCreator.Instance.IsHillStation)
			compartmentCount = 4;

		if (gob.GetComponent<SnakeControler>())
			gob.GetComponent<SnakeControler>().totalShells = compartmentCount;
	}

	public void IncreaseTrainsSpeed()
	{
		switch (_gameManager._difficutlyLevel)
		{
			case Difficulty.easy:
				// Each call adds the difficulty's step and clamps to its cap. For example,
				// extremeHard goes from 20 by 2 per call up to 60.
				trainsSpeed += trainChangeInSpeed[0];
				trainsSpeed = Mathf.Clamp(trainsSpeed, 0,trainMaxSpeeds[0]);
				break;
			case Difficulty.medium:
				trainsSpeed += trainChangeInSpeed[1];
				trainsSpeed = Mathf.Clamp(trainsSpeed, 0, trainMaxSpeeds[1]);
				break;
			case Difficulty.hard:
				trainsSpeed += trainChangeInSpeed[2];
				trainsSpeed = Mathf.Clamp(trainsSpeed, 0, trainMaxSpeeds[2]);
				break;
			case Difficulty.extremeHard:
				trainsSpeed += trainChangeInSpeed[3];
				trainsSpeed = Mathf.Clamp(trainsSpeed, 0, trainMaxSpeeds[3]);
				break;
			default:
				trainsSpeed += trainChangeInSpeed[2];
				trainsSpeed = Mathf.Clamp(trainsSpeed, 0, trainMaxSpeeds[2]);
				break;
		}
	}

	void AddFuel()
	{


		if (!trainsCreationEnabled)
			return;


		// Places fuel 30 units beyond the previous spawn of this tick.
		distanceToAdd += 30;

		int index;

		GameObject gob = Instantiate(_fuel, Vector3.forward * distanceToAdd, _fuel.transform.rotation);
		gob.transform.position += Vector3.up * 0.8f;
		if (!TrackCreator.Instance.IsHillStation)
        {
			// The lane is random and independent of the vehicle's lane, so fuel may share a lane
			// with it.
			index = Random.Range(0, xPoses.Length);
			gob.transform.position += Vector3.right * xPoses[index];
		}
        else
        {
			// On a hill station the object is created and then destroyed at once, but the 30-unit
			// advance still counts.
			Destroy(gob);
			return;
        }
			

		fuelAdded = true;
	}


	void AddBooster(GameObject _gob)
	{


		if (!trainsCreationEnabled)
			return;


		distanceToAdd += 30;

		int index;

		// Whatever prefab is passed is spawned with the plain booster's rotation.
		GameObject gob = Instantiate(_gob, Vector3.forward * distanceToAdd, _booster.transform.rotation);
		gob.transform.position += Vector3.up * 0.8f;
		if (!TrackCreator.Instance.IsHillStation)
		{
			index = Random.Range(0, xPoses.Length);
			gob.transform.position += Vector3.right * xPoses[index];
		}
		else
		{
			Destroy(gob);
			return;
		}


		fuelAdded = true;
	}

	void AddChBooster()
    {
		if (!trainsCreationEnabled)
			return;

		distanceToAdd += 30;

		int index;

		GameObject gob = Instantiate(_challengeBooster, Vector3.forward * distanceToAdd, _challengeBooster.transform.rotation);
		gob.transform.position += Vector3.up * 0.8f;
		if (!TrackCreator.Instance.IsHillStation)
		{
			index = Random.Range(0, xPoses.Length);
			gob.transform.position += Vector3.right * xPoses[index];
		}
		else
		{
			Destroy(gob);
			return;
		}


		fuelAdded = true;
	}

	void AddStopage ()
	{



		if (!trainsCreationEnabled)
			return;

		int index = 0;

		int indexTemp = Random.Range(0, _stoppages.Length);
		
		distanceToAdd += 30;
		// The flag flips before any early return, so a skipped slide barrier still counts as a
		// turn, and the 30-unit advance is kept.
		alternateStopAndSlide = !alternateStopAndSlide;

		GameObject gob;
		if (alternateStopAndSlide)
        {
			// On the stop turn, a plain barrier is used only when the current challenge targets no
			// slides; otherwise a slide barrier takes its place.
			if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetSlides == 0)
				gob = Instantiate(_stoppages[indexTemp], Vector3.forward * distanceToAdd, _stoppages[indexTemp].transform.rotation);
			else
            {
				// While the bike's isTrallyOn flag is set, slide barriers are not spawned and the
				// call returns with no object.
				if (GameManager.Instance._bikeControl.isTrallyOn)
					return;
				indexTemp = Random.Range(0, _slideStops.Length);
				gob = Instantiate(_slideStops[indexTemp], Vector3.forward * distanceToAdd, _slideStops[indexTemp].transform.rotation);

            }
				

		}
		else
        {
			if (GameManager.Instance._bikeControl.isTrallyOn)
				return;
			indexTemp = Random.Range(0, _slideStops.Length);
			gob = Instantiate(_slideStops[indexTemp], Vector3.forward * distanceToAdd, _slideStops[indexTemp].transform.rotation);
		}
			

		gob.transform.position += Vector3.up * 0.8f;


		if (!TrackCreator.Instance.IsHillStation)
			gob.transform.position += Vector3.right * xPoses[index];
		else
        {
			Destroy(gob);
			return;
        }
			
	}

	void AddSlideStop ()
	{
		if (!trainsCreationEnabled)
			return;
		int index = 0;

		// Same placement as a slide barrier in AddStopage: 30 units on, 0.8 up, and in the lane at
		// x = -4, or removed on a hill station.
		int indexTemp = Random.Range(0, _slideStops.Length);
		distanceToAdd += 30;

		GameObject gob = Instantiate(_slideStops[indexTemp], Vector3.forward * distanceToAdd, _slideStops[indexTemp].transform.rotation);
		gob.transform.position += Vector3.up * 0.8f;

		if (!TrackCreator.Instance.IsHillStation)
			gob.transform.position += Vector3.right * xPoses[index];
		else
        {
			Destroy(gob);
			return;
        }


	}


	void CreateCoins()
	{
		// When traffic is disabled, distanceToAdd is not reset each tick, so the 60-unit step
		// keeps coin rows spaced along the track.
		distanceToAdd += trainsCreationEnabled ? 30 : 60;

		if (!TrackCreator.Instance.IsHillStation)
		{
			int index = Random.Range(0, xPoses.Length);
			GameObject gob;
			// Five coins form a row 4 units apart in one lane. For example, starting from z 466
			// they sit at 466, 470, 474, 478 and 482.
			for (int j = 0; j < 5; j++)
			{
				gob = Instantiate(_coin, Vector3.forward * distanceToAdd, Quaternion.identity);
				gob.transform.position += Vector3.up * 0.8f;
				gob.transform.position += Vector3.forward * (j * 4);
				gob.transform.position += Vector3.right * xPoses[index];
			}
		}
		else
			return;
		

		




		coinsAdded = true;
	}



	void AddHelpObstacles()
	{
		// Runs from Start, before Update has changed trackLength, so the offset is the full 336.
		// With the player at z 0, the train sits at 336 and distanceToAdd becomes 386.
		distanceToAdd = _player.position.z + trackLength;

		GameObject gob = Instantiate(trainObjects[Random.Range(0, trainObjects.Length)], Vector3.forward * distanceToAdd, Quaternion.identity);
		gob.GetComponent<TrainMovement>()._speed = 30;
		gob.transform.position += Vector3.up * 2;

		distanceToAdd += 50;

		// Four barriers in the left lane (x = -4) sit at fixed offsets behind distanceToAdd. With
		// 386 they are at z 186, 256, 296 and 346, and the help coin is at 386 in the right lane.
		gob = Instantiate(_stoppages[2], Vector3.forward * (distanceToAdd - 200), _stoppages[0].transform.rotation);
		gob.transform.position += Vector3.up * 0.5f;
		gob.transform.position += Vector3.right * -4;

		gob = Instantiate(_slideStops[2], Vector3.forward * (distanceToAdd - 130), _slideStops[2].transform.rotation);
		gob.transform.position += Vector3.up * 0.5f;
		gob.transform.position += Vector3.right * -4;

		gob = Instantiate(_stoppages[0], Vector3.forward * (distanceToAdd - 90), _stoppages[1].transform.rotation);
		gob.transform.position += Vector3.up * 0.5f;
		gob.transform.position += Vector3.right * -4;

		gob = Instantiate(_slideStops[0], Vector3.forward * (distanceToAdd - 40), _slideStops[0].transform.rotation);
		gob.transform.position += Vector3.up * 0.5f;
		gob.transform.position += Vector3.right * -4;

		gob = Instantiate(_coinHelp, Vector3.forward * distanceToAdd, _coin.transform.rotation);
		gob.transform.position += Vector3.up * 0.8f;
		gob.transform.position += Vector3.right * xPoses[2];
	}

	enum TracksAvailable
	{
		all, leftAndRight, middleAndRight, middleAndLeft, onlyRight, onlyLeft, onlyMiddle
	}


	public void StopAndDestroyAllTrains ()
    {

		if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.subwayTheme)
        {
		
			// On subway, creation is turned off, so AddNewTrain, the item spawners and the coin
			// cadence switch to their disabled behaviour.
			trainsCreationEnabled = false;
			TrainMovement[] trains = FindObjectsOfType<TrainMovement>();
			for (int i = 0; i < trains.Length; i++)
			{
				// Only moving vehicles with z greater than this creator's own transform are
				// removed. Parked ones are all removed whatever their position.
				if (trains[i].transform.position.z > transform.position.z)
				{
					Destroy(trains[i].gameObject);
				}
			}

			StaticTrafficObject[] _staticTrains = FindObjectsOfType<StaticTrafficObject>();
			for (int i = 0; i < _staticTrains.Length; i++)
			{
				Destroy(_staticTrains[i].gameObject);
			}


		}
		// Road clears the same objects but leaves trainsCreationEnabled as it was, so spawning
		// carries on. Other themes are left untouched.
		if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
		{
			TrainMovement[] trains = FindObjectsOfType<TrainMovement>();
			for (int i = 0; i < trains.Length; i++)
			{
				if (trains[i].transform.position.z > transform.position.z)
				{
					Destroy(trains[i].gameObject);
				}
			}

			StaticTrafficObject[] _staticTrains = FindObjectsOfType<StaticTrafficObject>();
			for (int i = 0; i < _staticTrains.Length; i++)
			{
				Destroy(_staticTrains[i].gameObject);
			}

		}
	}
}
