/*
 * Assembles the run scene in code. Build first fills a name-keyed prefab dictionary, then makes
 * the two bikes through Bike, the cameras, the effects, the canvas pages and the managers. Each
 * manager receives the objects it reads, either by direct assignment or through Set calls keyed by
 * field name. The order of creation matters: the bikes and the challenge handler exist before
 * GameManager and the track sets, and Tracks runs before TrackCreator is given its current theme.
 * Tracks lays every theme's ground sections far behind the origin, and Prefabs registers the
 * pickups, obstacles and traffic that the spawners use by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the "Main_Run" scene (build index 1): the opponent bike before the player bike
/// "Bike_Main", the camera, the pages, the run's managers, the five track themes and the traffic
/// prefabs. Layers: 8 bikes, 9 traffic that a booster passes through, 11 ground.
/// </summary>
public static class MainRunScene
{
    /// <summary>
    /// Handed to TrackCreator under "colors"; it holds nine entries, the same count as the subway
    /// sets built in Tracks.
    /// </summary>
    static readonly Color[] SetColors = { Color.red, Color.green, Color.blue, Color.yellow, Color.white, Color.gray, Color.red, Color.green, Color.blue };

    public static void Build()
    {
        // Prefabs runs first, so every later prefabs["..."] lookup finds its entry; an absent key
        // would throw KeyNotFoundException rather than yield null.
        Dictionary<string, GameObject> prefabs = Prefabs();
        // The same manager is later passed to UIHandler as _soundManager.
        SoundManager sound = Sound(null);

        BikeControl opponent = Bike("Bike_AI", true);
        BikeControl player = Bike("Bike_Main", false);
        // Both bike roots come from Make; the AI bike is then moved 4 units along x so it stands
        // beside the player.
        opponent.transform.position = Vector3.right * 4;

        GameObject cameraObject = Make("Main Camera", null, new Vector3(0, 3, -1.75f));
        // The MainCamera tag is what Unity's Camera.main looks up.
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<SmoothFollow>().target = player.transform;
        // A second camera for the race map, kept 30 units above the player.
        GameObject mapCamera = Make("MapCamera");
        mapCamera.AddComponent<Camera>();
        CamFollowSimple follow = mapCamera.AddComponent<CamFollowSimple>();
        follow.player = player.transform;
        follow.offset = new Vector3(0, 30, 0);
        follow.Set("distance", 40f);
        Light sun = Make("Directional Light").AddComponent<Light>();

        // Effects is parented to the player, so every particle system created under it (blast,
        // booster, collect, fuel, powerup, celebration) travels with the player bike.
        GameObject effects = Make("Effects", player.transform);
        GameObject blast = Make("BlastEffect", effects.transform);
        ParticleSystem blastParticles = blast.AddComponent<ParticleSystem>();
        blast.AddComponent<Light>();
        blast.AddComponent<ExplosionsLightCurves>();
        ParticleSystem boosterEffect = Particles("BoosterEffect", effects.transform);
        // The booster effect starts inactive; the other effects stay active.
        boosterEffect.gameObject.SetActive(false);

        // The canvas: HUD and result pages, countdown, banner, help and the race map.
        GameObject canvas = Ui("Canvas", null);
        canvas.AddComponent<Canvas>();
        UIHandler ui = Make("UIHandler").AddComponent<UIHandler>();
        // Six pages, all hidden at start. From what is placed on them: 0 is the HUD, 1 the failed
        // result, 2 the completed result, 3 the continue timer, 4 pause, 5 the race result.
        GameObject[] pages = new GameObject[6];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = Ui("Page" + i, canvas.transform);
            pages[i].SetActive(false);
        }
        // Slots are filled out of page order: index 3 goes to page 1 and index 2 to page 2. The
        // array index therefore picks each field, not the page it sits on. All eight slots end up
        // set.
        Text[] textfields = new Text[8];
        textfields[0] = Label("DistanceText", pages[0].transform);
        textfields[1] = Label("ResultDistance", pages[1].transform);
        textfields[3] = Label("ResultCash", pages[1].transform);
        textfields[2] = Label("CompleteDistance", pages[2].transform);
        textfields[4] = Label("CompleteCash", pages[2].transform);
        textfields[5] = Label("RaceCash", pages[5].transform);
        textfields[6] = Label("RaceDistance", pages[5].transform);
        textfields[7] = Label("RaceWinner", pages[5].transform);

        Transform hud = pages[0].transform;
        Button pause = Click("Pause", hud, ui.PauseGame);
        // TestVideo and the gift buttons get null handlers here; only the objects themselves are
        // handed on.
        Button testVideo = Click("TestVideo", hud, null);
        Text coinText = Label("CoinText", hud, "0");
        GameObject coinPos = Ui("CoinPos", hud);
        GameObject coinStatus = Ui("CoinStatus", hud);
        GameObject collectStatus = Ui("CollectStatus", hud);
        GameObject challengeUi = Ui("ChallengeUI", hud);
        GameObject targetStatusUi = Ui("TargetStatusUI", hud);
        // Three target pictures for the challenge panel and three for the in-game target status,
        // filled in the same loop so index i matches in both arrays.
        Transform[] targetImages = new Transform[3];
        Transform[] ingameTargetImages = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            targetImages[i] = Picture("Target" + i, challengeUi.transform).transform;
            ingameTargetImages[i] = Picture("IngameTarget" + i, targetStatusUi.transform).transform;
        }
        Text challengeDetail = Label("ChallengeDetail", challengeUi.transform);
        Text ingameDetail = Label("TargetDetail", targetStatusUi.transform);
        Image targetProgress = Picture("TargetProgress", targetStatusUi.transform);
        GameObject[] gifts = new GameObject[3];
        GameObject[] challengeGifts = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Gift names are one-based (Gift1..Gift3), while the array index is zero-based.
            gifts[i] = Click("Gift" + (i + 1), hud, null).gameObject;
            challengeGifts[i] = Click("ChallengeGift" + (i + 1), hud, null).gameObject;
            gifts[i].SetActive(false);
            challengeGifts[i].SetActive(false);
        }

        Text failText = Label("FailText", pages[1].transform);
        Button retry = Click("Retry", pages[1].transform, ui.Retry);
        Click("Menu", pages[1].transform, ui.GoMenu);
        // GameManager is created here rather than with the other managers because the Video button
        // below needs its WatchVideoClick method as a handler.
        GameManager manager = Make("GameManager").AddComponent<GameManager>();
        Click("Video", pages[1].transform, manager.WatchVideoClick);
        Click("Next", pages[2].transform, ui.NextChallenge);
        Click("Menu", pages[2].transform, ui.GoMenu);
        Text timerText = Label("TimerText", pages[3].transform);
        Image failTimer = Picture("FailTimer", pages[3].transform);
        Button continueButton = Click("Continue", pages[3].transform, ui.VideoContinue);
        Click("Resume", pages[4].transform, ui.ResumeGame);
        Click("Menu", pages[4].transform, ui.GoMenu);
        GameObject soundOnIcon = Ui("SoundOnIcon", pages[4].transform);
        GameObject soundOffIcon = Ui("SoundOffIcon", pages[4].transform);
        Click("Retry", pages[5].transform, ui.Retry);
        Click("Menu", pages[5].transform, ui.GoMenu);

        // Countdown, reset text, banner, help and map sit directly on the canvas, outside the
        // pages, so hiding a page does not hide them.
        Text countDown = Label("CountDown", canvas.transform);
        Text resetText = Label("ResetText", canvas.transform);
        GameObject banner = Ui("MetersBanner", canvas.transform);
        banner.AddComponent<Text>();
        banner.AddComponent<SpecialTextIngame>();
        Animator bannerAnimator = banner.AddComponent<Animator>();
        bannerAnimator.runtimeAnimatorController = new RuntimeAnimatorController().AddState("Show", 1.5f, null, "HideTextAnim");

        GameObject helpUi = Ui("HelpUI", canvas.transform);
        Text helpText = Label("HelpText", helpUi.transform);
        // The help animations are ordered right, up, down.
        GameObject[] helpAnimations = { Ui("SwipeRightAnim", helpUi.transform), Ui("SwipeUpAnim", helpUi.transform), Ui("SwipeDownAnim", helpUi.transform) };
        GameObject helpPopup = Ui("HelpFinishPopup", helpUi.transform);
        helpPopup.SetActive(false);
        // Only the non-AI bike gets a PlayerHelp (see Bike), so this lookup must use the player;
        // on the opponent it would return null and the HelpOk handler would fail.
        PlayerHelp help = player.GetComponent<PlayerHelp>();
        Click("HelpOk", helpPopup.transform, help.ReloadScene);
        help.Set("helpText", helpText).Set("helpAnimations", helpAnimations).Set("helpFinishPopup", helpPopup);

        GameObject map = Ui("RaceMap", canvas.transform);
        // Both map points are children of RaceMap and are handed to GameManager as _point1 and
        // _point2.
        RectTransform point1 = (RectTransform)Ui("PlayerPoint", map.transform).transform;
        RectTransform point2 = (RectTransform)Ui("OpponentPoint", map.transform).transform;

        GameObject loading = Ui("IngameLoading", null);
        Canvas loadingPage = loading.AddComponent<Canvas>();
        // The loading canvas has no parent and starts disabled.
        loadingPage.enabled = false;

        // Three sprites, one for each of the three collectables (Fuel, Battery, Toolkit) whose
        // _myIndex runs 0 to 2 in Prefabs.
        Sprite[] collectableSprites = Sprites("Collectable", 3);
        // The keys are used exactly as written, including spellings such as sounOn.
        ui.Set("pages", pages)
            .Set("textfields", textfields)
            .Set("_soundManager", sound)
            .Set("loadingPage", loadingPage)
            .Set("testVideoButton", testVideo)
            .Set("pauseButton", pause)
            .Set("sounOn", soundOnIcon)
            .Set("soundOff", soundOffIcon)
            .Set("failtimer", failTimer)
            .Set("timerTxt", timerText)
            .Set("continueBtn", continueButton)
            .Set("_retryText", retry.GetComponentInChildren<Text>(true))
            .Set("failTxt", failText)
            .Set("coinTxt", coinText)
            .Set("coinPos", coinPos)
            .Set("_coinRef", prefabs["CoinIcon"])
            .Set("_collectableRef", prefabs["CollectableIcon"])
            .Set("ingameCoinStatus", coinStatus)
            .Set("igCollectStatus", collectStatus)
            .Set("igChallengeUI", challengeUi)
            .Set("igTargStatusUI", targetStatusUi)
            .Set("_targetImages", targetImages)
            .Set("_ingameTargetImages", ingameTargetImages)
            .Set("collectableSprites", collectableSprites)
            .Set("targetVehicleSprites", Sprites("Vehicle", 2))
            .Set("_sliderSprite", new Sprite("Slider"));
        // These UIHandler members are assigned directly; the ones above go through Set.
        ui.giftButtons = gifts;
        ui.giftButtonsChMode = challengeGifts;
        ui.ingameDetail = ingameDetail;
        ui._targetCollectedProgress = targetProgress;
        ui._challDetail = challengeDetail;

        ChallengesHandler challenges = Make("ChallengesHandler").AddComponent<ChallengesHandler>();
        challenges._challanges = Challenges();
        // The menu scene sets the same key to false.
        challenges.Set("IsInGame", true);

        // Must come after the bikes (their Awake sets the animators the countdown uses) and the
        // challenge handler (read in Awake), and before TrackCreator (SetCurrentTheme precedes its Start).
        GameObject allSets = Make("AllSets");
        // Built into AllSets, which GameManager also receives as allSets.
        Themes themes = Tracks(allSets.transform, prefabs);
        manager.Set("_player", player.transform)
            .Set("_oppPlayer", opponent.transform)
            .Set("_map", map.transform)
            .Set("_light", sun)
            .Set("_countDownTxt", countDown)
            .Set("resetTxt", resetText)
            .Set("allSets", allSets)
            .Set("otherMaterials", new Material[] { new Material("Sky") })
            .Set("roadThemeObjs", new Material[] { new Material("RoadSide") })
            .Set("subwayObjs", new Material[] { new Material("Tunnel") })
            .Set("waterThemeObjs", new Material[] { new Material("Waves") })
            .Set("textAnimation", bannerAnimator)
            .Set("nightColor", new Color(0.2f, 0.2f, 0.4f))
            .Set("themeColors", new Color[] { new Color(0.2f, 0.2f, 0.4f), new Color(0.9f, 0.5f, 0.3f) })
            .Set("_point1", point1)
            .Set("_point2", point2);
        // Public GameManager members are assigned directly; the rest go through Set above.
        manager.helpUI = helpUi;
        manager._bikeControl = player;
        manager.collectEffect = Particles("CollectEffect", effects.transform);
        manager.fuelEffect = Particles("FuelEffect", effects.transform);
        manager.boosterEffect = boosterEffect;
        manager.blastEffect = blastParticles;
        manager.powerupEffect = Particles("PowerupEffect", effects.transform);
        manager.celebrationEffect = Particles("CelebrationEffect", effects.transform);

        TrackCreator track = Make("TrackCreator").AddComponent<TrackCreator>();
        // The run starts on the subway theme; the other four themes are held in themsList.
        track.themsList = themes;
        track._currentTheme = themes.subwayTheme;
        track.bike = player.transform;
        track.Set("colors", SetColors);

        TrainsCreator trains = Make("TrainsCreator").AddComponent<TrainsCreator>();
        trains._player = player.transform;
        trains._gameManager = manager;
        // Order Fuel, Battery, Toolkit matches each prefab's Collectable._myIndex 0, 1, 2.
        trains.AllCollectables = new GameObject[] { prefabs["Fuel"], prefabs["Battery"], prefabs["Toolkit"] };
        // Every key is a prefab name as registered in Prefabs, for example Stopage1 with a single
        // p and CartBooster for _subwayCarBooster.
        trains.Set("trainObject", prefabs["Train"])
            .Set("_coin", prefabs["Coin"])
            .Set("_coinHelp", prefabs["CoinHelp"])
            .Set("_ramp", prefabs["Ramp"])
            .Set("_fuel", prefabs["Fuel"])
            .Set("_booster", prefabs["Booster"])
            .Set("_flyBooster", prefabs["FlyBooster"])
            .Set("_carBooster", prefabs["CarBooster"])
            .Set("_subwayCarBooster", prefabs["CartBooster"])
            .Set("_challengeBooster", prefabs["ChallengeBooster"])
            .Set("_stoppages", new GameObject[] { prefabs["Stopage1"], prefabs["Stopage2"], prefabs["Stopage3"] })
            .Set("_slideStops", new GameObject[] { prefabs["GATE_Vehicle"], prefabs["Stop_Rotate"], prefabs["GATE_Vehicle2"] })
            .Set("trainObjects", new GameObject[] { prefabs["Train"] })
            .Set("_trainsStatic", new GameObject[] { prefabs["TrainParked"] })
            .Set("vehicles", new GameObject[] { prefabs["AICar"] })
            .Set("vehiclesStatic", new GameObject[] { prefabs["AICarParked"] })
            .Set("sharks", new GameObject[] { prefabs["Shark"] })
            .Set("needPowerups", true);
    }

    /// <summary>A bike: body, collider, the booster trigger, eight bikes and riders, and its scripts.</summary>
    static BikeControl Bike(string name, bool isAI)
    {
        // Layer 8 marks bikes.
        GameObject root = Make(name);
        root.layer = 8;
        Rigidbody body = root.AddComponent<Rigidbody>();
        // Rotation is frozen, so collisions move the bike but never tip or spin it.
        body.constraints = RigidbodyConstraints.FreezeRotation;
        BoxCollider box = root.AddComponent<BoxCollider>();
        box.center = Vector3.up;
        // With centre (0,1,0) and size (1,2,2), the collider spans y 0 to 2 above the root and z
        // -1 to 1.
        box.size = new Vector3(1, 2, 2);
        AudioSource engine = root.AddComponent<AudioSource>();
        BikeControl bike = root.AddComponent<BikeControl>();
        RunnerControl runner = root.AddComponent<RunnerControl>();

        BoxCollider boosterTrigger = Box("BoosterTrigger", root.transform, Vector3.zero, new Vector3(2, 2, 3), trigger: true);
        // With size (2,2,3) and centre (0,1,1), the booster trigger spans z -0.5 to 2.5, reaching
        // further ahead of the bike than the body collider does.
        boosterTrigger.center = new Vector3(0, 1, 1);
        boosterTrigger.gameObject.AddComponent<PlayerBooster>().Set("_player", bike);

        Transform bikeBody = Make("BikeBody", root.transform).transform;
        Transform body2 = Make("Body2", bikeBody).transform;
        // Sized by MenuScene.Bikes, so the run carries one model and rider per bike offered on the
        // menu.
        GameObject[] bikeSet = new GameObject[MenuScene.Bikes];
        GameObject[] bodySet = new GameObject[MenuScene.Bikes];
        // A single event asset is shared by the Jump state of all eight riders.
        JumpEndedEvent jumpEnded = ScriptableObject.CreateInstance<JumpEndedEvent>();
        for (int i = 0; i < MenuScene.Bikes; i++)
        {
            // Model and rider names are one-based (BikeModel1, Rider1) while array slots are
            // zero-based; all of them sit under Body2.
            bikeSet[i] = Make("BikeModel" + (i + 1), body2);
            foreach (string wheel in new[] { "FrontWheel", "BackWheel" })
            {
                // Each model gets a FrontWheel and a BackWheel that turn sideways.
                Make(wheel, bikeSet[i].transform).AddComponent<BikeWheel>()._dir = BikeWheel.RotationDirection.side;
            }
            bodySet[i] = Make("Rider" + (i + 1), body2);
            Animator animator = bodySet[i].AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("Slide", 0.8f, "Roll", "SlideFinished")
                .AddState("Jump", 0.9f, "Jump", null, jumpEnded)
                .AddState("Victory", 2f, "Victory");
            // Each rider gets a BikeCharecter pointing back to this bike.
            bodySet[i].AddComponent<BikeCharecter>().Set("_player", bike);
            Make("Mesh", bodySet[i].transform).AddComponent<SkinnedMeshRenderer>();
        }
        bike.bikeSet = bikeSet;
        bike.bodySet = bodySet;
        bike.Set("IsAI", isAI)
            .Set("_soundSource", engine)
            .Set("_rigidBody", body)
            .Set("_particles", Particles("DriftParticles", root.transform))
            .Set("sheildEffect", Make("Shield", root.transform))
            .Set("bikeLight", Make("BikeLight", root.transform))
            .Set("bikeBody", bikeBody)
            .Set("body2", body2);

        // Car and cart sit 5 units behind the root, the car 2 units up, and both start inactive.
        // RunnerControl holds them together with the chopper.
        GameObject car = Make("Car", root.transform, new Vector3(0, 2, -5));
        car.SetActive(false);
        GameObject cart = Make("Cart", root.transform, new Vector3(0, 0, -5));
        cart.AddComponent<Animation>();
        cart.SetActive(false);
        runner.Set("_bike", bike);
        runner.chopper = Make("Chopper", root.transform);
        runner._car = car;
        runner._trally = cart;

        // The AI bike is steered by AiController; the player gets swipe control
        // (JumpSliderControl) and PlayerHelp instead.
        if (isAI)
        {
            root.AddComponent<AiController>().Set("playerControl", bike);
        }
        else
        {
            root.AddComponent<JumpSliderControl>().Set("_bike", bike);
            root.AddComponent<PlayerHelp>().Set("_bike", bike);
        }
        return bike;
    }

    /// <summary>
    /// The five themes; each set is two copies of a 336-long section with its ground box. The last
    /// two subway and road sets are the hill sets; subway sets 5 and 6 lay coin rows (SpecialTrack).
    /// </summary>
    static Themes Tracks(Transform parent, Dictionary<string, GameObject> prefabs)
    {
        // The set count for each theme is passed into Theme; hills is how many of the last sets
        // become hill sets.
        Themes themes = new Themes();
        // Shared by every theme, so sections never overlap. Each section sits at z = -5000 - 400 ×
        // placed. The 50th and last section (placed 49) lands at -24600. Each 336-long section
        // leaves a 64-unit gap before the next.
        int placed = 0;
        Pair[] Theme(string theme, int sets, int hills)
        {
            Pair[] pairs = new Pair[sets];
            for (int i = 0; i < sets; i++)
            {
                pairs[i] = new Pair();
                // i >= sets - hills marks the last hills sets. Subway (9, 2) gives sets 7 and 8;
                // Road (6, 2) gives 4 and 5; Water (4, 2) gives 2 and 3; Bridge and Sky (hills 0)
                // give none.
                pairs[i].A = Section(theme + "_Set" + i + "_A", theme, i, i >= sets - hills);
                // A and B are built from identical arguments, so the two halves of a pair have the
                // same contents.
                pairs[i].B = Section(theme + "_Set" + i + "_B", theme, i, i >= sets - hills);
            }
            return pairs;
        }
        Transform Section(string name, string theme, int set, bool hill)
        {
            GameObject section = Make(name, parent, new Vector3(0, 0, -5000 - 400 * placed++));
            // Ground box centre z 168 and length 336 span local z 0 to 336. Centre y -0.5 and
            // height 1 put its top at y 0. Layer 11 marks ground.
            Mesh(Box("Ground", section.transform, new Vector3(0, -0.5f, 168), new Vector3(14, 1, 336), layer: 11).gameObject, theme);
            // The hill case takes precedence: Water set 2 is a hill, so it gets no turn triggers.
            if (hill)
            {
                Box("StationTrigger", section.transform, new Vector3(0, 1, 2), new Vector3(14, 2, 1), "StationTrigger", trigger: true);
                Box("StationTriggerExit", section.transform, new Vector3(0, 1, 330), new Vector3(14, 2, 1), "StationTriggerExit", trigger: true);
                Box("RampBig", section.transform, new Vector3(0, 0.2f, 200), new Vector3(2, 0.4f, 2), "RampBig");
                // The rock alternates sides by set number: set 8 (even) puts it at x -4, set 7 at
                // x 4.
                Box("Rock", section.transform, new Vector3(set % 2 == 0 ? -4 : 4, 1, 120), new Vector3(2, 2, 2), "Danger2");
            }
            else if (set == 1)
            {
                // Set 1 of every theme gets this trigger, because no theme's set 1 is a hill.
                Box("NightTrigger", section.transform, new Vector3(0, 1, 150), new Vector3(14, 4, 1), "NightTrigger", trigger: true);
            }
            else if (set == 2)
            {
                string[] turns = { "RightTurn", "LeftTurn", "NoTurn" };
                for (int i = 0; i < turns.Length; i++)
                {
                    // Three full-width triggers at z 100, 150 and 200, tagged RightTurn, LeftTurn
                    // and NoTurn in that order.
                    BoxCollider turn = Box(turns[i], section.transform, new Vector3(0, 2, 100 + 50 * i), new Vector3(14, 6, 1), turns[i], trigger: true);
                    // Each turn trigger gets a kinematic Rigidbody, so it moves only when moved by
                    // code.
                    turn.gameObject.AddComponent<Rigidbody>().isKinematic = true;
                }
            }
            // Subway sets 5 and 6 are neither hills nor set 1 or 2, so besides the ground they get
            // only SpecialTrack, with a start point 20 units into the section.
            if (theme == "Subway" && (set == 5 || set == 6))
            {
                SpecialTrack special = section.AddComponent<SpecialTrack>();
                special.Set("_coin", prefabs["Coin"]).Set("_fuel", prefabs["Fuel"]).Set("startPoint", Make("StartPoint", section.transform, Vector3.forward * 20).transform);
            }
            return section.transform;
        }
        themes.subwayTheme = Theme("Subway", 9, 2);
        themes.roadTheme = Theme("Road", 6, 2);
        themes.bridgeTheme = Theme("Bridge", 3, 0);
        themes.waterTheme = Theme("Water", 4, 2);
        themes.skyTheme = Theme("Sky", 3, 0);
        return themes;
    }

    /// <summary>The assets TrainsCreator, SpecialTrack and UIHandler instantiate.</summary>
    static Dictionary<string, GameObject> Prefabs()
    {
        Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        // Registers under the root's name, so a repeated name replaces the earlier entry. Returns
        // the object passed in, not MakePrefab's result.
        GameObject Prefab(GameObject root)
        {
            prefabs[root.name] = Host.MakePrefab(root);
            return root;
        }
        GameObject Pickup(string name, string tag, float height)
        {
            // Pickups are 1 × height × 1 triggers with a Destroyer; CoinHelp is the 2.5-tall coin.
            GameObject go = Box(name, null, Vector3.zero, new Vector3(1, height, 1), tag, trigger: true).gameObject;
            go.AddComponent<Destroyer>();
            return Prefab(go);
        }
        // Traffic: the collider on the root, reaching a little below the track so the riders' rays
        // along the ground see it; an AudioSource that Fail silences.
        GameObject Traffic(string name, string tag, int layer, Vector3 center, Vector3 size, bool trigger, bool vehicle, float speed)
        {
            BoxCollider box = Box(name, null, Vector3.zero, size, tag, layer, trigger);
            box.center = center;
            GameObject go = box.gameObject;
            go.AddComponent<TrainMovement>()._speed = speed;
            go.AddComponent<Destroyer>().Set("isVehicle", vehicle);
            Make("Sound", go.transform).AddComponent<AudioSource>();
            return go;
        }

        Pickup("Coin", "Coin", 1);
        Pickup("CoinHelp", "Coin", 2.5f);
        Pickup("Booster", "Booster", 1);
        Pickup("FlyBooster", "flyBooster", 1);
        Pickup("CarBooster", "carBooster", 1);
        Pickup("CartBooster", "trallyBooster", 1);
        // ChallengeBooster shares the Booster tag, so only its prefab name sets it apart from
        // Booster.
        Pickup("ChallengeBooster", "Booster", 1);
        string[] collectables = { "Fuel", "Battery", "Toolkit" };
        for (int i = 0; i < collectables.Length; i++)
        {
            // All three collectables carry the Fuel tag; only _myIndex (0, 1, 2) distinguishes
            // them.
            GameObject item = Box(collectables[i], null, Vector3.zero, new Vector3(1, 2, 1), "Fuel", trigger: true).gameObject;
            item.AddComponent<Collectable>()._myIndex = i;
            item.AddComponent<Destroyer>();
            Prefab(item);
        }
        Prefab(Box("Ramp", null, Vector3.zero, new Vector3(2.4f, 0.4f, 3), "Ramp").gameObject);

        for (int i = 1; i <= 3; i++)
        {
            // Stoppages are static (speed 0, not vehicles). Centre (4,-0.35) with size (12,1.5)
            // spans x -2 to 10 and y -1.1 to 0.4.
            Prefab(Traffic("Stopage" + i, "Danger", 9, new Vector3(4, -0.35f, 0), new Vector3(12, 1.5f, 0.5f), true, false, 0));
        }
        foreach (string name in new[] { "GATE_Vehicle", "Stop_Rotate", "GATE_Vehicle2" })
        {
            BoxCollider gate = Box(name, null, Vector3.zero, new Vector3(12, 2.8f, 0.5f), "SlideObstacle", trigger: true);
            // Gate centre (4,0.3) with height 2.8 spans y -1.1 to 1.7, across the same x range as
            // the stoppages.
            gate.center = new Vector3(4, 0.3f, 0);
            gate.gameObject.AddComponent<Destroyer>();
            Prefab(gate.gameObject);
        }

        GameObject shellA = Box("TrainShellA", null, Vector3.zero, new Vector3(2.4f, 3.2f, 5), "Danger", 9).gameObject;
        // Centre y -0.6 with height 3.2 spans y -2.2 to 1.0, matching the Train collider below.
        shellA.GetComponent<BoxCollider>().center = new Vector3(0, -0.6f, 0);
        shellA.AddComponent<SnakeShell>().Set("gap", 5.5f);
        // Cloned before registration, so the copy carries the same collider, centre and SnakeShell
        // gap.
        GameObject shellB = Object.Instantiate(shellA);
        shellB.name = "TrainShellB";
        Prefab(shellA);
        Prefab(shellB);
        GameObject Train(string name, int shells, float speed)
        {
            // The vehicle flag follows speed: Train (speed 20) counts as a vehicle, TrainParked
            // (speed 0) does not.
            GameObject go = Traffic(name, "Danger", 9, new Vector3(0, -0.6f, 0), new Vector3(2.4f, 3.2f, 5), false, speed > 0, speed);
            SnakeControler snake = go.AddComponent<SnakeControler>();
            // The moving train has 5 shells and the parked one 4; both draw from the same two
            // shell objects.
            snake.totalShells = shells;
            snake.Set("snakeShell", new GameObject[] { shellA, shellB });
            return go;
        }
        Prefab(Train("Train", 5, 20));
        GameObject parked = Train("TrainParked", 4, 0);
        // Parked runs before Prefab, so the registered object already holds its ramp and points.
        Parked(parked);
        Prefab(parked);
        // Car centre y -1.1 with height 2.2 spans y -2.2 to 0.
        Prefab(Traffic("AICar", "Danger", 9, new Vector3(0, -1.1f, 0), new Vector3(2.4f, 2.2f, 4), false, true, 20));
        GameObject parkedCar = Traffic("AICarParked", "Danger", 9, new Vector3(0, -1.1f, 0), new Vector3(2.4f, 2.2f, 4), false, false, 0);
        Parked(parkedCar);
        Prefab(parkedCar);
        Prefab(Traffic("Shark", "Danger", 9, new Vector3(0, -1.1f, 0), new Vector3(2, 2.2f, 4), false, true, 20));

        // UI icons UIHandler receives as _coinRef and _collectableRef.
        GameObject coinIcon = Ui("CoinIcon", null);
        coinIcon.AddComponent<Image>();
        Prefab(coinIcon);
        GameObject collectableIcon = Ui("CollectableIcon", null);
        collectableIcon.AddComponent<Image>();
        Prefab(collectableIcon);
        return prefabs;
    }

    /// <summary>A parked vehicle: a ramp up front, pickup points on its roof.</summary>
    static void Parked(GameObject go)
    {
        // The ramp sits 1.8 below the root and spans z -6 to -3, in front of the vehicle's body.
        Box("Ramp", go.transform, new Vector3(0, -1.8f, -4.5f), new Vector3(2.4f, 0.4f, 3), "Ramp");
        // Points at z 0 and 8, a powerup point at z 14, all 2 units up.
        Transform[] points = { Make("Point0", go.transform, new Vector3(0, 2, 0)).transform, Make("Point1", go.transform, new Vector3(0, 2, 8)).transform };
        Transform[] powerupPoints = { Make("PowerupPoint", go.transform, new Vector3(0, 2, 14)).transform };
        go.AddComponent<StaticTrafficObject>().Set("points", points).Set("powerupPoints", powerupPoints);
    }
}
