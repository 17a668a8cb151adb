using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 9-16 of JOBS.md (the Main_Run scene) through the first commit's code as the program joins
/// it, then the rules those jobs rest on. Objects a job needs in the bike's path are clones of the
/// scene's own prefabs (TrainsCreator's fields), placed in front of the bike.
/// </summary>
public class RunTests
{
    const float Frame = 1f / 60f;

    // ---- helpers ----

    /// <summary>Goes to the run the way Play.Run does, up to Go, with every challenge open (job 6).</summary>
    static void Go(int challenge, int seed = 1)
    {
        Play.Start(true, seed);
        ChallengesHandler.UnlockAllChallenges();
        Play.Click("Challenges");
        Play.Click("Challenge" + (challenge + 1));
        Play.Click("Go");
    }

    static void RunChallenge(int challenge, int seed = 1)
    {
        Go(challenge, seed);
        Play.Wait(4f);
    }

    /// <summary>One of TrainsCreator's prefabs, by field name.</summary>
    static GameObject Prefab(string field)
    {
        return Play.Field<GameObject>(TrainsCreator.Instance, field);
    }

    /// <summary>A clone of the prefab placed ahead of the bike, the way TrainsCreator places it.</summary>
    static GameObject Ahead(GameObject prefab, float x, float y, float ahead)
    {
        Vector3 bike = Play.Bike.transform.position;
        return UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, bike.z + ahead), Quaternion.identity);
    }

    /// <summary>A barrier across the three lanes (TrainsCreator.AddStopage: x -4, 0.8 up).</summary>
    static GameObject Barrier(float ahead)
    {
        return Ahead(Play.Field<GameObject[]>(TrainsCreator.Instance, "_stoppages")[0], -4, 0.8f, ahead);
    }

    /// <summary>Moves the bike just past the section it must pass, one frame a section, and lists the sets placed.</summary>
    static List<int> DriveSections(int count)
    {
        List<int> sets = new List<int>();
        for (int i = 0; i < count; i++)
        {
            Play.Bike.transform.position = new Vector3(0, 0, TrackCreator.Instance.currentTrack.position.z + 1);
            Play.Wait(Frame);
            sets.Add(TrackCreator.Instance.currentSet);
        }
        return sets;
    }

    // ---- jobs 9-16 ----

    /// <summary>GameManager.countDown: 3, 2, 1, GO a second apart, play at 3.5 s, swim pose on water.</summary>
    [Theory]
    [InlineData(0, "Run", "Swim")]
    [InlineData(4, "Swim", "Run")]
    public void Job09_Countdown(int challenge, string pose, string otherPose)
    {
        Go(challenge);
        Text countDown = Play.Find<Text>("CountDown");
        Animator rider = Play.Bike._playerAnimator;
        Assert.Equal("3", countDown.text);
        Play.Wait(1f);
        Assert.Equal("2", countDown.text);
        Play.Wait(1f);
        Assert.Equal("1", countDown.text);
        Play.Wait(1f);
        Assert.Equal("GO", countDown.text);
        Assert.True(GameManager.isPause);
        Assert.True(rider.GetBool(pose));
        Assert.False(rider.GetBool(otherPose));
        Play.Wait(0.5f);
        Assert.False(GameManager.isPause);
        Assert.Equal(string.Empty, countDown.text);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>JumpSliderControl turns swipes into BikeControl.MoveRight and JumpPlayer.</summary>
    [Fact]
    public void Job10_Steering()
    {
        Play.Run(GameMode.endless);
        BikeControl bike = Play.Bike;
        Play.Do("swipe right");
        Play.Wait(0.4f);
        Assert.Equal(4f, bike.transform.position.x);

        Play.Do("swipe up");
        float top = 0;
        for (int i = 0; i < 70; i++)
        {
            Play.Wait(Frame);
            top = Mathf.Max(top, bike.transform.position.y);
        }
        Assert.True(top > 3, "the jump reached only y " + top);
        Assert.True(Mathf.Abs(bike.transform.position.y) < 0.01f, "the bike did not land: y " + bike.transform.position.y);
        Assert.True(bike.isGrounded);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>TrackCreator.Update moves a section ahead when the bike passes one; the challenge's theme picks the set.</summary>
    [Fact]
    public void Job11_EndlessCourse()
    {
        RunChallenge(1);
        TrackCreator track = TrackCreator.Instance;
        int loop = track.trackLoop;
        float passed = track.currentTrack.position.z;
        float speed = Play.Bike._speed;

        DriveSections(1);

        Assert.Equal(loop + 1, track.trackLoop);
        Assert.Equal(passed + 336, track.currentTrack.position.z);
        Assert.StartsWith("Road_", track.currentTrack.name);
        Assert.Equal(speed + 1.1f, Play.Bike._speed, 3);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>TrainsCreator spawns parked and moving trains with their shells; Destroyer removes what falls behind.</summary>
    [Fact]
    public void Job12_Traffic()
    {
        Play.Run(GameMode.endless);
        TrainMovement moving = null;
        for (int i = 0; i < 12 && !moving; i++)
        {
            Play.Wait(0.5f);
            moving = Array.Find(UnityEngine.Object.FindObjectsOfType<TrainMovement>(), t => t.name == "Train(Clone)");
        }
        Assert.True(moving, "no moving train was spawned");
        TrainMovement parked = Play.Find<TrainMovement>("TrainParked(Clone)");
        Assert.True(parked, "no parked train was spawned");
        Assert.Equal(4, parked.GetComponentsInChildren<SnakeShell>().Length);
        Assert.Equal(moving.GetComponent<SnakeControler>().totalShells, moving.GetComponentsInChildren<SnakeShell>().Length);
        Assert.True(moving.transform.position.z > Play.Bike.transform.position.z);

        float z = moving.transform.position.z;
        Play.Wait(0.2f);
        Assert.True(moving.transform.position.z < z - 3, "the train moved from " + z + " to " + moving.transform.position.z);

        GameObject behind = Ahead(Prefab("trainObject"), 0, 2, -60);
        Play.Wait(Frame);
        Assert.True(behind == null, "Destroyer left a train 60 units behind the bike");
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>BikeControl.OnTriggerEnter "Coin": GameManager.AddCoin, the HUD count and the flying icon.</summary>
    [Fact]
    public void Job13_Coins()
    {
        Play.Run(GameMode.endless);
        GameObject coin = Ahead(Prefab("_coin"), 0, 0.8f, 5);
        Play.Wait(0.4f);
        Assert.True(coin == null, "the coin was not taken");
        Assert.Equal(1, GameManager.coinsCollected);
        Assert.Equal("1", Play.Find<Text>("CoinText").text);
        Assert.True(Play.Find<Image>("CoinIcon(Clone)"), "no coin icon flies");
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>BikeControl.OnTriggerEnter "Fuel" and GameManager.AddFuel: fuel kept at 100, a target counted, its icon shown.</summary>
    [Fact]
    public void Job14_Collectables()
    {
        Play.Run(GameMode.endless);
        Ahead(TrainsCreator.Instance.AllCollectables[1], 0, 0.8f, 5);
        Play.Wait(0.4f);
        Assert.Equal(100f, GameManager.Instance.fuelLevel);
        Assert.Equal(1, GameManager.Instance.totalTargetsCollected);
        Image icon = Play.Find<Image>("CollectableIcon(Clone)");
        Assert.True(icon, "no collectable icon shows");
        Assert.Equal("Collectable1", icon.sprite.name);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>BikeControl.EnableBooster / StopBooster (a second booster runs its own 5 s) and PlayerBooster smashing a train on the way.</summary>
    [Fact]
    public void Job15_PowerUps()
    {
        Play.Run(GameMode.endless);
        BikeControl bike = Play.Bike;
        Ahead(Prefab("_booster"), 0, 0.8f, 5);
        Play.Wait(0.4f);
        Assert.True(bike.boosterOn);
        Assert.Equal(bike._orgSpeed * 1.5f, bike._speed);

        GameObject train = Ahead(Prefab("trainObject"), 0, 2, 12);
        Play.Wait(0.5f);
        Assert.True(train == null, "the booster did not smash the train");
        Assert.False(GameManager.isPause);

        Play.Wait(4.5f);
        Assert.False(bike.boosterOn);
        Assert.Equal(bike._orgSpeed, bike._speed);

        // A second booster taken before the first ends runs its own 5 s.
        Ahead(Prefab("_booster"), 0, 0.8f, 5);
        Play.Wait(4f);
        Ahead(Prefab("_booster"), 0, 0.8f, 5);
        Play.Wait(3f);
        Assert.True(bike.boosterOn, "the first booster's end stopped the second");
        Assert.Equal(bike._orgSpeed * 1.5f, bike._speed);
        Play.Wait(3f);
        Assert.False(bike.boosterOn);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// A barrier (Danger) fails the run: continue page, Continue puts the bike back with a booster;
    /// the next crash left alone ends on the result page, saving coins and the best distance.
    /// </summary>
    [Fact]
    public void Job16_Crash()
    {
        Play.Run(GameMode.endless);
        BikeControl bike = Play.Bike;
        Ahead(Prefab("_coin"), 0, 0.8f, 4);
        Barrier(12);
        Play.Wait(2f);
        Assert.True(GameManager.isPause);
        Assert.Equal("pages: 3", Play.Pages());

        Vector3 crash = Play.Field<Vector3>(bike, "lastCrashedPos");
        Play.Click("Continue");
        Assert.Equal("pages: 0", Play.Pages());
        Assert.False(GameManager.isPause);
        Assert.Equal(crash.x, bike.transform.position.x);
        Assert.InRange(bike.transform.position.z, crash.z, crash.z + 3);
        Assert.True(bike.transform.position.y > 4, "not put back above the crash point: y " + bike.transform.position.y);
        Assert.Same(bike.transform, SmoothFollow.Instance.target);
        Assert.True(bike.boosterOn);

        Play.Wait(5.2f);
        Barrier(12);
        Play.Wait(8f);
        Assert.Equal("pages: 1", Play.Pages());
        int distance = GameManager.Instance.distance;
        Assert.True(distance > 0);
        Assert.True(GameManager.coinsCollected > 0);
        Assert.Equal(GameManager.coinsCollected, PlayerPrefs.GetInt(GameEnums.totalCoins));
        Assert.Equal(distance, PlayerPrefs.GetInt(GameEnums.bestDistance));
        Assert.Contains("SubmitScore " + distance, AdManager.instance.calls);
        Assert.Empty(Host.Exceptions);
    }

    // ---- rules ----

    /// <summary>BikeControl.MoveRight / MoveLeft lane targets from each lane; an outer lane keeps its target.</summary>
    [Theory]
    [InlineData("left", -4f)]
    [InlineData("right,right", 4f)]
    [InlineData("left,left", -4f)]
    [InlineData("right,left", 0f)]
    [InlineData("left,right", 0f)]
    public void LaneTargetFromEachLane(string swipes, float x)
    {
        Play.Run(GameMode.endless);
        foreach (string way in swipes.Split(','))
        {
            Play.Do("swipe " + way);
            Play.Wait(0.4f);
        }
        Assert.Equal(x, Play.Bike.transform.position.x);
    }

    /// <summary>BikeControl.MoveRight / MoveLeft: a swipe back halfway through a change from an outer lane returns to it.</summary>
    [Theory]
    [InlineData("right", "left", 4f)]
    [InlineData("left", "right", -4f)]
    public void SwipeBackMidChangeReturnsToTheOuterLane(string way, string back, float x)
    {
        Play.Run(GameMode.endless);
        Play.Do("swipe " + way);
        Play.Wait(0.4f);
        Play.Do("swipe " + way);
        Play.Wait(0.4f);
        Play.Do("swipe " + back);
        Play.Do("swipe " + way);
        Play.Wait(0.4f);
        Assert.Equal(x, Play.Bike.transform.position.x);
    }

    /// <summary>BikeControl.JumpPlayer returns while the bike is airborne.</summary>
    [Fact]
    public void JumpOnlyWhenGrounded()
    {
        Play.Run(GameMode.endless);
        BikeControl bike = Play.Bike;
        Rigidbody body = bike.GetComponent<Rigidbody>();
        Play.Do("swipe up");
        Play.Wait(0.65f);
        Assert.False(bike.isGrounded);
        Assert.True(body.velocity.y < 0);
        Play.Do("swipe up");
        Assert.True(body.velocity.y < 0, "a jump in mid-air lifted the bike again: vy " + body.velocity.y);
    }

    /// <summary>JumpSliderControl.Update: a press in the outer 5 % of the screen starts no swipe.</summary>
    [Theory]
    [InlineData("drag 40 360 400 360")]
    [InlineData("drag 1240 360 880 360")]
    public void EdgePressStartsNoSwipe(string drag)
    {
        Play.Run(GameMode.endless);
        Play.Do(drag);
        Play.Wait(0.4f);
        Assert.Equal(0f, Play.Bike.transform.position.x);
    }

    /// <summary>GameManager.AddFuel keeps fuel within 0..100 (a pickup adds 50).</summary>
    [Theory]
    [InlineData(-80f, 0f)]
    [InlineData(30f, 80f)]
    public void FuelClampedWithin0To100(float before, float after)
    {
        Play.Run(GameMode.endless);
        GameManager.Instance.fuelLevel = before;
        Ahead(TrainsCreator.Instance.AllCollectables[0], 0, 0.8f, 5);
        Play.Wait(0.4f);
        Assert.Equal(after, GameManager.Instance.fuelLevel);
    }

    /// <summary>UIHandler.Fail offers the continue page while totalContinues is under three; the fourth fail goes to the result page and saves the run's coins once.</summary>
    [Fact]
    public void FourthFailGoesToResultPage()
    {
        Play.Run(GameMode.endless);
        for (int i = 0; i < 3; i++)
        {
            GameManager.Instance.Fail(Play.Bike);
            Play.Wait(1.1f);
            Assert.Equal("pages: 3", Play.Pages());
            Play.Click("Continue");
        }
        GameManager.Instance.AddCoin();
        GameManager.Instance.AddCoin();
        int coins = PlayerPrefs.GetInt(GameEnums.totalCoins);
        GameManager.Instance.Fail(Play.Bike);
        Play.Wait(1.1f);
        Assert.Equal("pages: 1", Play.Pages());
        Play.Wait(7f);
        Assert.Equal(coins + GameManager.coinsCollected, PlayerPrefs.GetInt(GameEnums.totalCoins));
    }

    /// <summary>TrackCreator.Update redraws a hill set that would follow a hill set; the last two sets of each theme are its hills.</summary>
    [Theory]
    [InlineData(-1)]
    [InlineData(4)]
    public void HillSetsNeverBackToBack(int challenge)
    {
        if (challenge < 0)
        {
            Play.Run(GameMode.endless, seed: 3);
        }
        else
        {
            RunChallenge(challenge, 3);
        }
        TrackCreator track = TrackCreator.Instance;
        int firstHill = track._currentTheme.Length - 2;
        List<int> sets = DriveSections(60);
        int hills = 0;
        for (int i = 0; i < sets.Count; i++)
        {
            bool hill = sets[i] >= firstHill;
            hills += hill ? 1 : 0;
            Assert.False(hill && i > 0 && sets[i - 1] >= firstHill, "hill sets back to back at section " + i + ": " + string.Join(",", sets));
        }
        Assert.True(hills > 5, "too few hill sets to tell: " + string.Join(",", sets));
    }

    /// <summary>TrackCreator.Update refills the coins of subway sets 5 and 6 on the copy just placed, A or B.</summary>
    [Fact]
    public void SpecialSetCoinsOnThePlacedCopy()
    {
        Play.Run(GameMode.endless, seed: 3);
        TrackCreator track = TrackCreator.Instance;
        int placedB = 0;
        for (int i = 0; i < 60; i++)
        {
            HashSet<GameObject> before = new HashSet<GameObject>(GameObject.FindGameObjectsWithTag("Coin"));
            DriveSections(1);
            if (!track.currentTrack.GetComponent<SpecialTrack>())
            {
                continue;
            }
            placedB += track.currentTrack.name.EndsWith("_B") ? 1 : 0;
            float start = track.currentTrack.position.z;
            List<GameObject> made = new List<GameObject>(GameObject.FindGameObjectsWithTag("Coin"));
            made.RemoveAll(before.Contains);
            Assert.Equal(24, made.FindAll(coin => coin.transform.position.z > start && coin.transform.position.z < start + 336).Count);
        }
        Assert.True(placedB > 0, "no B copy of sets 5 and 6 was placed");
    }

    /// <summary>TrainsCreator.CreateInGameElements: the water theme (frequency -1) gets no barriers.</summary>
    [Fact]
    public void WaterThemeGetsNoBarriers()
    {
        RunChallenge(4);
        Play.Wait(3f);
        Assert.True(UnityEngine.Object.FindObjectOfType<TrainMovement>(), "nothing was spawned");
        string[] barriers = { "Stopage", "GATE_Vehicle", "Stop_Rotate" };
        foreach (Collider each in UnityEngine.Object.FindObjectsOfType<Collider>())
        {
            Assert.DoesNotContain(barriers, name => each.name.StartsWith(name));
        }
    }

    /// <summary>BikeControl.OnTriggerEnter "SlideObstacle": in a slide challenge a failed slide counts nothing, a slide counts one.</summary>
    [Fact]
    public void OnlyPassedSlidesCount()
    {
        RunChallenge(3);
        GameObject[] gates = Play.Field<GameObject[]>(TrainsCreator.Instance, "_slideStops");
        Ahead(gates[0], -4, 0.8f, 6);
        Play.Wait(1f);
        Assert.True(GameManager.isPause, "the bike did not crash");
        Assert.Equal(0, GameManager.Instance.slides);
        Assert.Equal(0, GameManager.Instance.totalTargetsCollected);

        Play.Wait(1f);
        Play.Click("Continue");
        Play.Wait(5.5f);
        Ahead(gates[0], -4, 0.8f, Play.Bike._speed * 0.35f);
        Play.Do("swipe down");
        Play.Wait(1.5f);
        Assert.False(GameManager.isPause, "the bike crashed");
        Assert.Equal(1, GameManager.Instance.slides);
    }

    /// <summary>TrackCreator.IncreasePlayerSpeed stops at playerMaxSpeeds of the challenge's difficulty.</summary>
    [Theory]
    [InlineData(0, 24f)]
    [InlineData(1, 26f)]
    [InlineData(2, 27f)]
    [InlineData(4, 28f)]
    public void SpeedCapPerDifficulty(int challenge, float cap)
    {
        RunChallenge(challenge);
        DriveSections(14);
        Assert.Equal(cap, Play.Bike._speed);
    }

    /// <summary>
    /// TrainsCreator.CreatePowerupsAndCollectables on the spawn tick that is a multiple of both
    /// frequencies: fuel, and a power-up (the challenge booster in challenge mode).
    /// </summary>
    [Theory]
    [InlineData(false, "Booster(Clone) FlyBooster(Clone) CartBooster(Clone)")]
    [InlineData(true, "ChallengeBooster(Clone)")]
    public void FuelAndPowerUpsAppearOnTheTrack(bool challenge, string powerUps)
    {
        if (challenge)
        {
            RunChallenge(0, seed: 2);
        }
        else
        {
            Play.Run(GameMode.endless, seed: 2);
        }
        typeof(TrainsCreator).GetField("trainsCreated", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(TrainsCreator.Instance, 19);
        Play.Wait(2f);
        Assert.True(Play.Find<Collider>("Fuel(Clone)"), "no fuel on the track");
        Assert.True(Array.Exists(powerUps.Split(' '), name => Play.Find<Collider>(name)), "none of " + powerUps + " on the track");
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>RunnerControl.SetAnimationSpeed: the rider's animations play at the bike's pace.</summary>
    [Fact]
    public void RiderAnimationFollowsBikeSpeed()
    {
        Play.Run(GameMode.endless);
        DriveSections(2);
        Play.Do("swipe up");
        Assert.Equal(Play.Bike._speed / Play.Bike._orgSpeed, Play.Bike._playerAnimator.speed, 3);
        Assert.True(Play.Bike._playerAnimator.speed > 1.1f);
    }

    /// <summary>BikeControl: a jump carries the bike over a barrier; a slide (the Slide state) passes a slide barrier.</summary>
    [Theory]
    [InlineData("_stoppages", "swipe up")]
    [InlineData("_slideStops", "swipe down")]
    public void JumpClearsBarrierAndSlidePassesGate(string obstacles, string swipe)
    {
        Play.Run(GameMode.endless);
        GameObject[] prefabs = Play.Field<GameObject[]>(TrainsCreator.Instance, obstacles);
        GameObject obstacle = Ahead(prefabs[0], -4, 0.8f, Play.Bike._speed * 0.35f);
        Play.Do(swipe);
        Play.Wait(1.5f);
        Assert.False(GameManager.isPause, "the bike crashed");
        Assert.True(Play.Bike.transform.position.z > obstacle.transform.position.z + 10);
        Assert.True(Mathf.Abs(Play.Bike.transform.position.y) < 0.01f, "the bike is not back on the track");
    }
}
