/*
 * Assembles the menu scene. It makes the ad and sound managers, a backdrop of three tracks driven
 * by MenuRunning, and seven pages of which only page 2 starts active. Menu buttons are wired
 * through lambdas to UIHandler, ChallengesHandler and UpgradeHandler methods. UIHandler then
 * receives the pages and collected objects through Set calls keyed by field name. Bikes is also
 * read by MainRunScene.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the "Menu" scene (build index 0): the pages UIHandler switches, the challenge list, the
/// bike page, the profile and matching pages, the sound manager, the running backdrop and the ad
/// service stand-in.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// Also sizes the model and rider arrays in MainRunScene.Bike, so menu bike index i matches run
    /// model i.
    /// </summary>
    public const int Bikes = 8;
    public const int Pictures = 4;

    public static void Build()
    {
        Make("AdManager").AddComponent<AdManager>();
        SoundManager sound = Sound(null);

        GameObject backdrop = Make("MenuBackdrop");
        GameObject sets = Make("AllSets", backdrop.transform);
        Transform[] tracks = new Transform[3];
        for (int i = 0; i < tracks.Length; i++)
        {
            // Track 0 sits at z 0, track 1 at -1400 and track 2 at -1800.
            GameObject track = Make("MenuTrack" + i, sets.transform, Vector3.forward * (i == 0 ? 0 : -1000 - 400 * i));
            Mesh(track, "Track");
            tracks[i] = track.transform;
        }
        MenuRunning running = backdrop.AddComponent<MenuRunning>();
        running.Set("allSets", sets);
        running.alltracks = tracks;

        GameObject canvas = Ui("Canvas", null);
        canvas.AddComponent<Canvas>();
        GameObject uiObject = Make("UIHandler");
        UIHandler ui = uiObject.AddComponent<UIHandler>();
        GameObject[] pages = new GameObject[7];
        for (int i = 0; i < pages.Length; i++)
        {
            // The challenge list starts active, so ChallengesHandler's Awake finds its buttons;
            // UIHandler's first ShowPage hides it.
            pages[i] = Ui("Page" + i, canvas.transform);
            pages[i].SetActive(i == 2);
        }

        // Page 0: the main menu.
        Transform menu = pages[0].transform;
        Click("Play", menu, ui.StartGame);
        // Mode numbers: 0 endless, 1 challenges, 2 multiplayer.
        Click("Endless", menu, () => ui.SelectMode(0));
        Click("Challenges", menu, () => ui.SelectMode(1));
        Click("Multiplayer", menu, () => ui.SelectMode(2));
        Button mute = Click("Mute", menu, ui.SoundOff);
        Button unmute = Click("Unmute", menu, ui.SoundOn);

        // Page 2: the challenge list, one page of up to nine buttons after a title.
        GameObject handlerObject = Make("ChallengesHandler");
        ChallengesHandler challenges = handlerObject.AddComponent<ChallengesHandler>();
        GameObject panel = Ui("ChallengesPanel", pages[2].transform);
        ChallangeData[] list = Challenges();
        Transform listPage = null;
        for (int i = 0; i < list.Length; i++)
        {
            // A new list page starts every nine challenges. For example, twelve challenges give
            // ListPage0 with nine buttons and ListPage1 with three. Button names are one-based.
            if (i % 9 == 0)
            {
                listPage = Ui("ListPage" + (i / 9), panel.transform).transform;
                Label("Title", listPage, "Challenges");
            }
            // Declared before the call so the lambda captures the variable, which is assigned
            // before any click can run; the handler gets that button's own transform.
            Button button = null;
            button = Click("Challenge" + (i + 1), listPage, () => challenges.SelectChallenge(button.transform));
        }
        Click("Back", pages[2].transform, () => ui.ShowPage(0));
        GameObject detailPop = Ui("DetailPop", pages[2].transform);
        challenges._challanges = list;
        challenges.Set("challengesPanel", panel).Set("DetailPop", detailPop).Set("IsInGame", false);

        // Page 4: the bike page and its display models.
        UpgradeHandler upgrade = pages[4].AddComponent<UpgradeHandler>();
        Text detail = Label("ChallengeDetail", pages[4].transform);
        challenges.Set("detailsTxt", detail);
        GameObject upgradeSet = Make("UpgradeSet");
        for (int i = 0; i < Bikes; i++)
        {
            // The copy is needed because a for loop shares one i across iterations; without it
            // every handler would see 8.
            int index = i;
            Click("Bike" + (i + 1), pages[4].transform, () => upgrade.SelectBike(index));
            // Display models are spaced 3 units apart along x.
            GameObject model = Make("BikeModel" + (i + 1), upgradeSet.transform, Vector3.right * (i * 3));
            Make("Rider", model.transform).AddComponent<Animator>();
            model.AddComponent<UpgradeCharecter>().Set("myIndex", i);
        }
        Click("Go", pages[4].transform, upgrade.PlayGame);
        Click("Back", pages[4].transform, () => ui.ShowPage(0));

        // Page 5: matching an opponent.
        GameObject opponents = Ui("OpponentList", pages[5].transform);
        opponents.AddComponent<Animator>();
        Image playerPic = Picture("PlayerPic", pages[5].transform);
        Image opponentPic = Picture("OpponentPic", pages[5].transform);
        Text playerName = Label("PlayerName", pages[5].transform);
        Text opponentName = Label("OpponentName", pages[5].transform);

        // Page 6: name and picture.
        pages[6].AddComponent<UIBase>();
        Text nameField = Label("NameField", pages[6].transform);
        Click("Ok", pages[6].transform, () => ui.EnterName(nameField));
        GameObject pictures = Ui("Pictures", pages[6].transform);
        GameObject tick = null;
        for (int i = 0; i < Pictures; i++)
        {
            Button picture = null;
            picture = Click("Pic" + (i + 1), pictures.transform, () => ui.SelectPicture(picture.transform));
            if (i == 0)
            {
                // The tick starts under the first picture.
                tick = Ui("Tick", picture.transform);
            }
        }

        GameObject loading = Ui("CanvasMenuLoading", null);
        Canvas loadingPage = loading.AddComponent<Canvas>();
        loadingPage.enabled = false;

        ui.Set("pages", pages)
            .Set("_soundManager", sound)
            .Set("menuSet", backdrop)
            .Set("loadingPage", loadingPage)
            .Set("_upgrade", upgrade)
            .Set("sounOn", mute.gameObject)
            .Set("soundOff", unmute.gameObject)
            .Set("upgradeSet", upgradeSet)
            .Set("opponentList", opponents.transform)
            .Set("_OppName", opponentName)
            .Set("_playerName", playerName)
            .Set("allPics", Sprites("Avatar", Pictures))
            .Set("_playerPic", playerPic)
            .Set("_oppPic", opponentPic)
            .Set("_tick", tick.transform);
    }
}
