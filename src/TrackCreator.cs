/*
 * Builds an endless track by reusing segment objects from the active theme. SetCurrentTheme picks
 * the theme's set array and its two hill indexes, and Start puts a first non-hill set at the
 * origin. Each time the bike passes the newest segment, Update picks another set and moves one of
 * that set's two copies 336 units further along z. Along the way it tracks hill stretches, changes
 * the train spawn interval through TrainsCreator, raises the bike's speed, refills coins on two
 * special sets and drives a gradual world-curve change through GameManager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class TrackCreator : MonoBehaviour
{
    [SerializeField] public Themes themsList;
    [SerializeField] public Transform bike;
    [SerializeField] public Transform stationTrain;

    [SerializeField] Color[] colors;

    public static TrackCreator Instance;

    /// <summary>
    /// Sets of the active theme. The last two entries are treated as hill sets, and each set has
    /// two copies that are placed in turn.
    /// </summary>
    public Pair[] _currentTheme;

    int _index = 1;

    float trackLength = 224;
    /// <summary>
    /// Spacing along z between placed segments: each segment is placed at trackLength2 times
    /// trackLoop.
    /// </summary>
    float trackLength2 = 336;

    /// <summary>
    /// Starts at 1, so the set placed by Start at z = 0 counts as the first placement; it rises by
    /// one with each later placement.
    /// </summary>
    public int trackLoop = 1;
    public int currentSet;
    public int hill1;
    public int hill2;

    public Transform currentTrack;

    public bool IsHillStation;
    public bool hillLeft;
    public bool hillRight;

    [HideInInspector] public int stationTracksFrom = 7;
    [HideInInspector] public int subwaySet = 5;
    [HideInInspector] public int bridgeSet = 6;
    [HideInInspector] public int roadSet1 = 10;
    [HideInInspector] public int roadSet2 = 11;
    [HideInInspector] public int roadSet3 = 12;

    int stationFrequency = 8;

    int[] trackIndexes = new int[] { 0, -4, 4 };
    /// <summary>
    /// Candidate world-curve targets. When one is picked, its x is scaled by 1.5 and rounded and
    /// its y is passed on unchanged. The Vector3 entries convert to Vector2 and keep only x and y.
    /// </summary>
    Vector2[] curvesList = new Vector2[] { new Vector2(3, 3), new Vector2(4, 4), new Vector3(6, 6), new Vector3(9, 8),
        new Vector3(-3,-3),new Vector2(-10,10),new Vector2(-9,10),new Vector2(-8,8),new Vector2(-6,6),new Vector2(-5,5),
        new Vector2(-3,3),new Vector3(3,-3),new Vector3(6,-3),new Vector3(8,-3),new Vector3(10,-3),new Vector3(10,-1)};

    public int trainPlaced = 0;
    int tempCount;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Needs _currentTheme to be assigned already. Outside help mode it picks from indexes 0 to
    /// Length - 3, so no hill set opens the run. In help mode it picks set 0 or 1.
    /// </summary>
    private void Start()
    {
        if (GameManager._mode != GameMode.help)
            currentSet = UnityEngine.Random.Range(0, _currentTheme.Length - 2);
        else
        {
            currentSet = UnityEngine.Random.Range(0, 2);
            Debug.Log(" help start Set " + currentSet);
        }
        Debug.Log("init  currentSet" + currentSet + " created?? " + trackLoop);
        _currentTheme[currentSet].A.position = Vector3.zero;
        currentTrack = _currentTheme[currentSet].A;
    }

    /// <summary>
    /// In challenge mode the theme comes from the current challenge, and in help mode it is always
    /// subway. In any other mode _currentTheme keeps the value it already had.
    /// </summary>
    public void SetCurrentTheme()
    {
        if (GameManager._mode == GameMode.challenge)
        {
            if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._theme == themeType.subway)
                _currentTheme = themsList.subwayTheme;

            if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._theme == themeType.road)
                _currentTheme = themsList.roadTheme;

            if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._theme == themeType.sky)
                _currentTheme = themsList.skyTheme;
            if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._theme == themeType.water)
                _currentTheme = themsList.waterTheme;
            if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._theme == themeType.bridge)
                _currentTheme = themsList.bridgeTheme;

        }
        else if (GameManager._mode == GameMode.help)
        {
            _currentTheme = themsList.subwayTheme;
        }

        // Every theme's last two sets are its hill sets: road's are set below, the others' here.
        if (_currentTheme != themsList.roadTheme)
        {
            hill1 = (_currentTheme.Length - 2);
            hill2 = (_currentTheme.Length - 1);
        }

        if (_currentTheme == themsList.roadTheme)
        {
            hill1 = (_currentTheme.Length - 2);
            hill2 = (_currentTheme.Length - 1);
        }

        // Spawn interval passed to TrainsCreator: 1.5 for subway and 1.1 for every other theme.
        if (_currentTheme == themsList.roadTheme)
            TrainsCreator.Instance.SetInterval(1.1f);
        else if (_currentTheme == themsList.subwayTheme)
            TrainsCreator.Instance.SetInterval(1.5f);
        else
            TrainsCreator.Instance.SetInterval(1.1f);
    }

    /// <summary>
    /// lastSet is the previous pick, used to block two hill sets in a row. hillStationLoop counts
    /// non-hill sets in a row during a hill stretch. randomCurve is the rounded x of the current
    /// curve target.
    /// </summary>
    int lastSet, hillStationLoop, randomCurve;
    bool changeCurve;
    void Update()
    {
        // currentTrack is the newest placed segment, so once the bike passes its position the next
        // segment is placed 336 units beyond it.
        if (bike.position.z > currentTrack.position.z)
        {
            // From the third placement on, hill sets can come up at random. Before that, only
            // indexes up to Length - 3 are drawn.
            currentSet = (trackLoop > 2 ? UnityEngine.Random.Range(0, _currentTheme.Length) : UnityEngine.Random.Range(0, _currentTheme.Length - 2));

            if (trackLoop < 8)
            {
                // Integer Random.Range excludes its upper bound, so the divisor is 4 or 5 here and
                // 6 or 7 below. When it divides trackLoop, a hill set is forced; for example,
                // trackLoop 10 forces a hill if 5 is drawn but not if 4 is.
                if (trackLoop % UnityEngine.Random.Range(4, 6) == 0)
                {
                    currentSet = UnityEngine.Random.Range(_currentTheme.Length - 2, _currentTheme.Length);
                }
            }
            else
            {
                if (trackLoop % UnityEngine.Random.Range(6, 8) == 0)
                {
                    currentSet = UnityEngine.Random.Range(_currentTheme.Length - 2, _currentTheme.Length);
                }
            }

            // Re-rolls while both the previous and the new pick are hill sets, so a hill set is
            // never picked straight after another.
            while ((lastSet == hill1 || lastSet == hill2)
                && (currentSet == hill1 || currentSet == hill2))
            {
                currentSet = (trackLoop > 2 ? UnityEngine.Random.Range(0, _currentTheme.Length) : UnityEngine.Random.Range(0, _currentTheme.Length - 2));
            }
            Debug.Log("Change Set current? " + currentSet + " totalCreated?? " + trackLoop + " tempCount " + tempCount + " index " + _index);
            Debug.Log("currentSet Name " + _currentTheme[currentSet].A.name);
            // Entering a hill stretch: hill1 marks the hill on the right and hill2 the hill on the
            // left. Static traffic far ahead is removed and the train interval rises to 1.5. Any
            // pick made outside a stretch resets the non-hill count.
            if (!IsHillStation)
            {
                if (currentSet == hill1 ||
                    currentSet == hill2)
                {
                    IsHillStation = true;
                    if (currentSet == hill1)
                    {
                        hillRight = true;
                        hillLeft = false;
                    }

                    if (currentSet == hill2)
                    {
                        hillRight = false;
                        hillLeft = true;
                    }
                    Debug.LogError(" Hill Staion Now ");
                    RemoveStaticTrainIfHillTheme();
                    TrainsCreator.Instance.SetInterval(1.5f);
                }

                hillStationLoop = 0;
            }
            else
            {
                // Already in a hill stretch: another hill set only switches side and restarts the
                // count. The stretch ends after two non-hill sets in a row, and each non-hill set
                // restores the normal interval, which is 1.4 for subway here rather than the 1.5
                // set by SetCurrentTheme.
                if (currentSet == hill1 ||
                   currentSet == hill2)
                {
                    if (currentSet == hill1)
                    {
                        hillRight = true;
                        hillLeft = false;
                    }

                    if (currentSet == hill2)
                    {
                        hillRight = false;
                        hillLeft = true;
                    }

                    hillStationLoop = 0;
                }
                else
                {
                    hillStationLoop++;
                    if (hillStationLoop > 1)
                    {
                        IsHillStation = false;
                    }
                    if (_currentTheme == themsList.roadTheme)
                        TrainsCreator.Instance.SetInterval(1.1f);
                    else if (_currentTheme == themsList.subwayTheme)
                        TrainsCreator.Instance.SetInterval(1.4f);
                    else
                        TrainsCreator.Instance.SetInterval(1.1f);
                }
            }                

            // Placements alternate between copies A and B, so picking the same set twice does not
            // move the segment the bike has just entered. _index starts at 1, so the first
            // placement here uses B while Start used A. With trackLoop at 1 the segment goes to z
            // = 336, then 672, and so on.
            if (_index == 0)
            {
                _currentTheme[currentSet].A.position = Vector3.forward * (trackLength2 * trackLoop);
                currentTrack = _currentTheme[currentSet].A;
            }
            else
            {
                _currentTheme[currentSet].B.position = Vector3.forward * (trackLength2 * trackLoop);
                currentTrack = _currentTheme[currentSet].B;
            }
            trackLoop++;
            _index++;
            TrainsCreator.Instance.IncreaseTrainsSpeed();

            // Wrapping 2 back to 0 keeps _index toggling between 0 and 1.
            if (_index > 1)
                _index = 0;
            // Every third placement (trackLoop 3, 6, 9 after the increment) starts a curve change.
            // For the entry (6, 6), randomCurve becomes 9 and the target becomes (9, 6, 0, 0).
            if (trackLoop % 3 == 0)
            {
                changeCurve = true;
                int r = UnityEngine.Random.Range(0, curvesList.Length);
                randomCurve = Mathf.RoundToInt(curvesList[r].x * 1.5f);
                GameManager.Instance.targetVector = new Vector4(randomCurve, curvesList[r].y, 0, 0);
            }

            // Coins are refilled on the copy of these two sets that was just placed.
            if (currentSet == subwaySet || currentSet == bridgeSet)
            {
                // Sets whose copy has no SpecialTrack component get no coins.
                if (currentTrack.GetComponent<SpecialTrack>())
                    currentTrack.GetComponent<SpecialTrack>().CreateCoins();
            }

            lastSet = currentSet;

            IncreasePlayerSpeed();
        }

        // Runs every frame, not only when a segment is placed. ChangeWorldCurve is called until
        // the rounded _QOffset x of the material equals randomCurve. Progress stops while the game
        // is paused.
        if (changeCurve && !GameManager.isPause)
        {
            GameManager.Instance.ChangeWorldCurve(true);
            if (Mathf.Round(GameManager.Instance.sampleMat.GetVector("_QOffset").x) == randomCurve)
            {
                changeCurve = false;
            }
        }

    }
    /// <summary>
    /// Destroys every StaticTrafficObject whose z is more than 100 units ahead of the bike. Objects
    /// behind the bike or within 100 units are kept.
    /// </summary>
    void RemoveStaticTrainIfHillTheme()
    {
        StaticTrafficObject[] track = GameObject.FindObjectsOfType<StaticTrafficObject>();
        foreach (StaticTrafficObject item in track)
        {
            Debug.Log(" Found Static Trains in hill theme " + GameManager.Instance._bikeControl.transform.position.z + " " + item.transform.position.z);
            if (item.transform.position.z > (GameManager.Instance._bikeControl.transform.position.z + 100))
            {
                Destroy(item.gameObject);
                Debug.Log(" Remove Static Trains in hill theme ");
            }
        }
    }
    //Inceease player speed on complete every track
    float[] playerMaxSpeeds = { 24, 26, 27, 28 };
    float[] playerSpeedIncrement = { 1, 1.1f, 1.2f, 1.3f };
    /// <summary>
    /// Adds the increment for the difficulty index and clamps the result to that index's maximum.
    /// For example, at index 2 a speed of 26.5 becomes 27.7 and is clamped to 27. _currentSpeed is
    /// set to match. Both arrays have four entries, so the index must be 0 to 3.
    /// </summary>
    void IncreasePlayerSpeed()
    {
        GameManager.Instance._bikeControl._speed += playerSpeedIncrement[GameManager.Instance.GetDifficultyIndex];

        GameManager.Instance._bikeControl._speed = Mathf.Clamp(GameManager.Instance._bikeControl._speed, 0, playerMaxSpeeds[GameManager.Instance.GetDifficultyIndex]);

        GameManager.Instance._bikeControl._currentSpeed = GameManager.Instance._bikeControl._speed;
    }
    /// <summary>
    /// Road and subway start at 15 at every difficulty. Water starts at 10, 12, 14 or 16 from easy
    /// to extremeHard and at 15 otherwise. All other themes start at 25.
    /// </summary>
    public float GetPlayerInitSpeed()
    {
        if (_currentTheme == themsList.roadTheme || _currentTheme == themsList.subwayTheme)
        {
            if (GameManager.Instance._difficutlyLevel == Difficulty.easy)
                return 15;
            else if (GameManager.Instance._difficutlyLevel == Difficulty.medium)
                return 15;
            else if (GameManager.Instance._difficutlyLevel == Difficulty.hard)
                return 15;
            else if (GameManager.Instance._difficutlyLevel == Difficulty.extremeHard)
                return 15;
            else
                return 15;
        }
        else if (_currentTheme == themsList.waterTheme)
        {
            if (GameManager.Instance._difficutlyLevel == Difficulty.easy)
                return 10;
            else if (GameManager.Instance._difficutlyLevel == Difficulty.medium)
                return 12;
            else if (GameManager.Instance._difficutlyLevel == Difficulty.hard)
                return 14;
            else if (GameManager.Instance._difficutlyLevel == Difficulty.extremeHard)
                return 16;
            else
                return 15;
        }
        else
            return 25;
    }
    /// <summary>
    /// Subway maps to 0 and road to 1; every other theme also returns 0.
    /// </summary>
    public int GetThemeIndex()
    {
        if (_currentTheme == themsList.subwayTheme)
        {
            return 0;
        }
        else if (_currentTheme == themsList.roadTheme)
        {
            return 1;

        }
        else return 0;
    }
    /// <summary>
    /// The color is looked up by set index, so colors needs an entry for each set of the active
    /// theme.
    /// </summary>
    public Color GetColor()
    {
        return colors[currentSet];
    }
}
/// <summary>
/// Two copies of one track set, which Update places in turn.
/// </summary>
[System.Serializable]
public class Pair
{
    public Transform A;
    public Transform B;
}

/// <summary>
/// Set arrays for the five themes. SetCurrentTheme assigns one of them to _currentTheme, and theme
/// checks compare against these arrays by reference.
/// </summary>
[System.Serializable]
public class Themes
{
    [Header("Subway Themes")]
    public Pair[] subwayTheme;

    [Header("Road Themes")]
    public Pair[] roadTheme;

    [Header("Bridge Themes")]
    public Pair[] bridgeTheme;

    [Header("Water Themes")]
    public Pair[] waterTheme;

    [Header("Sky Themes")]
    public Pair[] skyTheme;
}
