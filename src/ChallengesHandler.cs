/*
 * Runs challenge mode in one of two roles chosen by IsInGame. On the menu it numbers the challenge
 * buttons, dims those at or past the unlocked count read from PlayerPrefs, turns a button into an
 * index into _challanges and loads Main_Run. In game, ShowTargetDetails reads the chosen
 * ChallangeData, writes the goal text, sums the counted targets and schedules once-a-second
 * validators that show what is left and call EvaluateAll. EvaluateAll ends the run when every
 * target is met, stops the validators and saves the unlocked count. The static currentChallenge
 * and unlockedChallenges carry the choice and progress across the scene load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChallengesHandler : MonoBehaviour
{
    /// <summary>
    /// Indexed by currentChallenge throughout this class and by Destroyer.
    /// </summary>
    public ChallangeData[] _challanges;
    [SerializeField] Text timerTxt, detailsTxt,ingameDetail, detailTitle;
    [SerializeField] GameObject DetailPop;
    /// <summary>
    /// A count, not an index: with 3, indices 0 to 2 are playable. Being static, it survives the
    /// scene load, and PlayerPrefs keeps it between sessions.
    /// </summary>
    public static int unlockedChallenges;

   

    public static ChallengesHandler Instance;
   public static int currentChallenge = 0;
    [SerializeField] bool LevelTesting;
    [SerializeField] int testLevel;
    Button[] chButtons;
    [SerializeField] GameObject challengesPanel;
    /// <summary>
    /// False for the menu instance, which needs challengesPanel, chButtons and DetailPop; true for
    /// the in-game instance, which skips all button work.
    /// </summary>
    [SerializeField] bool IsInGame;

    /// <summary>
    /// Button last accepted by SelectChallenge; StartChallenge derives the index from it again.
    /// </summary>
    Transform challengeSlide;

    [SerializeField] GameObject completeEffect;

 

    /// <summary>
    /// Target Data for The Challenge
    /// </summary>
    public List<int> currentCollectables = new List<int> ();
    public List<int> currentCollectableCounts = new List<int> ();

    [SerializeField] Image challengeProgress;
    
    
    /// <summary>
    /// Buttons are gathered here because OnEnable and Start both iterate chButtons, and Awake runs
    /// before either.
    /// </summary>
    void Awake()
    {
       
        Instance = this;

        if(LevelTesting)
        {
            currentChallenge = testLevel;

        }


        if (!IsInGame)
        {
            chButtons = challengesPanel.GetComponentsInChildren<Button>();
           
        }
       
    }

    private void Start()
    {
        if (!IsInGame)
        {
            // Defaults to 1 when nothing is saved, so a new player starts with the first challenge
            // open.
            unlockedChallenges = PlayerPrefs.GetInt(GameEnums.challangesCompleted, 1);
            
            DetailPop.SetActive(false);
            Debug.Log("btns " + chButtons.Length);
            for(int i=0; i<chButtons.Length; i++)
            {
                chButtons[i].GetComponentInChildren<Text>().text = "" + (i + 1);

            }
            RefreshVisualButtons();

            // Scrolls the panel up 100 units per unlocked challenge; 3 unlocked moves it 300
            // units.
            challengesPanel.transform.localPosition += Vector3.up * unlockedChallenges * 100;
        }
    }

    private void OnEnable()
    {
        RefreshVisualButtons();
    }

    /// <summary>
    /// Resets every button to full alpha, then dims those from index unlockedChallenges on to 0.5;
    /// with 3 unlocked, buttons 0 to 2 stay bright. Buttons stay interactable because
    /// SelectChallenge reads the alpha as the lock state.
    /// </summary>
    void RefreshVisualButtons()
    {
        if (IsInGame)
            return;

        var availableAlpha = 1f;
        var unavailableAlpha = 0.5f;

        for (int i = 0; i < chButtons.Length; i++)
        {
            chButtons[i].interactable = true;
            var image = chButtons[i].GetComponent<Image>();
            var color = image.color;
            color.a = availableAlpha;
            image.color = color;
        }

        for (int i = unlockedChallenges; i < chButtons.Length; i++)
        {
            var image = chButtons[i].GetComponent<Image>();
            var color = image.color;
            color.a = unavailableAlpha;
            image.color = color;
            
        }        
    }

    public void SelectChallenge(Transform tr)
    {
        
        Image image = tr.GetComponent<Image>();
        
        // Alpha below 1 is the dimmed state from RefreshVisualButtons, so this is the lock test.
        if (image.color.a < 1)
        {
            // Locked challenge: offer to unlock it
            if (AdManager.instance)
                AdManager.instance.BuyItem(2, true, gameObject);

            return;
        }

        challengeSlide = tr;
        // Same index as StartChallenge: one leading non-button child and nine buttons per page.
        currentChallenge = tr.GetSiblingIndex() - 1 + tr.parent.GetSiblingIndex() * 9;
        
        
        if (_challanges[currentChallenge].taregetScore > 0)
        {
            detailsTxt.text = "Reach " + _challanges[currentChallenge].taregetScore + " meters";
           
        }

        UIHandler.Instance.ShowPage(4);
    }

    public void CloseDetail()
    {
        DetailPop.SetActive(false);
    }
    public void StartChallenge()
    {
        Transform tr = challengeSlide;
        
        // Without a prior SelectChallenge this is null and currentChallenge keeps its earlier or
        // testLevel value.
        if (tr)
        {
            Debug.Log("tr" + tr.name);
            // A button at sibling index 3 on the page at sibling index 1 gives 3 - 1 + 9 = 11.
            currentChallenge = tr.GetSiblingIndex() -1+ tr.parent.GetSiblingIndex() * 9;
            Debug.Log("" + tr.GetSiblingIndex() + " " + tr.parent.GetSiblingIndex());
            
        }
        Debug.Log("currentChallenge "+currentChallenge + " unlockedChallenges " + unlockedChallenges);


        // unlockedChallenges is a count, so the index equal to it is the first locked one.
        if (currentChallenge >= unlockedChallenges)
            return;
        
        SceneManager.LoadScene("Main_Run");
    }
    /// <summary>
    /// Sets up the run for currentChallenge. Each matching branch overwrites _challDetail, so the
    /// last non-zero target kind decides the text. Validators start after one second and repeat
    /// every second until EvaluateAll cancels them.
    /// </summary>
    public void ShowTargetDetails()
    {
        Debug.Log("ShowTargetDetails " + currentChallenge);
        UIHandler.Instance.ingameDetail.enabled = true;
        UIHandler.Instance._targetCollectedProgress.enabled = true;
        // Reset first because the sum lives in the shared ChallangeData and the += steps below
        // would otherwise add onto the previous run's total.
        _challanges[currentChallenge].totalTargetsCollection = 0;
       

        if (_challanges[currentChallenge].taregetScore > 0)
        {
            InvokeRepeating("ValidateScore", 1f, 1f);
            if (UIHandler.Instance._challDetail)
            {
                UIHandler.Instance._challDetail.text = "Reach X " + _challanges[currentChallenge].taregetScore+ " Meters";
                
            }
        }

        if (_challanges[currentChallenge].targetCollection1 > 0)
        {
            if (UIHandler.Instance._challDetail)
            {
                UIHandler.Instance._challDetail.text = "Collect X " + _challanges[currentChallenge].targetCollection1 + "";
            }
            _challanges[currentChallenge].totalTargetsCollection += _challanges[currentChallenge].targetCollection1;
        }

        if (_challanges[currentChallenge].targetCollection2 > 0)
        {
            if (UIHandler.Instance._challDetail)
            {
                UIHandler.Instance._challDetail.text = "Collect X " + _challanges[currentChallenge].targetCollection2 + "";
            }
            _challanges[currentChallenge].totalTargetsCollection += _challanges[currentChallenge].targetCollection2;
        }


        if (_challanges[currentChallenge].targetCollection3 > 0)
        {
            if (UIHandler.Instance._challDetail)
            {
                UIHandler.Instance._challDetail.text = "Collect X " + _challanges[currentChallenge].targetCollection3 + "";
            }
            _challanges[currentChallenge].totalTargetsCollection += _challanges[currentChallenge].targetCollection3;
        }

        // This check sees only the collection sum, because trains and slides are added after it;
        // targets 5 and 3 give "Collect X 8".
        if (_challanges[currentChallenge].totalTargetsCollection > 0)
        {
            UIHandler.Instance._challDetail.text = "Collect X " + _challanges[currentChallenge].totalTargetsCollection + "";
            InvokeRepeating("ValidateAllTargets", 1f, 1f);
        }

        

        if (_challanges[currentChallenge].targetTrainsCrossed > 0)
        {
            InvokeRepeating("ValidateJumps", 1f, 1f);

            Debug.Log(" GetThemeIndex "+ TrackCreator.Instance.GetThemeIndex());
            if (UIHandler.Instance._challDetail)
            {
                UIHandler.Instance._challDetail.text = "Escape X " + _challanges[currentChallenge].targetTrainsCrossed + ((TrackCreator.Instance.GetThemeIndex() == 0) ?  " Trains" : " Vehicles");
                
            }
            // Trains and slides also join the total, and their validators call ValidateAllTargets,
            // so the progress bar covers them too.
            _challanges[currentChallenge].totalTargetsCollection += _challanges[currentChallenge].targetTrainsCrossed;
        }


        if (_challanges[currentChallenge].targetSlides > 0)
        {
            InvokeRepeating("ValidateSlides", 1f, 1f);
            if (UIHandler.Instance._challDetail)
            {
                UIHandler.Instance._challDetail.text = "Slide X " + _challanges[currentChallenge].targetSlides + "";
                
            }
            _challanges[currentChallenge].totalTargetsCollection += _challanges[currentChallenge].targetSlides;
        }


    }

    /// <summary>
    /// Counts how many of the three collection slots have a target above zero (0 to 3), not their
    /// amounts.
    /// </summary>
    public int totalTargets()
    {
        int temp = 0;
        if (_challanges[currentChallenge].targetCollection1 > 0)
        {
            temp++;

        }


        if (_challanges[currentChallenge].targetCollection2 > 0)
        {
            temp++;

        }


        if (_challanges[currentChallenge].targetCollection3 > 0)
        {
            temp++;

        }
        return temp;
    }
    void ValidateScore()
    {
        UIHandler.Instance.ingameDetail.text = "Reach X " + (_challanges[currentChallenge].taregetScore - GameManager.Instance.distance) + " more";
        EvaluateAll();
    }
    void ValidateJumps()
    {
        ValidateAllTargets();
        UIHandler.Instance.ingameDetail.text = "Escape X " + (_challanges[currentChallenge].targetTrainsCrossed - GameManager.Instance.trainsCrossed) + " more";
    }
    void ValidateSlides()
    {
        ValidateAllTargets();
        UIHandler.Instance.ingameDetail.text = "Slide X " + (_challanges[currentChallenge].targetSlides - GameManager.Instance.slides) + " more";
    }
    void ValidateTarget1()
    {
        UIHandler.Instance.ingameDetail.text = "Collect X " + (_challanges[currentChallenge].targetCollection1 - GameManager.Instance.target1Collected) + " fuel";
        EvaluateAll();
    }
    void ValidateTarget2()
    {
        UIHandler.Instance.ingameDetail.text = "Collect X " + (_challanges[currentChallenge].targetCollection2 - GameManager.Instance.target2Collected) + " more";
        EvaluateAll();
    }
    void ValidateTarget3()
    {
        UIHandler.Instance.ingameDetail.text = "Collect X " + (_challanges[currentChallenge].targetCollection3 - GameManager.Instance.target3Collected) + " more";
        EvaluateAll();
    }
    /// <summary>
    /// Shows targets left and fills the bar with collected over total; 4 of 8 gives 0.5.
    /// </summary>
    void ValidateAllTargets()
    {
        UIHandler.Instance.ingameDetail.text = "Collect X " + (_challanges[currentChallenge].totalTargetsCollection - GameManager.Instance.totalTargetsCollected) + " ";
        float progress = (float)GameManager.Instance.totalTargetsCollected / _challanges[currentChallenge].totalTargetsCollection;
            UIHandler.Instance._targetCollectedProgress.fillAmount = progress;
        EvaluateAll();
    }



    /// <summary>
    /// All four counters must reach their targets; a zero target is met once its counter is 0 or
    /// more, so only the kinds the challenge sets constrain completion.
    /// </summary>
    void EvaluateAll()
    {
        if(GameManager.Instance.distance >= _challanges[currentChallenge].taregetScore
            && GameManager.Instance.trainsCrossed>=_challanges[currentChallenge].targetTrainsCrossed
            && GameManager.Instance.slides >= _challanges[currentChallenge].targetSlides
            && GameManager.Instance.totalTargetsCollected >= _challanges[currentChallenge].totalTargetsCollection)
        {
            Debug.Log("Level Complete");

            GameManager.Instance.PlayerVictory();
            SoundManager.obj.StopBgM();
            SoundManager.obj.PlaySource3Clip(5, 0f, " no char sound");
            
            // Each completion adds a fixed 70 coins, before ShowScores saves the run's coins.
            GameManager.coinsCollected += 70;
            UIHandler.Instance.ShowPage(2, 4f);
            UIHandler.Instance.ShowScores();
            if (completeEffect)
            {
                completeEffect.SetActive(true);
            }
            // Pauses and cancels every validator by the names used in InvokeRepeating, so no later
            // tick reaches EvaluateAll again.
            GameManager.isPause = true;
            CancelInvoke("ValidateScore");
            CancelInvoke("ValidateJumps");
            CancelInvoke("ValidateSlides");
            CancelInvoke("ValidateTarget1");
            CancelInvoke("ValidateTarget2");
            CancelInvoke("ValidateTarget3");
            CancelInvoke("ValidateAllTargets");
            // Only beating the newest open challenge unlocks another: with 3 unlocked, finishing
            // index 2 raises the count to 4, while replaying index 1 leaves it at 3.
            if (currentChallenge >= unlockedChallenges - 1)
            {
                unlockedChallenges++;
            }

            PlayerPrefs.SetInt(GameEnums.challangesCompleted, unlockedChallenges);

            TrainsCreator.Instance.StopAndDestroyAllTrains();
        }
    }

    /// <summary>
    /// A menu instance redraws its buttons at once; an in-game instance returns early from
    /// RefreshVisualButtons.
    /// </summary>
    public static void UnlockAllChallenges()
    {
        unlockedChallenges = 50;
        PlayerPrefs.SetInt(GameEnums.challangesCompleted, unlockedChallenges);
        if (Instance)
            Instance.RefreshVisualButtons();
    }
}

/// <summary>
/// Targets for one challenge, set per element of _challanges; a zero target means that kind isn't
/// required, and totalTargetsCollection is rebuilt by ShowTargetDetails.
/// </summary>
[System.Serializable]
public class ChallangeData
{
    public int timeToSurvive;
    public int taregetScore;
    public int targetSlides;
    public int targetTrainsCrossed;
    public int targetCollection1;
    public int targetCollection2;
    public int targetCollection3;

    [Header("total Collectable")]
    public int totalTargetsCollection;
    public CollectableEnum _collect1;
    public CollectableEnum _collect2;
    public CollectableEnum _collect3;

    [Space]
    [Header("Theme")]
    public themeType _theme;
    public Difficulty _difficulty = Difficulty.medium;

   
}
