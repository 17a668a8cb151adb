/*
 * Drives the Menu scene and two sceneless components through the game's own flow. Every test
 * begins with Play.Start, directly or through LoadScene. Each then presses buttons by name with
 * Play.Click, advances game time with Play.Wait and checks four things: the page string from
 * Play.Pages, the active scene, static state such as GameManager._mode or
 * ChallengesHandler.currentChallenge, and PlayerPrefs. Some tests write static fields directly to
 * put the game in a state before clicking. The three helpers at the top are shared: Scene names
 * the active scene, Alpha reads a button's image alpha, and LoadScene opens a scene a test builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Menu scene's jobs (1-8) and the components no scene uses (26-27), played the way the
/// program joins them, then the rules those jobs rest on.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Compared with "Menu" or "Main_Run" to tell whether a click stayed in the menu or started a
    /// run.
    /// </summary>
    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// Reads the alpha of the Image on the button's own object. In these tests 1 marks an open
    /// challenge and 0.5 a dimmed, locked one.
    /// </summary>
    static float Alpha(string button)
    {
        return Play.Find<Button>(button).GetComponent<Image>().color.a;
    }

    /// <summary>Loads a one-off scene built by the test, after a fresh start.</summary>
    static void LoadScene(Action build)
    {
        Play.Start();
        // The build callback is tied to the name TestScene and index 9, and LoadFirst opens the
        // scene by that same index.
        Host.RegisterScene("TestScene", 9, build);
        Host.LoadFirst(9);
    }

    // ---- Jobs ----

    [Fact]
    public void Job01_OpenMenu()
    {
        Play.Start();
        Assert.Equal("pages: 0", Play.Pages());
        // The menu's opening must have left this exact call string in the ad manager's record.
        Assert.Contains("RunActions Menu 1 0", AdManager.instance.calls);
        Transform track = Play.Find<MeshRenderer>("MenuTrack0").transform;
        float z = track.position.z;
        Play.Wait(1f);
        // The track piece moves 6 units in one second of game time, compared to one decimal place.
        Assert.Equal(z + 6f, track.position.z, 1);

        // A piece past z 150 is hidden and a piece shown in its place, each time; only the two
        // moving pieces show.
        MenuRunning running = UnityEngine.Object.FindObjectOfType<MenuRunning>();
        // Rounds alternate between the two fields, so each field is pushed twice. The field is
        // read fresh each round, so the piece moved is whichever one it names at that point.
        for (int i = 0; i < 4; i++)
        {
            Transform passing = i % 2 == 0 ? running.trackMoving1 : running.trackMoving2;
            passing.position = new Vector3(0, 0, 151);
            Play.Wait(1f / 60f);
            foreach (Transform piece in running.alltracks)
            {
                Assert.Equal(piece == running.trackMoving1 || piece == running.trackMoving2, piece.gameObject.activeSelf);
            }
        }
    }

    [Fact]
    public void Job02_SoundOffOn()
    {
        Play.Start();
        // The first AudioSource on the SoundManager object is the one treated as music.
        AudioSource music = Play.Find<SoundManager>("SoundManager").GetComponents<AudioSource>()[0];
        Play.Click("Mute");
        Assert.True(SoundManager.ismutesound);
        Assert.True(music.mute);
        Assert.False(music.isPlaying);
        // Null here means the Mute button is no longer found, with Unmute standing in its place;
        // the reverse holds after the second click.
        Assert.Null(Play.Find<Button>("Mute"));
        Play.Click("Unmute");
        Assert.False(SoundManager.ismutesound);
        Assert.False(music.mute);
        Assert.True(music.isPlaying);
        Assert.Null(Play.Find<Button>("Unmute"));
        Assert.NotNull(Play.Find<Button>("Mute"));
    }

    [Fact]
    public void Job03_PlayTutorialFirstThenChallengeList()
    {
        Play.Start(tutorialDone: false);
        Play.Click("Play");
        Play.Wait(0.2f);
        Assert.Equal("Main_Run", Scene());
        Assert.Equal(GameMode.help, GameManager._mode);

        // With the tutorial done, Play stays in the Menu and opens page 2, the same page
        // Challenges opens in Job04.
        Play.Start(tutorialDone: true);
        Play.Click("Play");
        Assert.Equal("Menu", Scene());
        Assert.Equal("pages: 2", Play.Pages());
    }

    [Theory]
    [InlineData("Endless", "pages: 4", GameMode.endless)]
    [InlineData("Challenges", "pages: 2", GameMode.challenge)]
    [InlineData("Multiplayer", "pages: 6", GameMode.multiplay)]
    public void Job04_ChooseMode(string button, string pages, GameMode mode)
    {
        Play.Start();
        // Set to help first, so that each case proves its button wrote the mode rather than
        // finding it already there.
        GameManager._mode = GameMode.help;
        Play.Click(button);
        Assert.Equal(pages, Play.Pages());
        Assert.Equal(mode, GameManager._mode);
    }

    [Fact]
    public void Job05_Profile()
    {
        Play.Start();
        Play.Click("Multiplayer");
        Play.Click("Pic3");
        // The button name counts from 1 and the saved index from 0, so Pic3 stores 2.
        Assert.Equal(2, PlayerPrefs.GetInt(GameEnums.ProfilePic, -1));
        // Only the chosen picture carries a Tick child.
        Assert.NotNull(Play.Find<Button>("Pic3").transform.Find("Tick"));
        Assert.Null(Play.Find<Button>("Pic1").transform.Find("Tick"));
        Play.Do("type NameField Bob");
        Play.Click("Ok");
        Play.Wait(0.3f);
        Assert.Equal("Bob", PlayerPrefs.GetString(GameEnums.ProfileName));
        Assert.Equal("pages: 4", Play.Pages());
    }

    [Fact]
    public void Job06_ChallengeList()
    {
        Play.Start();
        Play.Click("Challenges");
        // On a fresh start only challenge 1 is open, so it alone shows full alpha. Buttons 2 to 5
        // show 0.5.
        for (int i = 1; i <= 5; i++)
        {
            Assert.Equal("" + i, Play.Find<Button>("Challenge" + i).GetComponentInChildren<Text>().text);
            Assert.Equal(i == 1 ? 1f : 0.5f, Alpha("Challenge" + i));
        }
        // Set to 3 before the click, so reading 0 afterwards proves Challenge1 wrote the index.
        ChallengesHandler.currentChallenge = 3;
        Play.Click("Challenge1");
        Assert.Equal(0, ChallengesHandler.currentChallenge);
        Assert.Equal("Reach 300 meters", Play.Find<Text>("ChallengeDetail").text);
        Assert.Equal("pages: 4", Play.Pages());
    }

    [Fact]
    public void Job07_ChooseBike()
    {
        Play.Start();
        Play.Click("Endless");
        Play.Click("Bike3");
        // Bike3 gives index 2.
        Assert.Equal(2, UpgradeHandler.selectedBike);
        Play.Wait(1f);
        // After one second the chosen model has grown to between 1.2 and 1.3 scale. BikeModel1 and
        // BikeModel8 stand for the unchosen ones.
        Assert.InRange(Play.Find<UpgradeCharecter>("BikeModel3").transform.localScale.x, 1.2f, 1.3f);
        Assert.InRange(Play.Find<UpgradeCharecter>("BikeModel1").transform.localScale.x, 0.4f, 0.5f);
        Assert.InRange(Play.Find<UpgradeCharecter>("BikeModel8").transform.localScale.x, 0.4f, 0.5f);
        Play.Click("Go");
        Play.Wait(0.2f);
        Assert.Equal("Main_Run", Scene());
        // Across all MenuScene.Bikes entries, only index 2 of both bikeSet and bodySet is active
        // in the run.
        for (int i = 0; i < MenuScene.Bikes; i++)
        {
            Assert.Equal(i == 2, Play.Bike.bikeSet[i].activeSelf);
            Assert.Equal(i == 2, Play.Bike.bodySet[i].activeSelf);
        }
    }

    [Theory]
    [InlineData("Endless")]
    [InlineData("Challenges")]
    public void Job08_GoStartsRun(string mode)
    {
        Play.Start();
        Play.Click(mode);
        // The Challenges page needs a challenge picked to reach the page with Go, while Endless
        // reaches it directly.
        if (mode == "Challenges")
        {
            Play.Click("Challenge1");
        }
        Play.Click("Go");
        Assert.Equal("Main_Run", Scene());
    }

    [Fact]
    public void Job08_GoRefusesLockedChallenge()
    {
        // As NextChallenge leaves it: the Menu reopens on the bike page with the next index set,
        // here challenge 2 while only challenge 1 is open.
        Play.Start();
        ChallengesHandler.currentChallenge = 1;
        UIHandler.StartPageIndex = 4;
        SceneManager.LoadScene("Menu");
        Play.Wait(0.2f);
        Assert.Equal("pages: 4", Play.Pages());
        Play.Click("Go");
        Play.Wait(0.2f);
        // Go leaves the Menu in place, since challenge 2 is still locked.
        Assert.Equal("Menu", Scene());
    }

    [Fact]
    public void Job08_GoMultiplayerMatchesOpponent()
    {
        Play.Start();
        Play.Click("Multiplayer");
        Play.Do("type NameField Bob");
        Play.Click("Ok");
        Play.Wait(0.3f);
        Play.Click("Go");
        // Go opens the matching page, page 5, showing the saved name. At 4.5 s the Menu is still
        // active with an opponent name from UIHandler.multiplayerNames. By 6.5 s the run has
        // started in multiplay mode.
        Assert.Equal("pages: 5", Play.Pages());
        Assert.Equal("Bob", Play.Find<Text>("PlayerName").text);
        Play.Wait(4.5f);
        Assert.Equal("Menu", Scene());
        Assert.Contains(Play.Find<Text>("OpponentName").text, UIHandler.multiplayerNames);
        Play.Wait(2f);
        Assert.Equal("Main_Run", Scene());
        Assert.Equal(GameMode.multiplay, GameManager._mode);
    }

    [Fact]
    public void Job26_Pools()
    {
        PoolsHandler pools = null;
        LoadScene(() =>
        {
            GameObject[] prefabs = new GameObject[6];
            for (int i = 0; i < prefabs.Length; i++)
            {
                prefabs[i] = Host.MakePrefab(new GameObject("Pooled" + i));
            }
            pools = new GameObject("Pools").AddComponent<PoolsHandler>();
            // The six prefabs and a need of 2 per pool are given to the component by field name,
            // inside the build callback.
            pools.Set("poolObjects", prefabs).Set("totalNeed", 2);
        });
        Play.Wait(0.05f);
        for (int n = 1; n <= 6; n++)
        {
            // List n holds clones of prefab n - 1, so poolList3 holds Pooled2 clones.
            List<GameObject> list = Play.Field<List<GameObject>>(pools, "poolList" + n);
            Assert.Equal(2, list.Count);
            Assert.All(list, g => Assert.False(g.activeSelf));
            Assert.All(list, g => Assert.Equal("Pooled" + (n - 1) + "(Clone)", g.name));
        }
        List<GameObject> pool3 = Play.Field<List<GameObject>>(pools, "poolList3");
        GameObject first = pool3[0];
        // Spawn with index 3 takes the first clone of poolList3, activates and places it, and
        // removes it from the list, taking the count from 2 to 1.
        GameObject taken = pools.Spawn(new Vector3(1, 2, 3), Quaternion.identity, 3);
        Assert.Same(first, taken);
        Assert.True(taken.activeSelf);
        Assert.Equal(new Vector3(1, 2, 3), taken.transform.position);
        Assert.Single(pool3);
        GameObject last = pools.Spawn(Vector3.zero, Quaternion.identity, 3);
        // With the list now empty, Spawn makes a new active clone instead, and the list stays
        // empty.
        GameObject made = pools.Spawn(Vector3.zero, Quaternion.identity, 3);
        Assert.NotSame(last, made);
        Assert.Equal("Pooled2(Clone)", made.name);
        Assert.True(made.activeSelf);
        Assert.Empty(pool3);
        // Despawn deactivates the object and puts it back, leaving exactly that object in
        // poolList3.
        pools.Despawn(taken, 3);
        Assert.False(taken.activeSelf);
        Assert.Same(taken, Assert.Single(pool3));
    }

    [Fact]
    public void Job27_TestComponents()
    {
        Transform jumper = null;
        Transform mover = null;
        Updates1000 many = null;
        LoadScene(() =>
        {
            jumper = new GameObject("obj1").transform;
            // TestScript gets its two transforms by field name, and obj1 is the one the test
            // watches.
            new GameObject("TestScript").AddComponent<TestScript>().Set("obj1", jumper).Set("obj2", new GameObject("obj2").transform);
            mover = new GameObject("update1").AddComponent<update1>().transform;
            many = new GameObject("Updates1000").AddComponent<Updates1000>();
        });
        // At 0.05 s all 1000 objects of Updates1000 sit at x 6 and the update1 object at x 9.
        Play.Wait(0.05f);
        List<GameObject> gos = Play.Field<List<GameObject>>(many, "gos");
        Assert.Equal(1000, gos.Count);
        Assert.All(gos, g => Assert.Equal(6f, g.transform.position.x));
        Assert.Equal(9f, mover.position.x);

        // Cumulative times are 1.9 s (still at the origin), 2.4 s (moved) and 3.2 s (at 0, 0, 3 to
        // three decimals).
        Play.Wait(1.85f);
        Assert.Equal(Vector3.zero, jumper.position);
        Play.Wait(0.5f);
        Assert.NotEqual(Vector3.zero, jumper.position);
        Play.Wait(0.8f);
        Assert.Equal(0f, jumper.position.x, 3);
        Assert.Equal(0f, jumper.position.y, 3);
        Assert.Equal(3f, jumper.position.z, 3);
    }

    // ---- Rules the jobs rest on ----

    [Fact]
    public void EmptyNameIsIgnored()
    {
        Play.Start();
        Play.Click("Multiplayer");
        // Typing with no text leaves the name empty. Ok then keeps page 6 and saves no name.
        Play.Do("type NameField");
        Play.Click("Ok");
        Play.Wait(0.3f);
        Assert.Equal("pages: 6", Play.Pages());
        Assert.False(PlayerPrefs.HasKey(GameEnums.ProfileName));
    }

    [Fact]
    public void MultiplayerWithSavedNameGoesToBikePage()
    {
        Play.Start();
        Play.Click("Multiplayer");
        Play.Do("type NameField Bob");
        Play.Click("Ok");
        // A saved name makes Multiplayer skip the name page on the second visit and open page 4.
        Play.Click("Back");
        Play.Wait(0.3f);
        Play.Click("Multiplayer");
        Assert.Equal("pages: 4", Play.Pages());
    }

    [Fact]
    public void LockedChallengeAsksStoreAndOpensNothing()
    {
        Play.Start();
        Play.Click("Challenges");
        Play.Click("Challenge2");
        Play.Wait(0.2f);
        // The store request must be the last call recorded. The page, the current index and the
        // dimmed alpha all stay as they were.
        Assert.Equal("BuyItem 2 unpaid", AdManager.instance.calls.Last());
        Assert.Equal("pages: 2", Play.Pages());
        Assert.Equal(0, ChallengesHandler.currentChallenge);
        Assert.Equal(0.5f, Alpha("Challenge2"));
    }

    [Fact]
    public void UnlockAllChallengesUndimsAndOpensThem()
    {
        Play.Start();
        Play.Click("Challenges");
        // Called while the list is open, so the alphas must update without reopening the page.
        ChallengesHandler.UnlockAllChallenges();
        for (int i = 1; i <= 5; i++)
        {
            Assert.Equal(1f, Alpha("Challenge" + i));
        }
        // Challenge5 gives index 4.
        Play.Click("Challenge5");
        Assert.Equal(4, ChallengesHandler.currentChallenge);
        Assert.Equal("Reach 200 meters", Play.Find<Text>("ChallengeDetail").text);
        Assert.Equal("pages: 4", Play.Pages());
        Play.Click("Go");
        Assert.Equal("Main_Run", Scene());
    }
}
