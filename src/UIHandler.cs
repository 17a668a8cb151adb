/*
 * Runs the game's UI in both the Menu and Main_Run scenes. ShowPage switches between pages in one
 * array and, by page index and scene, picks the background music and the AdManager action. A
 * failed run goes from Fail to a continue page whose countdown Update drives, then to
 * ShowRetryPage, which opens the result page and calls ShowScores; ContinueGame and cancelTimer
 * break out of that path. Static fields such as StartPageIndex, totalFails, totalRetrys and the
 * opponent picks outlive scene loads, so Retry, GoMenu and NextChallenge set them before loading
 * Menu, and Start reads StartPageIndex on arrival. The challenge HUD, coin effects, sound toggles,
 * profile entry and the multiplayer opponent reveal all hang off the same singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class UIHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by each new UIHandler, so after a scene load it points at the handler of the
    /// newest scene.
    /// </summary>
    public static UIHandler Instance;

    [SerializeField]
    public GameObject ingameObj, helpIngame, challengeGameObj;

    public Text levelTxt;
    public Text ingameDetail;
    public Image _targetCollectedProgress;

    [SerializeField]
    public GameObject[] giftButtons;

    [SerializeField]
    public GameObject[] giftButtonsChMode;

    [SerializeField]
    public Button challengeBtn, avatarBtn, pauseButton;

    [SerializeField]
    private SoundManager _soundManager;

    [SerializeField]
    public Image fuelLevelImg;

    [Space(10)]
    [Header("Menu Related")]

    [SerializeField]
    private GameObject menuSet;
    [SerializeField]
    private Canvas loadingPage;

    /// <summary>
    /// Static, so Unity does not serialize it and the value survives scene loads. Retry sets it to
    /// 4 and GoMenu to 0 just before loading Menu, and Start then opens that page.
    /// </summary>
    [SerializeField]
    public static int StartPageIndex;

    [SerializeField]
    private Button testVideoButton;

    /// <summary>
    /// These static counters keep counting across scene loads. totalFails is passed to AdManager
    /// when pages 1, 4 and 5 open, and ShowRetryPage raises it once per result page.
    /// </summary>
    public static int totalFails = 0, _giftIndex = 0, totalRetrys = 0, skinIndex = 0;

    [SerializeField]
    private GameObject[] pages;

    [SerializeField]
    public Text[] textfields;

    [SerializeField]
    private UpgradeHandler _upgrade;

    [SerializeField]
    private Image failtimer;

    [SerializeField]
    private Text timerTxt;


    /// <summary>
    /// Counts the continues used in this handler's lifetime. Fail offers the continue page only
    /// while it is below 3.
    /// </summary>
    public int totalContinues;
    private bool startTimer;
    /// <summary>
    /// Countdown value in seconds. It starts at 4, Update lowers it, and cancelTimer puts it back
    /// to 4 so the next continue page starts full.
    /// </summary>
    private float timerVal = 4f;

    [SerializeField]
    private Button continueBtn;

    [SerializeField]
    private Text _retryText;

    public static GameManager _Manager;

    [SerializeField]
    private GameObject sounOn, soundOff;

    private void Awake()
    {
        Instance = this;
        // Called in Awake so the sound icons match SoundManager.ismutesound as soon as the scene
        // loads, before any page is shown.
        CheckSoundBtn();
    }

    void Start()
    {
        ShowPage(StartPageIndex);
        // In Main_Run the loading canvas is kept alive across the next scene load unless the mode
        // is help. Other scenes delete any object named IngameLoading when they start.
        if (SceneManager.GetActiveScene().name == "Main_Run")
        {
            testVideoButton.gameObject.SetActive(false);
            if (GameManager._mode != GameMode.help)
            {
                DontDestroyOnLoad(loadingPage.gameObject);
            }
        }
        else
        {
            // menuSet is only turned on here for page 0; ShowPageFun turns it off again in Menu
            // for other pages.
            if (StartPageIndex == 0)
            {
                menuSet.SetActive(true);
            }
            Debug.Log("Hide INgame Loading" + GameObject.Find("IngameLoading"));
            if (GameObject.Find("IngameLoading") != null)
            {
                Destroy(GameObject.Find("IngameLoading"));
            }
        }
        PlayerPrefs.GetInt(GameEnums.ProfilePic, 0);
    }

    public void ShowPage(int index, float delay = 0)
    {
        // Both overloads only start the coroutine, so the page switch happens later, never inside
        // this call.
        StartCoroutine(ShowPageFun(index, delay));
    }

    public void ShowPage(int index)
    {
        StartCoroutine(ShowPageFun(index, 0f));
    }

    /// <summary>
    /// Each active page with a UIBase gets TweenOutAllElements instead of being deactivated here,
    /// and pages without one are switched off at once. Then pages[index] is activated, so index
    /// must be inside the pages array or this throws.
    /// </summary>
    IEnumerator ShowPageFun(int index, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        foreach (GameObject _page in pages)
        {
            if (_page.activeSelf)
            {
                if (_page.GetComponent<UIBase>())
                {
                    _page.GetComponent<UIBase>().TweenOutAllElements();
                }
                else
                {
                    _page.SetActive(false);
                }
            }
        }
        pages[index].SetActive(true);
        Debug.Log("page Index " + index);
        if (AdManager.instance)
        {
            AdManager.instance.HideLCMoreGames();
        }

        // upgradeSet is hidden on every page change and shown again only for page 4.
        if (upgradeSet)
        {
            upgradeSet.SetActive(false);
        }

        // The continue count is not reset here: Continue itself returns to page 0, and each new
        // run loads a fresh UIHandler whose count starts at 0.
        if (index == 4)
        {

            if (upgradeSet)
            {
                upgradeSet.SetActive(true);
            }

        }

        if (SceneManager.GetActiveScene().name == "Menu")
        {
            menuSet.SetActive(false);
        }

        // Each index sets its own music track and ad action, and many depend on the scene name.
        // Page 0 plays track 0 in a loop and sends an InGame or Menu action; the Menu path also
        // turns menuSet back on after the hide above.
        if (index == 0)
        {
            _soundManager.PlayBgOf(0, true);
            if (SceneManager.GetActiveScene().name == "Main_Run")
            {
                if (AdManager.instance)
                {
                    AdManager.instance.RunActions(AdManager.PageType.InGame, 1, 0);
                }
            }
            else
            {
                menuSet.SetActive(true);
                if (AdManager.instance)
                {
                    AdManager.instance.RunActions(AdManager.PageType.Menu, 1, 0);
                }
            }

        }
        else if (index == 1)
        {
            if (SceneManager.GetActiveScene().name == "Main_Run")
            {

                _soundManager.PlayBgOf(1, false);
                if (AdManager.instance)
                {
                    // totalFails is passed together with the stored best distance. Because
                    // ShowRetryPage raises the count before calling ShowPage(1), the value sent
                    // here already includes the current fail.
                    AdManager.instance.RunActions(AdManager.PageType.LF, totalFails, PlayerPrefs.GetInt(GameEnums.bestDistance));
                }
                if (AdManager.instance)
                {
                    AdManager.instance.ShowLCMoreGames();
                }
            }
        }
        else if (index == 4)
        {
            _soundManager.PlayBgOf(2, false);
            if (SceneManager.GetActiveScene().name != "Main_Run")
            {
                if (AdManager.instance)
                {
                    AdManager.instance.RunActions(AdManager.PageType.Upgrade, totalFails, PlayerPrefs.GetInt(GameEnums.bestDistance));
                }
            }
        }
        else if (index == 2)
        {
            if (SceneManager.GetActiveScene().name == "Main_Run")
            {
                _soundManager.PlayBgOf(1, false);
                if (AdManager.instance)
                {
                    Debug.Log("unlocked " + ChallengesHandler.currentChallenge);
                    // In Main_Run page 2 reports the current challenge index as an LC action; in
                    // other scenes the same index goes out as LvlSelection.
                    AdManager.instance.RunActions(AdManager.PageType.LC, ChallengesHandler.currentChallenge, 0);

                }
                if (AdManager.instance)
                {
                    AdManager.instance.ShowLCMoreGames();
                }
            }
            else
            {
                Debug.Log("unlocked " + ChallengesHandler.currentChallenge);
                if (AdManager.instance)
                {
                    AdManager.instance.RunActions(AdManager.PageType.LvlSelection, ChallengesHandler.currentChallenge, 0);
                }
            }
        }
        else if (index == 3)
        {

            if (SceneManager.GetActiveScene().name == "Main_Run")
            {
                if (AdManager.instance)
                {
                    AdManager.instance.RunActions(AdManager.PageType.PreLF, 1, 0);
                }
            }
        }

        else if (index == 5)
        {

            if (SceneManager.GetActiveScene().name == "Main_Run")
            {
                if (AdManager.instance)
                {
                    AdManager.instance.RunActions(AdManager.PageType.LF, totalFails, PlayerPrefs.GetInt(GameEnums.bestDistance));
                }
                if (AdManager.instance)
                {
                    AdManager.instance.ShowLCMoreGames();
                }
            }
        }
    }

    public void StartGame()
    {
        if ((PlayerPrefs.GetInt(GameEnums.helpShowed, 0) == 0))
        {
            _upgrade.PlayGame();
        }
        else
        {
            ShowPage(2);
        }

    }

    public void PauseGame()
    {
        GameManager.isPause = true;
        ShowPage(4);
    }

    public void ResumeGame()
    {
        GameManager.isPause = false;
        ShowPage(0);
    }

    /// <summary>
    /// Both game modes take the same path. Under three continues the continue page opens after 1
    /// second; from the third on, the result page opens instead. The timer is started only with the
    /// continue page, so the result page and its saved scores come once per run.
    /// </summary>
    public void Fail()
    {
        // startTimer becomes true at once while the page opens one second later, so the countdown
        // is already near 3 when the continue page appears. Example: after three ContinueGame
        // calls totalContinues is 3, and the next Fail goes straight to the result page.
        Debug.Log("Fail " + GameManager.Score);

        if (GameManager._mode == GameMode.challenge)
        {
            if (totalContinues < 3)
            {
                startTimer = true;
                Instance.ShowPage(3, 1f);
            }
            else
            {
                StartCoroutine(ShowRetryPage(1));

            }
        }
        else
        {
            if (totalContinues < 3)
            {
                startTimer = true;
                Instance.ShowPage(3, 1f);
            }
            else
            {
                StartCoroutine(ShowRetryPage(1));

            }
        }
        // Each TrainMovement needs an AudioSource on itself or a child; otherwise
        // GetComponentInChildren returns null and this line throws.
        TrainMovement[] _trains = FindObjectsOfType<TrainMovement>();
        foreach (TrainMovement tt in _trains)
        {
            tt.GetComponentInChildren<AudioSource>().enabled = false;
        }
    }

    /// <summary>
    /// textfields must hold at least six entries, with slots 1 to 5 used here. The labels are set
    /// to their final values first, and the iTween counters then run from 0 up to them over 2
    /// seconds after a 0.5 second delay.
    /// </summary>
    public void ShowScores()
    {
        textfields[1].text = "Distance: " + GameManager.Instance.distance.ToString() + " Meters";
        textfields[2].text = "Distance: " + GameManager.Instance.distance.ToString() + " Meters";

        // iTween calls OnUpdateVal and OnUpdateCash by name through messages, so renaming those
        // methods silently stops the counting animation.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", GameManager.Instance.distance, "onupdate", "OnUpdateVal", "time", 2, "delay", 0.5f));

        //cash
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", GameManager.coinsCollected, "onupdate", "OnUpdateCash", "time", 2, "delay", 0.5f));

        // The coins are banked each time this runs, so every call of ShowRetryPage pays out
        // GameManager.coinsCollected once more.
        StoreManager.AddCoins(GameManager.coinsCollected);
        textfields[3].text = "Cash : " + GameManager.coinsCollected.ToString();
        textfields[4].text = "Cash : " + GameManager.coinsCollected.ToString();
        textfields[5].text = "Cash : " + GameManager.coinsCollected.ToString();

        // The best distance is only written, and the score only submitted, when this run beats the
        // stored value. A tie changes nothing.
        if (GameManager.Instance.distance > PlayerPrefs.GetInt(GameEnums.bestDistance))
        {
            PlayerPrefs.SetInt(GameEnums.bestDistance, GameManager.Instance.distance);
            if (AdManager.instance)
            {
                AdManager.instance.SubmitScore(PlayerPrefs.GetInt(GameEnums.bestDistance));
            }
        }
    }

    /// <summary>
    /// Only slots 3 and 4 are animated; slot 5 keeps the final text set in ShowScores.
    /// </summary>
    void OnUpdateCash(int val)
    {
        textfields[3].text = "Cash : " + val.ToString();
        textfields[4].text = "Cash : " + val.ToString();
    }

    void OnUpdateVal(int val)
    {
        textfields[1].text = "Distance: " + val + " Meters";
        textfields[2].text = "Distance: " + val + " Meters";
    }

    public void cancelTimer()
    {
        startTimer = false;
        timerVal = 4f;
    }

    /// <summary>
    /// Example with timerVal at 4: the fill starts at 0.8 because it divides by 5. At 0 the
    /// continue button locks, and at -2 (about six seconds in) the timer stops, the result page
    /// opens without delay and every train is destroyed.
    /// </summary>
    void Update()
    {
        if (startTimer)
        {
            timerVal -= Time.deltaTime;
            failtimer.fillAmount = timerVal / 5f;
            // RoundToInt followed by the clamp keeps the label between 0 and 10, so it shows 0
            // during the negative stretch.
            int i = Mathf.RoundToInt(timerVal);
            i = Mathf.Clamp(i, 0, 10);
            timerTxt.text = i.ToString();

            if (timerVal <= 0)
            {
                continueBtn.interactable = false;
            }
            if (timerVal <= -2)
            {
                startTimer = false;
                // Cancels any Fail still queued by name through Invoke on the singleton, so it
                // cannot fire again after the result page opens.
                Instance.CancelInvoke("Fail");
                StartCoroutine(ShowRetryPage(0));

                TrainMovement[] _trains = FindObjectsOfType<TrainMovement>();
                foreach (TrainMovement tt in _trains)
                {
                    Destroy(tt.gameObject);
                }

            }

        }
    }


    /// <summary>
    /// val is the delay in seconds. Fail passes 1 and the expired countdown passes 0. The button
    /// label reads Retry in challenge mode and Next in every other mode.
    /// </summary>
    IEnumerator ShowRetryPage(int val)
    {
        yield return new WaitForSeconds(val);

        totalFails++;
        _retryText.text = (GameManager._mode == GameMode.challenge) ? "Retry" : "Next";
        Debug.Log("ShowRetryPage ");

        ShowPage(1);
        ShowScores();
    }

    /// <summary>
    /// Only cancels a queued Fail invoke; the continue itself is handled by ContinueGame.
    /// </summary>
    public void Continue()
    {
        Instance.CancelInvoke("Fail");
    }

    /// <summary>
    /// Hides every gift button, then shows the one at val if it is in range and not null. A val at
    /// or past the end leaves all of them hidden, and a negative val throws.
    /// </summary>
    public void ShowGiftButton(int val)
    {
        if (val >= giftButtons.Length)
        {
            val = 0;
            foreach (GameObject _c in giftButtons)
            {
                _c.SetActive(false);
            }
            return;
        }
        foreach (GameObject _c in giftButtons)
        {
            _c.SetActive(false);
        }
        if (giftButtons[val])
        {
            giftButtons[val].SetActive(true);
        }
    }

    /// <summary>
    /// Works the same way as ShowGiftButton, but on the challenge-mode set of buttons.
    /// </summary>
    public void ShowGiftButtonChMode(int val)
    {
        if (val >= giftButtonsChMode.Length)
        {
            val = 0;
            foreach (GameObject _c in giftButtonsChMode)
            {
                _c.SetActive(false);
            }
            return;
        }
        foreach (GameObject _c in giftButtonsChMode)
        {
            _c.SetActive(false);
        }
        if (giftButtonsChMode[val])
        {
            giftButtonsChMode[val].SetActive(true);
        }
    }

    /// <summary>
    /// With an AdManager, the game continues only if the reward callback reports success. Without
    /// one, it continues at once.
    /// </summary>
    public void VideoContinue()
    {
        if (AdManager.instance)
        {
            AdManager.instance.ShowRewardVideoWithCallback((bool result) =>
            {
                if (result)
                {
                    ContinueGame();
                }
            });
        }
        else
        {
            ContinueGame();
        }
    }

    /// <summary>
    /// The increment happens before cancelTimer and GameManager.Continue, so the next Fail already
    /// sees the new count when it checks the limit of 3.
    /// </summary>
    public void ContinueGame()
    {
        Debug.Log("Continue Game ");

        totalContinues++;
        cancelTimer();
        GameManager.Continue();
    }

    /// <summary>
    /// Destroys the ChallengesHandler object before loading Menu.
    /// ChallengesHandler.currentChallenge is static, so its value survives, and NextChallenge
    /// relies on that.
    /// </summary>
    public void Retry()
    {
        StartPageIndex = 4;
        if (ChallengesHandler.Instance)
        {
            Destroy(ChallengesHandler.Instance.gameObject);
        }
        loadingPage.enabled = true;

        SceneManager.LoadScene("Menu");

        // LoadScene only finishes on a later frame, so this line still runs in the current
        // handler.
        totalRetrys++;
    }

    /// <summary>
    /// Same as Retry but with StartPageIndex set to 0, and it does not count a retry.
    /// </summary>
    public void GoMenu()
    {
        if (ChallengesHandler.Instance)
        {
            Destroy(ChallengesHandler.Instance.gameObject);
        }
        StartPageIndex = 0;
        loadingPage.enabled = true;
        SceneManager.LoadScene("Menu");
    }


    public void NextChallenge()
    {

        // The index is raised before Retry, which loads Menu with page 4 as the starting page.
        ChallengesHandler.currentChallenge += 1;
        Debug.Log("NextChallenge " + ChallengesHandler.currentChallenge);
        Retry();
    }

    [SerializeField]
    public Text _challDetail;

    [SerializeField]
    private GameObject challMenu, challMenuBtn, upgradeSet;

    /// <summary>
    /// Writes to textfields[0], which is not one of the slots that ShowScores fills.
    /// </summary>
    public void ShowScoreIngame(string str)
    {
        textfields[0].text = str;
    }

    public void SoundOn()
    {
        SoundManager.obj.EnableSounds();
        SoundManager.obj.EnableMusic();
        CheckSoundBtn();
    }

    public void SoundOff()
    {
        SoundManager.obj.DisableMusic();
        SoundManager.obj.DisableSounds();
        CheckSoundBtn();
    }

    /// <summary>
    /// Reads SoundManager.ismutesound after SoundOn or SoundOff has run, so exactly one of the two
    /// icons stays visible.
    /// </summary>
    void CheckSoundBtn()
    {
        sounOn.SetActive(!SoundManager.ismutesound);
        soundOff.SetActive(SoundManager.ismutesound);
    }

    [SerializeField]
    private Text failTxt, coinTxt;

    /// <summary>
    /// Fail runs first and only queues its page changes, so the fail text is set before any page
    /// appears.
    /// </summary>
    public void ShowFail(string str)
    {
        Fail();
        failTxt.text = str;
    }

    [SerializeField]
    private GameObject coinPos, _coinRef, _collectableRef, ingameCoinStatus, igCollectStatus;

    /// <summary>
    /// The copy is placed at coinPos, moved in world space to the coin counter in 0.3 seconds, and
    /// destroyed after 0.5 seconds. coinTxt shows GameManager.coinsCollected as it is now, so
    /// callers raise the count before calling this.
    /// </summary>
    public void AddCoin()
    {
        GameObject _temp = Instantiate(_coinRef, coinPos.transform);
        _temp.transform.localScale = Vector3.one;
        _temp.transform.localPosition = Vector3.zero;
        _temp.transform.DOMove(ingameCoinStatus.transform.position, 0.3f);
        Destroy(_temp, 0.5f);
        coinTxt.text = GameManager.coinsCollected.ToString();

    }

    /// <summary>
    /// _index selects from collectableSprites and must be in range. The copy flies for 1 second and
    /// is removed at 1.2 seconds.
    /// </summary>
    public void AddCollectable(int _index)
    {
        GameObject _temp = Instantiate(_collectableRef, coinPos.transform);
        _temp.GetComponent<Image>().sprite = collectableSprites[_index];
        _temp.transform.localScale = Vector3.one;
        _temp.transform.localPosition = Vector3.zero;
        _temp.transform.DOMove(igCollectStatus.transform.position, 1f);
        Destroy(_temp, 1.2f);
    }

    /// <summary>
    /// 0 sets Loop and opens page 4, and 1 opens page 2 and sets challenge. 2 sets multiplay and
    /// opens page 6 while no profile name is stored, otherwise page 4. Any other value changes
    /// nothing.
    /// </summary>
    public void SelectMode(int mode)
    {
        if (mode == 0)
        {
            GameManager._mode = GameMode.Loop;
            ShowPage(4);
        }
        else if (mode == 1)
        {
            UIHandler.Instance.ShowPage(2);
            GameManager._mode = GameMode.challenge;
        }
        else if (mode == 2)
        {
            GameManager._mode = GameMode.multiplay;
            if (PlayerPrefs.GetString(GameEnums.ProfileName, string.Empty) == string.Empty)
            {
                ShowPage(6);
            }
            else
            {
                ShowPage(4);
            }
        }
    }


    [SerializeField]
    private GameObject igChallengeUI;

    [SerializeField]
    private GameObject igTargStatusUI;

    /// <summary>
    /// The target status UI is always hidden first and only shown at the end when showTargStatusUI
    /// is true. When need is true, ChallengeStart is queued by name to run 4 seconds later.
    /// </summary>
    public void ShowIGChallengeUI(bool need, bool showTargStatusUI = false)
    {
        igChallengeUI.SetActive(need);
        ShowIgTargStatusUI(false);
        Debug.Log("**** ShowIGChallengeUI " + need);
        if (need)
        {
            ChallengesHandler.Instance.ShowTargetDetails();
            Invoke("ChallengeStart", 4f);
            foreach (Transform _t in _targetImages)
            {
                _t.gameObject.SetActive(false);
            }
            // Needs at least as many target slots as current collectables. Example: with two
            // collectables and targetSlides above 0, slot 0 first gets a collectable sprite and
            // then has it replaced by the slider sprite.
            for (int i = 0; i < ChallengesHandler.Instance.currentCollectables.Count; i++)
            {
                _targetImages[i].gameObject.SetActive(true);
                _targetImages[i].GetComponent<Image>().sprite = collectableSprites[ChallengesHandler.Instance.currentCollectables[i]];
            }
            if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetSlides > 0)
            {
                _targetImages[0].gameObject.SetActive(true);
                _targetImages[0].GetComponent<Image>().sprite = _sliderSprite;
            }
            // Slot 1 shows the vehicle sprite picked by TrackCreator's theme index, so
            // targetVehicleSprites must cover every theme index.
            if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetTrainsCrossed > 0)
            {
                _targetImages[1].gameObject.SetActive(true);
                _targetImages[1].GetComponent<Image>().sprite = targetVehicleSprites[TrackCreator.Instance.GetThemeIndex()];
            }
            // The same slot filling is repeated for the in-game target row, so both rows must keep
            // the same slot order.
            foreach (Transform _t in _ingameTargetImages)
            {
                _t.gameObject.SetActive(false);
            }
            for (int i = 0; i < ChallengesHandler.Instance.currentCollectables.Count; i++)
            {
                _ingameTargetImages[i].gameObject.SetActive(true);
                _ingameTargetImages[i].GetComponent<Image>().sprite = collectableSprites[ChallengesHandler.Instance.currentCollectables[i]];
            }
            if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetSlides > 0)
            {
                _ingameTargetImages[0].gameObject.SetActive(true);
                _ingameTargetImages[0].GetComponent<Image>().sprite = _sliderSprite;
            }
            if (ChallengesHandler.Instance._challanges[ChallengesHandler.currentChallenge].targetTrainsCrossed > 0)
            {
                Debug.Log(TrackCreator.Instance.GetThemeIndex());
                _ingameTargetImages[1].gameObject.SetActive(true);
                _ingameTargetImages[1].GetComponent<Image>().sprite = targetVehicleSprites[TrackCreator.Instance.GetThemeIndex()];
            }
        }
        if (showTargStatusUI)
        {
            ShowIgTargStatusUI(true);
        }
    }

    public void ShowIgTargStatusUI(bool need)
    {
        igTargStatusUI.SetActive(need);
    }

    /// <summary>
    /// Public and named as a string in the Invoke call above, so renaming it breaks the delayed
    /// start.
    /// </summary>
    public void ChallengeStart()
    {
        GameManager.Instance.ChallengeBegin();
    }


    [SerializeField]
    private Transform[] _targetImages;

    [SerializeField]
    private Transform[] _ingameTargetImages;

    [SerializeField]
    private Sprite[] collectableSprites, targetVehicleSprites;

    [SerializeField]
    private Sprite _sliderSprite;

    [SerializeField]
    private Transform _tick;

    /// <summary>
    /// The stored picture index is the child's sibling index. StartMultiplayer uses it to index
    /// allPics, so the children must stay in the same order as allPics.
    /// </summary>
    public void SelectPicture(Transform child)
    {
        PlayerPrefs.SetInt(GameEnums.ProfilePic, child.GetSiblingIndex());
        _tick.SetParent(child);
        _tick.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
    }

    /// <summary>
    /// An empty name is ignored and the page stays open. Any other text, including spaces only, is
    /// saved and page 4 opens.
    /// </summary>
    public void EnterName(Text _text)
    {
        if (_text.text == string.Empty)
        {
            return;
        }
        PlayerPrefs.SetString(GameEnums.ProfileName, _text.text);
        ShowPage(4);
    }


    [SerializeField]
    private Transform opponentList;

    [SerializeField]
    private Text _OppName, _playerName;

    [SerializeField]
    private Sprite[] allPics;

    [SerializeField]
    private Image _playerPic, _oppPic;

    /// <summary>
    /// Static, so the opponent picked in Menu is still readable after Main_Run loads.
    /// </summary>
    public static int _randOppPic, _randOppName;

    /// <summary>
    /// Pool of display names for the opponent. StartMultiplayer picks one at random and reads its
    /// length, so entries can be added or removed freely.
    /// </summary>
    public static string[] multiplayerNames = {"YourName", "Elyse",
"Emmy",
"Evan201",
"Finley",
"Gabrielle",
"Giovani",
"Guillermo",
"Henry87",
"Isabela",
"Jacoby",
"Jamie",
"228Jay",
"Jeffery",
"9Joaquin",
"Julianna",
"Kaia",
"Kane45",
"Katelyn",
"Kellen",
"Kian216",
"Konnor",
"Laila",
"Laylah",
"Leona",
"Lilliana",
"Lorenzo",
"Mabel",
"Magnolia",
"Marcel",
"Marlon",
"Maximilian66",
"Messiah57",
"Mina",
"Mustafa",
"Nelson",
"Nora",
"Paisley",
"Phoenix249",
"Ramon",
"Reid159",
"Rory",
"171Ryker",
"Santino",
"Serenity",
"129Skyler",
"Sutton",
"Tessa",
"Trent",
"Valentino",
"69Walker",
"Xavier270",
"Zavier",
"Aaron156",
"Achilles",
"Addisyn",
"Adonis",
"Aiden39",
"Alannah",
"Aleena",
"Alexandria",
"Aliana",
"Amani",
"Anakin",
"Annabelle",
"Arianna",
"147Ashton",
"Beckett",
"Bodhi252",
"Breanna",
"Brodie",
"Cain",
"Cara",
"Cataleya",
"Charlie",
"Coen",
"Courtney",
"Damien90",
"Davion",
"Devin111",
"Dustin270",
"24Elias",
"87Emanuel",
"Emory",
"Evangeline",
"Finn",
"Gael",
"Giovanna",
"204Gunnar",
"81Harrison",
"Hezekiah",
"Isabella",
"Jacqueline",
"120Jayce",
"Jeffrey198",
"Jocelyn",
"Jorge3",
"Julie",
"144Kaiden",
"Kannon",
"Katelynn",
"Kelly",
"Kiara",
"Kora",
"Lailah",
"Layne",
"Leonard",
"Lillianna",
"Louie",
"Maci",
"Magnus",
"Marcelo",
"Marquis",
"Maximiliano234",
"Mia",
"Mira",
"Mya",
"Nevaeh",
"Norah",
"Paola",
"Phoenix",
"Randy",
"15RelatedPost",
"River60",
"Rosa",
"Rylan51",
"Santos",
"39Sergio",
"Skyler12",
"Aspect25",
"Kraken18",
"Bender9",
"Lynch3",
"BigPapa4",
"MadDog9",
"Bowser6",
"ODoyle3",
"Bruise777",
"Psycho999",
"Cannon215",
"Ranger15",
"Clink6",
"Ratchet7",
"Cobra8",
"Reaper5",
"Colt33",
"Rigs213",
"Crank21",
"Ripley20",
"Creep29",
"12Roadkill",
"25Daemon",
"18Ronin",
"9Decay",
"3Rubble",
"4Diablo",
"9Sasquatch",
"6Doom",
"3Scar",
"777Dracula",
"999Shiver",
"215Dragon",
"15Skinner",
"6Fender",
"7SkullCrusher",
"8Fester",
"5Slasher",
"33Fisheye",
"213Steelshot",
"21Flack",
"20Surge",
"29Gargoyle",
"Sythe12",
"Grave25",
"Trip18",
"Gunner9",
"Trooper3",
"Hash4",
"Tweek9",
"Hashtag6",
"Vein3",
"Indominus777",
"Void999",
"Ironclad215",
"Wardon15",
"Killer6",
"Wraith7",
"Knuckles8",
"Zero5",
"32Peoht",
"Doom777",
"Steel1",
"Kevlar3",
"Lightning6",
"Tito9",
"Bullet-Proof8",
"Fire-Bred2",
"Titanium777",
"Hurricane999",
"Ironsides333",
"Iron-Cut264",
"Tempest12",
"IronHeart45",
"SteelForge68",
"Pursuit18",
"SteelFoil87",
"Loch16",
"Golem97",
"Wendigo45",
"Rex12",
"Hydra18",
"Behemoth18",
"1Balrog",
"3Manticore",
"6Gorgon",
"9Basilisk",
"8Minotaur",
"2Leviathan",
"777Cerberus",
"999Mothman",
"333Sylla",
"264Charybdis",
"12Orthros",
"45Baal",
"68Cyclops",
"18Satyr",
"87Azrael",
"16V",
"97Atilla",
"45Darko",
"12Terminator",
"18Conqueror",
"18MadMax",
"Siddhartha",
"Suleiman",
"Thor",
"Napoleon",
"Maximus",
"Khan",
"Geronimo",
"Leon",
"Leonidas",
"Dutch",
"Cyrus",
"Hannibal",
"Dux",
"Mr.Blonde",
"Agrippa",
"JesseJames",
"Matrix1",
"Wracker3",
"Annihilator6",
"Finisher9",
"Wrecker8",
"Destroyer2",
"Overtaker777",
"Clencher999",
"Stabber333",
"Saboteur264",
"Masher12",
"Hitter45",
"Rebel68",
"Crusher18",
"Obliterator87",
"Eliminator16",
"Slammer97",
"Exterminator45",
"Hell-Raiser12",
"Thrasher18",
"Ruiner18",
"Mutant",
"Amazon1",
"Majesty3",
"Anomoly6",
"Malice9",
"Banshee12",
"Mannequin15",
"Belladonna18",
"Minx21",
"Beretta23",
"Mirage22",
"BlackBeauty1",
"Nightmare3",
"Calypso6",
"Nova9",
"Carbon12",
"Pumps15",
"Cascade18",
"Raven21",
"Colada23",
"Resin22",
"Cosma1",
"Riveter3",
"Cougar6",
"Rogue9",
"Countess12",
"Roulette15",
"Enchantress18",
"Shadow21",
"Enigma23",
"Siren22",
"1FemmeFatale",
"3Stiletto",
"6Firecracker",
"9Tattoo",
"12Geisha",
"15T-Back",
"18Goddess",
"21Temperance",
"23HalfPint",
"22Tequila",
"1Harlem",
"3Terror",
"6Heroin",
"9Thunderbird",
"12Infinity",
"15Ultra",
"18Insomnia",
"21Vanity",
"23Ivy",
"22Velvet",
"1Legacy",
"3Vixen",
"6Lithium",
"9Voodoo",
"12Lolita",
"15Wicked",
"18Lotus",
"21Widow",
"23Mademoiselle",
"22Xenon",
"Kahina",
"Teuta",
"Isis",
"Dihya",
"Artemis",
"Nefertiti",
"RunningEagle",
"Atalanta",
"Sekhmet",
"Colestah",
"Athena",
"Ishtar",
"CalamityJane",
"Enyo",
"Ashtart",
"PearlHeart",
"Bellona",
"Juno",
"BelleStarr1",
"WhiteTights3",
"Tanit6",
"HuaMulan9",
"Shieldmaiden12",
"Devi15",
"Boudica18",
"Valkyrie21",
"Selkie23",
"Medb22",
"Cleo1",
"Venus3",
"Fate6",
"Beguile9",
"Deviant12",
"Illusion15",
"Crafty18",
"Variance21",
"Delusion23",
"Deceit22",
"Caprice1",
"Deception3",
"Waylay6",
"Aberr9",
"Myth12",
"Ambush15",
"Variant18",
"Daydream21",
"Feint23",
"Hero22",
"NightTerror",
"Catch-22",
"Villain",
"Figment",
"Puzzler",
"1Daredevil",
"3Virtual",
"6Curio",
"9Mercenary",
"12Chicanery",
"15Prodigy",
"18Voyager",
"21Trick",
"23Breach",
"22Wanderer"};

    /// <summary>
    /// A coroutine, so callers must start it with StartCoroutine. It shows the player's stored
    /// picture and name, picks the opponent, waits, shows the result and then loads Main_Run.
    /// </summary>
    public IEnumerator StartMultiplayer()
    {
        _playerPic.sprite = allPics[PlayerPrefs.GetInt(GameEnums.ProfilePic)];
        _playerName.text = PlayerPrefs.GetString(GameEnums.ProfileName);
        // The int overloads of Random.Range exclude the upper bound, so the picture index is 0 to
        // 9 and the wait below is 3 or 4 seconds.
        _randOppPic = Random.Range(0, 10);
        _randOppName = Random.Range(0, multiplayerNames.Length);
        Debug.Log("randOpp is " + _randOppPic);
        yield return new WaitForSeconds(Random.Range(3, 5));
        // The Animator is disabled first so it stops moving the list and cannot overwrite the
        // position set next.
        opponentList.GetComponent<Animator>().enabled = false;
        opponentList.localPosition = new Vector3(0, 112f, 0);
        // This second assignment replaces the first. Example: _randOppPic 3 gives y = 3 × 224 +
        // 112 = 784.
        opponentList.localPosition = new Vector3(0, (_randOppPic * 224) + 112, 0);
        _OppName.text = multiplayerNames[_randOppName];
        yield return new WaitForSeconds(2f);
        Debug.Log("Go In game");
        // Loaded 2 seconds after the opponent name is shown. The picks stay in the static fields
        // for the next scene to read.
        SceneManager.LoadScene("Main_Run");
    }
}
