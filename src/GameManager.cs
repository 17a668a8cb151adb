/*
 * Runs one level of a runner game: Awake picks the mode, starts a countdown coroutine that
 * eventually clears the static isPause flag, and copies the current challenge's collect targets
 * into ChallengesHandler. Start gathers the materials under allSets and applies the "_QOffset"
 * shader curve. Update then blends sky, fog and light colours, derives distance from the player's
 * z, and in multiplay decides the winner and moves two map markers. Other scripts reach it through
 * the static Instance for fuel, coins, failure, victory and continue, and read shared static
 * fields such as isPause, _mode and distanceIndex.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;

public class GameManager : MonoBehaviour
{
    [SerializeField] private Transform _player;
    [SerializeField] private Transform _oppPlayer;
    [SerializeField] private Transform _map;

    /// <summary>
    /// Shared pause flag that this Update and other scripts' update loops check. Awake sets it, and
    /// only the countdowns, Continue and ChallengeBegin clear it.
    /// </summary>
    public static bool isPause;
    public static int Score;

    /// <summary>
    /// Rounded player z times 0.3 plus bonusDistance, recomputed on every unpaused frame.
    /// </summary>
    public int distance;

    public int trainsCrossed;
    public int slides;
    public int target1Collected;
    public int target2Collected;
    public int target3Collected;
    public int totalTargetsCollected;

    private int bonusDistance;

    private int oppDistance;

    /// <summary>
    /// Multiplay race lengths in metres. With the default distanceIndex of 1 the race is 800.
    /// </summary>
    int[] targetDistances = new int[3] { 500, 800, 1000 };

    public static bool trainsMovable = true;
    public static int distanceIndex = 1;
    public static GameMode _mode = GameMode.challenge;

    public static GameManager Instance;

    /// <summary>
    /// Set only in help mode. While it is true, JumpSliderControl ignores every mouse release, so
    /// swipes do nothing.
    /// </summary>
    public static bool HelpActive;

    /// <summary>
    /// Overwritten in Awake from the current challenge, so the inspector value does not last.
    /// </summary>
    public Difficulty _difficutlyLevel = Difficulty.medium;

    [SerializeField] public ParticleSystem collectEffect;
    [SerializeField] public ParticleSystem fuelEffect;
    [SerializeField] public ParticleSystem boosterEffect;
    [SerializeField] public ParticleSystem blastEffect;
    [SerializeField] public ParticleSystem powerupEffect;
    [SerializeField] public ParticleSystem celebrationEffect;

    [SerializeField] private Light _light;
    [SerializeField] public GameObject helpUI;
    [SerializeField] public BikeControl _bikeControl;
    [SerializeField] private Text _countDownTxt;
    [SerializeField] private Text resetTxt;
    private Vector4 curveVal = new Vector4();

    /// <summary>
    /// Mutually exclusive blend requests set by SetNightMode and SetDayMode. Each one clears itself
    /// in Update once the blended colour reaches its target.
    /// </summary>
    bool changeToNight, changeToDay;

    bool changeTheme;

    /// <summary>
    /// Index into themeColors that picks the night colour to blend towards.
    /// </summary>
    int randomTheme;

    List<Material> allMaterials;
    public Material sampleMat;
    MeshRenderer[] allRenderers;

    [SerializeField] GameObject allSets;

    [SerializeField] Material[] otherMaterials;
    [SerializeField] Material[] roadThemeObjs;
    [SerializeField] Material[] subwayObjs;
    [SerializeField] Material[] waterThemeObjs;

    /// <summary>
    /// Curve value written to every material's "_QOffset". Start sets it to (3,0,0,0).
    /// </summary>
    public Vector4 targetVector = new Vector4(0, 0, 0, 0);

    [SerializeField] Animator textAnimation;

    [SerializeField] Color nightColor;
    [SerializeField] Color[] themeColors;

    /// <summary>
    /// Kept within 0..100 by AddFuel, and refilled to 100 by Continue.
    /// </summary>
    public float fuelLevel = 100;

    [SerializeField] private RectTransform _point1;
    [SerializeField] private RectTransform _point2;

    public static int coinsCollected;

    public bool LevelFinished;

    void Awake()
    {
        Application.targetFrameRate = 60;
        Instance = this;
        // Keeps Update and the input scripts idle until a countdown coroutine clears the flag.
        isPause = true;
        helpUI.SetActive(false);
        _countDownTxt.text = string.Empty;
        // PlayerPrefs returns the default 0 until the helpShowed key is stored, so help mode
        // overrides any _mode set earlier.
        if (PlayerPrefs.GetInt(GameEnums.helpShowed, 0) == 0)
        {
            _mode = GameMode.help;
        }
        if (_mode == GameMode.challenge)
        {
            StartCoroutine(countDown());
        }
        else if (_mode == GameMode.endless)
        {
            StartCoroutine(countDown());
        }
        else if (_mode == GameMode.help)
        {
            StartCoroutine(countDownSmall());
            helpUI.SetActive(true);
            HelpActive = true;
            _bikeControl.turningAllowed = false;
        }
        else if (_mode == GameMode.multiplay)
        {
            StartCoroutine(countDown());
            // Moves the camera 1.8 units to the right. Random.Range with ints excludes the upper
            // bound, so the race length is 500, 800 or 1000.
            Camera.main.transform.position += Vector3.right * 1.8f;
            distanceIndex = UnityEngine.Random.Range(0, targetDistances.Length);
        }

        // Day/night blending in Update starts from a white tint.
        RenderSettings.skybox.SetColor("_Tint", Color.white);

        HideTextAnim();

        _oppPlayer.gameObject.SetActive(_mode == GameMode.multiplay);
        _map.gameObject.SetActive(_mode == GameMode.multiplay);
        // ChallengesHandler.Instance must already exist and currentChallenge must index
        // _challanges, or Awake throws here.
        _difficutlyLevel = ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._difficulty;
        FillCollectableData();
        trainsMovable = true;
    }

    /// <summary>
    /// Fills two lists: the collectable index (the enum value minus one, so an enum value of 3
    /// becomes 2) and the target counts above zero. The two lists are filtered separately, so they
    /// line up only when every non-none collect slot has a positive count.
    /// </summary>
    void FillCollectableData()
    {
        ChallengesHandler.Instance.currentCollectables.Clear();
        ChallengesHandler.Instance.currentCollectableCounts.Clear();
        ChallengesHandler.Instance.currentCollectables = new List<int>();
        ChallengesHandler.Instance.currentCollectableCounts = new List<int>();
        if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._collect1 != CollectableEnum.none)
        {
            ChallengesHandler.Instance.currentCollectables.Add((int)ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._collect1 - 1);
        }

        if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._collect2 != CollectableEnum.none)
        {
            ChallengesHandler.Instance.currentCollectables.Add((int)ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._collect2 - 1);
        }

        if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._collect3 != CollectableEnum.none)
        {
            ChallengesHandler.Instance.currentCollectables.Add((int)ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge]._collect3 - 1);
        }

        if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetCollection1 > 0)
        {
            ChallengesHandler.Instance.currentCollectableCounts.Add(ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetCollection1);
        }

        if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetCollection2 > 0)
        {
            ChallengesHandler.Instance.currentCollectableCounts.Add(ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetCollection2);
        }

        if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetCollection3 > 0)
        {
            ChallengesHandler.Instance.currentCollectableCounts.Add(ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetCollection3);
        }
    }

    /// <summary>
    /// Shows 3, 2 and 1 one second apart, each scaled up from zero over 0.7 s. At GO it picks the
    /// swim animation for the water theme and the run animation otherwise, then unpauses 0.5 s
    /// later, about 3.5 s in all.
    /// </summary>
    IEnumerator countDown()
    {
        FindObjectOfType<RunnerControl>().SetIdleAnim();
        _countDownTxt.text = "3";
        _countDownTxt.transform.DOScale(Vector3.zero, 0.7f).From();
        yield return new WaitForSeconds(1f);
        _countDownTxt.text = "2";
        _countDownTxt.transform.DOScale(Vector3.zero, 0.7f).From();
        yield return new WaitForSeconds(1);
        _countDownTxt.text = "1";
        _countDownTxt.transform.DOScale(Vector3.zero, 0.7f).From();
        yield return new WaitForSeconds(1);
        _countDownTxt.text = "GO";
        _countDownTxt.transform.DOScale(Vector3.zero, 0.7f).From();
        if(TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.waterTheme)
        {
            FindObjectOfType<RunnerControl>().SetToSwimAnim();
        }
        else
        {
            FindObjectOfType<RunnerControl>().SetToRunAnim();
        }
        yield return new WaitForSeconds(0.5f);
        isPause = false;
        _countDownTxt.text = string.Empty;
    }

    /// <summary>
    /// Help-mode variant: waits about 2 s, then unpauses and always switches to the run animation.
    /// </summary>
    IEnumerator countDownSmall()
    {
        FindObjectOfType<RunnerControl>().SetIdleAnim();
        yield return new WaitForSeconds(1f);
        _countDownTxt.transform.DOScale(Vector3.zero, 0.7f).From();
        yield return new WaitForSeconds(1);
        isPause = false;
        _countDownTxt.text = string.Empty;
        FindObjectOfType<RunnerControl>().SetToRunAnim();
    }


    /// <summary>
    /// Only picks a new index. The colour changes only while changeToNight drives the blend in
    /// Update.
    /// </summary>
    public void ChangeTheme()
    {
        randomTheme = UnityEngine.Random.Range(0, themeColors.Length);
    }

    public void SetNightMode()
    {
        changeToNight = true;
        changeToDay = false;
        randomTheme = UnityEngine.Random.Range(0, themeColors.Length);
    }
    public void SetDayMode()
    {
        changeToNight = false;
        changeToDay = true;
    }
    // Start is called before the first frame update
    void Start()
    {
        // Reading .materials gives each renderer its own material instances. The curve therefore
        // has to be written to each entry collected here.
        allRenderers = allSets.GetComponentsInChildren<MeshRenderer>();
        allMaterials = new List<Material>();
        for (int i = 0; i < allRenderers.Length; i++)
        {
            for (int j = 0; j < allRenderers[i].materials.Length; j++)
            {
                allMaterials.Add(allRenderers[i].materials[j]);
            }
        }
        // The theme has to be set first, because ChangeWorldCurve reads _currentTheme to choose
        // the theme material array.
        TrackCreator.Instance.SetCurrentTheme();
        // Needs at least one MeshRenderer with a material under allSets, or indexing element 0
        // throws.
        sampleMat = allMaterials[0];
        targetVector = new Vector4(3, 0, 0, 0);
        // false applies the target at once instead of easing towards it.
        ChangeWorldCurve(false);
        coinsCollected = 0;
        // Refreshes the HUD once a second after a one-second delay, so the shown distance can lag
        // the real one by up to a second.
        InvokeRepeating("PlayerDistanceCalc", 1, 1);
        UIHandler.Instance.ShowIGChallengeUI(_mode == GameMode.challenge, false);
        if (_mode == GameMode.multiplay)
        {
            UIHandler.Instance.pauseButton.interactable = false;
        }
        // Removes a loading canvas left over from a previous scene, if one is present.
        if(GameObject.Find("CanvasLoading"))
        {
            Destroy(GameObject.Find("CanvasLoading"));
        }
    }

    public void CollectEffect()
    {
        collectEffect.Emit(100);
    }

    public void PowerEffect()
    {
        powerupEffect.Play();
    }
    public void FuelEffect()
    {
        fuelEffect.Play();
    }

    void PlayerDistanceCalc()
    {
        UIHandler.Instance.ShowScoreIngame(distance + string.Empty);
    }

    /// <summary>
    /// With needLerp, every material is moved from allMaterials[0]'s current value, not its own, by
    /// a fraction of deltaTime*0.25 towards targetVector, so repeated calls converge all of them
    /// together. Example: from (0,0,0,0) towards (3,0,0,0) at deltaTime 1/60, the factor is about
    /// 0.0042, so x becomes about 0.0125. Only the current theme's array is updated, and the other
    /// theme arrays keep their earlier value.
    /// </summary>
    public void ChangeWorldCurve(bool needLerp)
    {
        Vector4 val = allMaterials[0].GetVector("_QOffset");
        if (needLerp)
        {
            foreach (Material mat in allMaterials)
            {
                mat.SetVector("_QOffset", Vector4.Lerp(val, targetVector, Time.deltaTime * 0.25f));
            }
            foreach (Material mat in otherMaterials)
            {
                mat.SetVector("_QOffset", Vector4.Lerp(val, targetVector, Time.deltaTime * 0.25f));
            }

            if(TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
            {
                foreach (Material mat in roadThemeObjs)
                {
                    mat.SetVector("_QOffset", Vector4.Lerp(val, targetVector, Time.deltaTime * 0.25f));
                }
            }
            else if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.subwayTheme)
            {
                foreach (Material mat in subwayObjs)
                {
                    mat.SetVector("_QOffset", Vector4.Lerp(val, targetVector, Time.deltaTime * 0.25f));
                }
            }
            else if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.waterTheme)
            {
                foreach (Material mat in waterThemeObjs)
                {
                    mat.SetVector("_QOffset", Vector4.Lerp(val, targetVector, Time.deltaTime * 0.25f));
                }
            }
        }
        else
        {
            foreach (Material mat in allMaterials)
            {
                mat.SetVector("_QOffset", targetVector);
            }
            foreach (Material mat in otherMaterials)
            {
                mat.SetVector("_QOffset", targetVector);
            }
            Debug.Log(" isRoadTheme " + (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme));
            if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.roadTheme)
            {
                foreach (Material mat in roadThemeObjs)
                {
                    mat.SetVector("_QOffset", targetVector);
                }
            }
            else if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.subwayTheme)
            {
                foreach (Material mat in subwayObjs)
                {
                    mat.SetVector("_QOffset", targetVector);
                }
            }
            else if (TrackCreator.Instance._currentTheme == TrackCreator.Instance.themsList.waterTheme)
            {
                foreach (Material mat in waterThemeObjs)
                {
                    mat.SetVector("_QOffset", targetVector);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While paused, colour blends, distance and the multiplay checks all freeze.
        if (isPause)
        {
            return;
        }

        if (changeToNight)
        {
            // A lerp with t = deltaTime*2 closes a fixed share of the remaining gap each frame.
            // Sky tint, fog and light share one colour until it compares equal to the target.
            var cenCol = Color.Lerp(RenderSettings.skybox.GetColor("_Tint"), themeColors[randomTheme], Time.deltaTime * 2f);
            RenderSettings.skybox.SetColor("_Tint", cenCol);
            RenderSettings.fogColor = cenCol;
            _light.color = cenCol;
            if (cenCol == themeColors[randomTheme])
                changeToNight = false;
        }
        if (changeToDay)
        {
            var cenCol = Color.Lerp(RenderSettings.skybox.GetColor("_Tint"), Color.white, Time.deltaTime * 2f);
            RenderSettings.skybox.SetColor("_Tint", cenCol);
            RenderSettings.fogColor = cenCol;
            _light.color = cenCol;
            if (cenCol == Color.white)
                changeToDay = false;
        }
        // Example: z = 1000 with no bonus gives 300.
        distance = Mathf.RoundToInt(_player.position.z * 0.3f) + bonusDistance;
        // This also matches at 0 and on every frame the distance stays on a multiple of 500, so
        // the banner text is rewritten on each of those frames.
        if (distance % 500 == 0)
        {
            textAnimation.enabled = true;
            textAnimation.GetComponent<Text>().text = distance + " Meters";
        }
        if (_mode == GameMode.multiplay)
        {
            oppDistance = Mathf.RoundToInt(_oppPlayer.position.z * 0.3f);
            // The player is checked before the opponent. If both reach the target on the same
            // frame, the opponent text overwrites "YOU WON".
            if (distance >= targetDistances[distanceIndex])
            {
                isPause = true;
                UIHandler.Instance.ShowPage(5, 1);
                UIHandler.Instance.ShowScores();
                UIHandler.Instance.textfields[7].text = "YOU WON";
                UIHandler.Instance.textfields[6].text = "Distance: " + distance + " Meters";
            }

            if (oppDistance >= targetDistances[distanceIndex])
            {
                isPause = true;
                UIHandler.Instance.ShowPage(5, 1);
                UIHandler.Instance.ShowScores();
                UIHandler.Instance.textfields[7].text = "OPPONENT WON";
                UIHandler.Instance.textfields[6].text = "Distance: " + distance + " Meters";
            }

            Vector3 position1 = _point1.localPosition;
            Vector3 position2 = _point2.localPosition;

            // Maps 0..target onto -300..300 using integer division. Example: distance 400 of 800
            // gives 240000/800 = 300, and 300 - 300 = 0, the centre. Going past the target pushes
            // the marker beyond 300.
            position1.x = 600 * distance / targetDistances[distanceIndex] - 300;
            position2.x = 600 * oppDistance / targetDistances[distanceIndex] - 300;

            _point1.localPosition = position1;
            _point2.localPosition = position2;

            // When the opponent leads, only TrainsCreator follows it, and TrackCreator.bike keeps
            // whichever transform it last had.
            if (_player.position.z > _oppPlayer.position.z)
            {
                TrackCreator.Instance.bike = _player;
                TrainsCreator.Instance._player = _player;
            }
            else
            {
                TrainsCreator.Instance._player = _oppPlayer;
            }
        }
    }


    public void HideTextAnim()
    {
        textAnimation.GetComponent<Text>().text = string.Empty;
        textAnimation.enabled = false;
    }

    public void AddFuel(int val, int _index)
    {
        // Example: 80 + 30 = 110, which is clamped to 100. Each call counts as one collected
        // target.
        fuelLevel += val;
        fuelLevel = Mathf.Clamp(fuelLevel, 0, 100);
        FuelEffect();
        totalTargetsCollected = totalTargetsCollected + 1;
        UIHandler.Instance.AddCollectable(_index);
    }

    /// <summary>
    /// In multiplay _bike must be non-null. That bike stops and resets after 4 s without pausing
    /// the game. Otherwise the game pauses and the main bike stops, whatever _bike was passed.
    /// </summary>
    public void Fail(BikeControl _bike = null, string str = "")
    {
        if (_mode == GameMode.multiplay)
        {
            _bike.StopBike();
            StartCoroutine(MultiPlayerReset(_bike));
        }
        else
        {
            isPause = true;
            UIHandler.Instance.ShowFail(str);
            GameManager.Instance._bikeControl.StopBike();
        }
    }

    IEnumerator MultiPlayerReset(BikeControl _object)
    {
        Debug.LogError("MultiPlayerReset" + _object.name);
        // Only an object whose name contains "Bike_Main" shows the reset message. The reset itself
        // runs for any bike.
        if (_object.name.Contains("Bike_Main"))
        {
            resetTxt.text = "PLAYER RESETTING";
        }
        yield return new WaitForSeconds(4);
        _object.ResetBike();
        resetTxt.text = string.Empty;
    }

    public void AddCoin()
    {
        coinsCollected++;
        UIHandler.Instance.AddCoin();
    }

    /// <summary>
    /// Fuel is checked before the refill, so a continue after running out of fuel does not reset
    /// the bike. Either way the game unpauses with a full tank.
    /// </summary>
    public static void Continue()
    {
        UIHandler.Instance.ShowPage(0);
        if (Instance.fuelLevel > 0)
        {
            Instance._bikeControl.ResetBike();
        }
        isPause = false;
        Instance.fuelLevel = 100f;
    }

    public void ChallengeBegin()
    {
        isPause = false;
        UIHandler.Instance.ShowIGChallengeUI(false, true);
    }

    /// <summary>
    /// Stops trains and train spawning, pauses, raises the camera to 2 units above the bike and
    /// aims it there, then turns the bike to 180° around y and sets LevelFinished.
    /// </summary>
    public void PlayerVictory()
    {
        trainsMovable = false;
        TrainsCreator.Instance.trainsCreationEnabled = false;
        RunnerControl.Instance.VictoryAnim();
        RunnerControl.Instance.StopCar(false);
        isPause = true;
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, _bikeControl.transform.position.y + 2, Camera.main.transform.position.z);
        Camera.main.transform.LookAt(_bikeControl.transform);
        _bikeControl.StopBike();
        _bikeControl.transform.eulerAngles = new Vector3(0, 180, 0);
        celebrationEffect.Play();
        LevelFinished = true;
    }

    public void WatchVideoClick()
    {
        // Coins are granted only when the ad callback reports true.
        AdManager.instance.ShowRewardVideoWithCallback((bool result) =>
        {
            if (result == true)
            {
                StoreManager.AddCoins(500, true);
            }
        });
    }

    /// <summary>
    /// Maps easy through extremeHard to 0..3. Any other value returns 1, the same as medium.
    /// </summary>
    public int GetDifficultyIndex
    {
        get
        {
            if (_difficutlyLevel == Difficulty.easy)
            {
                return 0;
            }
            else if (_difficutlyLevel == Difficulty.medium)
            {
                return 1;
            }
            else if (_difficutlyLevel == Difficulty.hard)
            {
                return 2;
            }
            else if (_difficutlyLevel == Difficulty.extremeHard)
            {
                return 3;
            }
            else
                return 1;
        }
    }
}
