using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 17-25 of JOBS.md (the run's modes, pages and effects), played through the scenes the
/// example builds, then the rules they rest on: unlocking, gift indexes, the after-run buttons.
/// </summary>
public class ModeTests
{
    // ---- helpers ----

    /// <summary>Moves a bike along z, keeping its lane and height (to reach a distance fast).</summary>
    static void MoveAhead(BikeControl bike, float z)
    {
        Vector3 position = bike.transform.position;
        bike.transform.position = new Vector3(position.x, position.y, z);
    }

    /// <summary>
    /// Crashes the player as a run does: a clone of the scene's "Rock" obstacle (tagged Danger2,
    /// solid) is put in the player's lane 6 m ahead and the bike rides into it.
    /// </summary>
    static void CrashIntoRock()
    {
        Vector3 ahead = Play.Bike.transform.position + new Vector3(0, 1, 6);
        Object.Instantiate(GameObject.Find("Rock"), ahead, Quaternion.identity);
        Play.Wait(0.5f);
    }

    /// <summary>An endless run that crashed and whose continue countdown ran out: the result page.</summary>
    static void RunUntilResultPage()
    {
        Play.Run(GameMode.endless);
        CrashIntoRock();
        // The continue page opens 1 s after the crash; its 4 s countdown and 2 s of grace, then
        // the result page.
        Play.Wait(1f);
        Assert.NotNull(Play.Find<Button>("Continue"));
        Play.Wait(6f);
        Assert.NotNull(Play.Find<Button>("Video"));
    }

    /// <summary>Challenge 0 ("reach 300 m") run to its victory.</summary>
    static void WinChallengeZero()
    {
        Play.Run(GameMode.challenge, 0);
        // Moved ahead instead of riding the 300 m (about 65 s): z 1005 is 302 m.
        MoveAhead(Play.Bike, 1005);
        // ValidateScore checks once a second.
        Play.Wait(1.1f);
    }

    /// <summary>Starts a race as Play.Run does, through the matching page and the countdown.</summary>
    static void StartRace()
    {
        Play.Run(GameMode.multiplay);
        Assert.False(GameManager.isPause);
    }

    static float MarkerX(string name)
    {
        return GameObject.Find(name).transform.localPosition.x;
    }

    /// <summary>Waits (as a player reading the screen) until the tutorial's prompt shows.</summary>
    static Text WaitForHelpText(string text)
    {
        Text help = Play.Find<Text>("HelpText");
        for (int i = 0; i < 60 && help.text != text; i++)
        {
            Play.Wait(0.25f);
        }
        Assert.Equal(text, help.text);
        return help;
    }

    static void AnswerPrompt(string prompt, string swipe)
    {
        Text help = WaitForHelpText(prompt);
        Assert.Equal(0f, Play.Bike._speed);
        Play.Do("swipe " + swipe);
        Play.Wait(1.2f);
        Assert.Equal(string.Empty, help.text);
        Assert.True(Play.Bike._speed > 0, "the bike rides on after " + prompt);
    }

    // ---- one test per job ----

    [Fact]
    public void Job17_PauseResume()
    {
        Play.Run(GameMode.endless);
        Play.Click("Pause");
        Assert.True(GameManager.isPause);
        float z = Play.Bike.transform.position.z;
        Play.Wait(1f);
        Assert.Equal(z, Play.Bike.transform.position.z);
        Play.Click("Resume");
        Assert.False(GameManager.isPause);
        Assert.NotNull(Play.Find<Button>("Pause"));
        Play.Wait(1f);
        Assert.True(Play.Bike.transform.position.z > z + 10);
    }

    [Theory]
    [InlineData("Retry", 4)]
    [InlineData("Menu", 0)]
    public void Job18_AfterRun(string button, int page)
    {
        RunUntilResultPage();
        Play.Click(button);
        Play.Wait(0.2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(page, UIHandler.StartPageIndex);
        Assert.NotNull(GameObject.Find("Page" + page));
        Assert.Null(GameObject.Find("Page" + (4 - page)));
    }

    [Fact]
    public void Job19_ChallengeVictory()
    {
        Play.Run(GameMode.challenge, 0);
        // The target text shown before play (its panel closes 4 s in) and the status checked
        // each second.
        Assert.Equal("Reach X 300 Meters", UIHandler.Instance._challDetail.text);
        Text status = Play.Find<Text>("TargetDetail");
        string left = status.text;
        Assert.StartsWith("Reach X ", left);
        Play.Wait(1f);
        Assert.NotEqual(left, status.text);
        int coins = GameManager.coinsCollected;
        MoveAhead(Play.Bike, 1005);
        Play.Wait(1.1f);
        Assert.True(GameManager.Instance.LevelFinished);
        Assert.True(GameManager.isPause);
        Assert.True(Play.Bike._playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Victory"));
        Assert.Equal(180f, Play.Bike.transform.eulerAngles.y, 1);
        Assert.Equal(coins + 70, GameManager.coinsCollected);
        Assert.Equal(2, ChallengesHandler.unlockedChallenges);
        Assert.Equal(2, PlayerPrefs.GetInt(GameEnums.challangesCompleted));
        // The level-complete page opens 4 s later.
        Assert.Null(Play.Find<Button>("Next"));
        Play.Wait(4f);
        Assert.NotNull(Play.Find<Button>("Next"));
        Assert.Equal("Distance: " + GameManager.Instance.distance + " Meters", Play.Find<Text>("CompleteDistance").text);
    }

    [Fact]
    public void Job20_Tutorial()
    {
        Play.Start(tutorialDone: false);
        Play.Click("Play");
        Assert.Equal(GameMode.help, GameManager._mode);
        GameManager tutorial = GameManager.Instance;
        AnswerPrompt("Swipe Right", "right");
        Assert.Equal(4f, Play.Bike.transform.position.x);
        AnswerPrompt("Swipe up to jump", "up");
        AnswerPrompt("Swipe down to slide", "down");
        AnswerPrompt("Swipe up to jump", "up");
        AnswerPrompt("Swipe down to slide", "down");
        WaitForHelpText("Good luck!");
        Assert.Equal(0, PlayerPrefs.GetInt(GameEnums.helpShowed));
        Play.Wait(2.1f);
        Assert.NotNull(GameObject.Find("HelpFinishPopup"));
        Assert.Equal(1, PlayerPrefs.GetInt(GameEnums.helpShowed));
        Play.Click("HelpOk");
        Assert.Equal("Main_Run", SceneManager.GetActiveScene().name);
        Assert.NotSame(tutorial, GameManager.Instance);
        Assert.NotEqual(GameMode.help, GameManager._mode);
        Assert.Null(GameObject.Find("HelpUI"));
    }

    [Theory]
    [InlineData("Bike_Main", "YOU WON", "PlayerPoint", "OpponentPoint")]
    [InlineData("Bike_AI", "OPPONENT WON", "OpponentPoint", "PlayerPoint")]
    public void Job21_Multiplayer(string finisher, string winner, string winnerMarker, string otherMarker)
    {
        StartRace();
        BikeControl ai = Play.Find<BikeControl>("Bike_AI");
        Assert.True(ai._playerAnimator.gameObject.activeInHierarchy, "the opponent's animations play on a hidden rider");
        float aiZ = ai.transform.position.z;
        float playerMarker = MarkerX("PlayerPoint");
        float opponentMarker = MarkerX("OpponentPoint");
        Play.Wait(2f);
        Assert.True(ai.transform.position.z > aiZ + 30, "the opponent rides");
        Assert.True(MarkerX("PlayerPoint") > playerMarker);
        Assert.True(MarkerX("OpponentPoint") > opponentMarker);
        int finish = new[] { 500, 800, 1000 }[GameManager.distanceIndex];
        // Moved ahead to the finish instead of riding 500 to 1000 m.
        MoveAhead(Play.Find<BikeControl>(finisher), finish / 0.3f + 5);
        Play.Wait(1.2f);
        Assert.True(GameManager.isPause);
        Assert.Equal(winner, Play.Find<Text>("RaceWinner").text);
        Assert.True(MarkerX(winnerMarker) >= 300);
        Assert.True(MarkerX(otherMarker) < 300);
    }

    [Fact]
    public void Job22_SkyAndDistance()
    {
        Play.Run(GameMode.endless);
        // The scene's NightTrigger (on a track section) moved into the player's way.
        GameObject night = GameObject.FindGameObjectsWithTag("NightTrigger")[0];
        night.transform.position = Play.Bike.transform.position + new Vector3(0, 1, 5);
        Play.Wait(1f);
        Color tint = RenderSettings.skybox.GetColor("_Tint");
        Assert.NotEqual(Color.white, tint);
        Assert.Equal(tint, RenderSettings.fogColor);
        Assert.Equal(tint, Play.Find<Light>("Directional Light").color);
        GameManager.Instance.SetDayMode();
        Play.Wait(1f);
        Color day = RenderSettings.skybox.GetColor("_Tint");
        Assert.True(day.r + day.g + day.b > tint.r + tint.g + tint.b, "the sky goes back toward white");
        Assert.Equal(day, RenderSettings.fogColor);

        // The HUD shows the distance at each once-a-second tick, and only then.
        Text hud = Play.Find<Text>("DistanceText");
        string shown = hud.text;
        for (int i = 0; i < 70 && hud.text == shown; i++)
        {
            Play.Wait(1f / 60f);
        }
        Assert.Equal(GameManager.Instance.distance.ToString(), hud.text);
        shown = hud.text;
        Play.Wait(0.5f);
        Assert.Equal(shown, hud.text);
        Assert.NotEqual(shown, GameManager.Instance.distance.ToString());
        Play.Wait(0.55f);
        Assert.NotEqual(shown, hud.text);

        // Moved ahead to just before 500 m (distance = round(z * 0.3)).
        MoveAhead(Play.Bike, 1665.2f);
        Play.Wait(0.1f);
        Text banner = Play.Find<Text>("MetersBanner");
        Animator bannerAnimator = banner.GetComponent<Animator>();
        Assert.Equal("500 Meters", banner.text);
        Assert.True(bannerAnimator.enabled);
        Play.Wait(1.2f);
        Assert.True(bannerAnimator.enabled);
        Play.Wait(0.4f);
        Assert.False(bannerAnimator.enabled);
        Assert.Equal(string.Empty, banner.text);
    }

    [Fact]
    public void Job23_WatchVideo()
    {
        RunUntilResultPage();
        int coins = PlayerPrefs.GetInt(GameEnums.totalCoins);
        Play.Click("Video");
        Assert.Equal(coins + 500, PlayerPrefs.GetInt(GameEnums.totalCoins));
    }

    [Fact]
    public void Job24_GiftButtons()
    {
        Play.Run(GameMode.endless);
        UIHandler.Instance.ShowGiftButton(1);
        UIHandler.Instance.ShowGiftButtonChMode(2);
        Assert.Null(GameObject.Find("Gift1"));
        Assert.NotNull(GameObject.Find("Gift2"));
        Assert.Null(GameObject.Find("Gift3"));
        Assert.Null(GameObject.Find("ChallengeGift1"));
        Assert.Null(GameObject.Find("ChallengeGift2"));
        Assert.NotNull(GameObject.Find("ChallengeGift3"));
    }

    [Fact]
    public void Job25_Effects()
    {
        Play.Run(GameMode.endless);

        // ExplosionsLightCurves: a blast clone, as PlayerBooster makes one; its light follows
        // EaseInOut(0, 0, 1, 1) from when it is enabled.
        GameObject blast = Object.Instantiate(GameManager.Instance.blastEffect.gameObject, Vector3.zero, Quaternion.identity);
        Light flash = blast.GetComponent<Light>();
        Assert.Equal(0f, flash.intensity);
        Play.Wait(0.5f);
        Assert.InRange(flash.intensity, 0.4f, 0.6f);
        Play.Wait(0.6f);
        Assert.Equal(1f, flash.intensity, 3);

        // CamFollowSimple: the map camera sits at the player + offset and moves toward a new one
        // at its speed.
        Transform map = GameObject.Find("MapCamera").transform;
        CamFollowSimple follow = map.GetComponent<CamFollowSimple>();
        Assert.Equal(Play.Bike.transform.position + follow.offset, map.position);
        follow.SetOffsetZ(-20);
        Play.Wait(0.1f);
        float gap = map.position.z - Play.Bike.transform.position.z;
        Assert.InRange(gap, -19f, -0.5f);
        Play.Wait(1.5f);
        Assert.Equal(Play.Bike.transform.position + new Vector3(0, 30, -20), map.position);

        // SpecialTrack.CreateCoins: three rows of 8 coins, at x 0, -4 and 4.
        SpecialTrack special = Object.FindObjectOfType<SpecialTrack>();
        HashSet<GameObject> before = new HashSet<GameObject>(GameObject.FindGameObjectsWithTag("Coin"));
        special.CreateCoins();
        List<GameObject> made = new List<GameObject>(GameObject.FindGameObjectsWithTag("Coin"));
        made.RemoveAll(before.Contains);
        Assert.Equal(24, made.Count);
        for (int x = -4; x <= 4; x += 4)
        {
            Assert.Equal(8, made.FindAll(coin => Mathf.Approximately(coin.transform.position.x, x)).Count);
        }

        // BikeCharecter.SlideFinished: the Slide state (0.8 s) ends the slide.
        Play.Do("swipe down");
        Assert.True(Play.Bike.isSliding);
        Play.Wait(1f);
        Assert.False(Play.Bike.isSliding);

        // JumpEndedEvent: the Jump state (0.9 s) ends with the original speed again (a section
        // placed has raised it meanwhile).
        Assert.NotEqual(Play.Bike._orgSpeed, Play.Bike._speed);
        Play.Do("swipe up");
        Assert.True(Play.Bike.isJumping);
        Play.Wait(1f);
        Assert.Equal(Play.Bike._orgSpeed, Play.Bike._speed);
    }

    // ---- the rules the jobs rest on ----

    [Fact]
    public void FinishingAnOlderChallenge_UnlocksNothing()
    {
        Play.Run(GameMode.challenge, 0);
        // Three open, as the menu's ChallengesHandler.Start loads them from the saved count.
        ChallengesHandler.unlockedChallenges = 3;
        MoveAhead(Play.Bike, 1005);
        Play.Wait(1.1f);
        Assert.True(GameManager.Instance.LevelFinished);
        Assert.Equal(3, ChallengesHandler.unlockedChallenges);
        Assert.Equal(3, PlayerPrefs.GetInt(GameEnums.challangesCompleted));
    }

    [Fact]
    public void GiftIndexPastTheEnd_HidesAll()
    {
        Play.Run(GameMode.endless);
        UIHandler.Instance.ShowGiftButton(3);
        UIHandler.Instance.ShowGiftButtonChMode(3);
        foreach (string gift in new[] { "Gift1", "Gift2", "Gift3", "ChallengeGift1", "ChallengeGift2", "ChallengeGift3" })
        {
            Assert.Null(GameObject.Find(gift));
        }
    }

    [Fact]
    public void NextChallenge_OpensTheFollowingChallenge()
    {
        WinChallengeZero();
        Play.Wait(4f);
        Play.Click("Next");
        Play.Wait(0.2f);
        Assert.Equal(1, ChallengesHandler.currentChallenge);
        Assert.NotNull(GameObject.Find("Page4"));
        Play.Click("Go");
        Play.Wait(0.2f);
        Assert.Equal("Main_Run", SceneManager.GetActiveScene().name);
        Assert.Same(TrackCreator.Instance.themsList.roadTheme, TrackCreator.Instance._currentTheme);
    }

    [Theory]
    [InlineData("_stoppages", -4, 0.5f, "jumps")]
    [InlineData("_slideStops", -4, 0.5f, "slides")]
    [InlineData("trainObjects", 4, 2, "steers")]
    public void Race_OpponentReactsToWhatItsRaySees(string prefabs, int x, float y, string reaction)
    {
        StartRace();
        BikeControl ai = Play.Find<BikeControl>("Bike_AI");
        // TrainsCreator's own prefab, placed as it places them (barriers at x -4 span the lanes),
        // 9 m ahead of the opponent: inside its 10 m ray.
        GameObject prefab = Play.Field<GameObject[]>(TrainsCreator.Instance, prefabs)[0];
        Object.Instantiate(prefab, new Vector3(x, y, ai.transform.position.z + 9), Quaternion.identity);
        Play.Wait(0.2f);
        bool reacted = reaction == "jumps" ? ai.isJumping : reaction == "slides" ? ai.isSliding : ai.transform.position.x < 4;
        Assert.True(reacted, "the opponent " + reaction);
    }

    [Fact]
    public void Race_CrashedBikeIsPutBackAfterFourSecondsWithAShield()
    {
        StartRace();
        CrashIntoRock();
        Text reset = Play.Find<Text>("ResetText");
        Assert.Equal("PLAYER RESETTING", reset.text);
        float z = Play.Bike.transform.position.z;
        Play.Wait(3.2f);
        Assert.Equal("PLAYER RESETTING", reset.text);
        Play.Wait(0.8f);
        Assert.Equal(string.Empty, reset.text);
        Assert.True(Play.Bike.boosterOn, "shield on");
        Assert.True(Play.Bike.transform.position.z > z);
        Play.Wait(3.5f);
        Assert.True(Play.Bike.boosterOn, "shield still on");
        Play.Wait(0.6f);
        Assert.False(Play.Bike.boosterOn);
    }
}
