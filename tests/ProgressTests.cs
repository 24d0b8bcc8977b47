// Jobs 23-27: progress and days, end of day screens, menus and scenes, level data files, small scene helpers.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using pelviria;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : SceneTest
{
    /// <summary>
    /// Passes when the two points are within 1e-3 units of each other, so small float error from
    /// transform math does not fail a round trip; the message prints both vectors.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual)
        => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"{expected} != {actual}");

    // A text with a screen component on the same object; field names the component's text field.
    private static TextMeshProUGUI Shown<C>(string field = null) where C : Component
    {
        var text = Add<TextMeshProUGUI>(typeof(C).Name);
        var c = text.gameObject.AddComponent<C>();
        // With no field name nothing is assigned, so components such as SumDays and StarsLeft get
        // no text reference from this helper and the test still reads the returned text.
        if (field != null) Host.Set(c, field, text);
        return text;
    }

    // Job 23: the debug ChangeProgress button writes progress, then a new day moves on mid-week.
    [Fact]
    public void ChangeProgressThenNewDayMovesToTheNextDay()
    {
        ChangeProgress change = null;
        // ChangeProgress is given week 1, day 3, patience 4, two wins, one loss and the both
        // interval; Change() writes these into progress before any day change.
        Build(() => change = Set(Add<ChangeProgress>("ChangeProgress"), ("_week", 1), ("_day", 3), ("_patience", 4f),
            ("_winCount", 2), ("_loseCount", 1), ("_dayInterval", DayInterval.both)));
        change.Change();
        // From day 3 this is a mid-week step: day 4, the interval goes back to start, and no
        // new-week screen is flagged.
        new DaySettings().NewDay();

        // Fresh PlayerProgress and DaySettings objects read what ChangeProgress and NewDay wrote,
        // so the data is expected to live in shared state rather than in each instance.
        PlayerProgressData p = new PlayerProgress().Data;
        DaySettingsData d = new DaySettings().Data;
        // Day 4 is 3 + 1; the other values are kept as set, newGameIsWas is expected to be raised
        // by the change, and the player is not fired.
        Assert.Equal((1, 4, 4f, 2, 1, true, false), (p.week, p.day, p.patience, p.winCount, p.lossCount, p.newGameIsWas, p.fired));
        Assert.Equal((4, DayInterval.start, false), (d.day, d.currentDayInterval, d.showNewWeekUI));
    }

    // Day 7 rolls into week 2; patience under the week's threshold (5 in Week 1) fires the player.
    [Theory]
    [InlineData(5f, false)]
    [InlineData(4.5f, true)]
    public void NewDayAfterDaySevenStartsTheNextWeekOrFires(float patience, bool fired)
    {
        // With patience 5 the player is expected to stay and with 4.5 to be fired, because Week
        // 1's threshold is 5 and only patience below it fires.
        var progress = new PlayerProgress();
        var days = new DaySettings();
        progress.SetPatience(patience);
        progress.SetDay(7);
        days.SetDay(7);
        // Both progress and day settings sit on day 7, so NewDay rolls over into week 2, day 1.
        days.NewDay();

        Assert.Equal((2, 1, fired), (progress.Data.week, progress.Data.day, progress.Data.fired));
        // The new-week screen is flagged only when the player was not fired.
        Assert.Equal((1, !fired), (days.Data.day, days.Data.showNewWeekUI));
        // When fired, the week settings stay on week 1 although progress already shows week 2; the
        // continue threshold is 5 either way.
        Assert.Equal((fired ? 1 : 2, 5), (new WeekSettings().Data.Week, new WeekSettings().Data.PatienceForContinue));
    }

    [Fact]
    public void HealthStaysInRangeAndProgressReloadsFromDisk()
    {
        var progress = new PlayerProgress();
        // 150 is expected to be clamped to the maximum of 100.
        progress.SetHealth(150);
        Assert.Equal(100f, progress.Data.health);
        // 100 − 130 = −30, which is expected to be clamped up to 0.
        progress.AddHealth(-130);
        Assert.Equal(0f, progress.Data.health);
        // From 0, adding 40 gives 40, the health value checked after the reload.
        progress.AddHealth(40);
        progress.AddWin();
        new DaySettings().SetDay(6);
        new WeekSettings().LoadNewWeek(3);

        // Clearing the in-memory copies forces the next reads to come from disk, so the values
        // below prove they were saved: health 40, one win, day 6, week 3.
        PlayerProgress.ClearGlobalData();
        DaySettings.ClearGlobalData();
        WeekSettings.ClearGlobalData();
        Assert.Equal((40f, 1), (new PlayerProgress().Data.health, new PlayerProgress().Data.winCount));
        Assert.Equal(6, new DaySettings().Data.day);
        // Week 3's continue threshold is expected to be 5, the same as Week 1's.
        Assert.Equal((3, 5), (new WeekSettings().Data.Week, new WeekSettings().Data.PatienceForContinue));
    }

    [Theory]
    [InlineData("1", "day")]
    [InlineData("21", "day")]
    [InlineData("3", "days24")]
    [InlineData("5", "days")]
    [InlineData("10", "days")]
    public void DeclensionFollowsTheLastDigit(string number, string form)
    {
        // The form is chosen by the number's last digit: 1 and 21 end in 1 and take "day", 3 ends
        // in 2–4 and takes "days24", and 5 and 10 end in 5–9 or 0 and take "days".
        TextMeshProUGUI numberText = null, word = null;
        Build(() =>
        {
            numberText = Add<TextMeshProUGUI>("Number");
            word = Add<TextMeshProUGUI>("Word");
            Set(Add<NumericalDeclension>("Declension"), ("_number", numberText), ("_text", word), ("_declension1", "day"),
                ("_declension24", "days24"), ("_declension0_59", "days"), ("_isUpdate", true));
        });
        // The text changes only after Build, so the component must pick it up on its own;
        // _isUpdate was set so it rereads the number each frame.
        numberText.text = number;
        // One frame lets the component's update run on the new number before the word is read.
        Frames(1);
        Assert.Equal(form, word.text);
    }

    [Fact]
    public void LoadOfAMissingFileGivesNull()
        => Assert.Null(new SaveSystem().Load<List<OrderData>>(Path.Combine(PersistentPath, "Missing")));

    // Job 24: at zero health the dismissal darkens the screen and, once dark, runs its actions.
    [Fact]
    public void ZeroHealthDarkensTheScreenThenRunsItsActions()
    {
        // Week 2, day 3, patience 2 and health 0 are written before Build, so the screens show
        // this state from their first frame.
        var progress = new PlayerProgress();
        progress.SetWeek(2);
        progress.SetDay(3);
        progress.SetPatience(2);
        progress.SetHealth(0);
        HealthDismissal dismissal = null;
        Image image = null;
        GameObject select = null, standard = null, final = null;
        TextMeshProUGUI reason = null, sum = null, left = null, next = null, stars = null, starsLeft = null, percent = null;
        Slider health = null;
        Build(() =>
        {
            image = Add<Image>("DarkScreen");
            // The dark screen starts fully transparent, so the fade can be measured from 0 to 1.
            image.color = new Color(0f, 0f, 0f, 0f);
            reason = Shown<ReasonDismissal>("_text");
            // Each reason list has one entry, so whichever list is used, the chosen text is known:
            // "late" by default and "hurt" after a health dismissal.
            var why = Set(reason.GetComponent<ReasonDismissal>(), ("_defaultDismissal", new[] { "late" }),
                ("_healthDismissal", new[] { "hurt" }), ("_patienceDismissal", new[] { "rude" }));
            select = Make("WeekDaySelect");
            select.SetActive(false);
            // The dark-screen actions call ReasonDismissal.HealthDismissal, so the reason text
            // switches to "hurt" only once those actions run.
            dismissal = Set(Add<HealthDismissal>("HealthDismissal"), ("_UIWeekDaySelect", select), ("_endActions", Make("End")),
                ("_darkScreen", image.gameObject.AddComponent<DarkScreen>()),
                ("_darkScreenActions", Set(Add<DarkScreenActions>("Fired"), ("_actions", On(why.HealthDismissal)))));

            sum = Shown<SumDays>();
            left = Shown<IntervalDaysText>("_text");
            next = Shown<NextWeekText>("_text");
            stars = Shown<StarCounterText>("_starCounterText");
            starsLeft = Shown<StarsLeft>();
            standard = Make("Days");
            final = Make("FinalDay");
            Set(Add<MapWeekInfo>("MapWeekInfo"), ("_standartDays", standard), ("_finalDay", final));
            health = Add<Slider>("Health");
            health.gameObject.AddComponent<SliderDamage>();
            var healing = Add<Slider>("Healing");
            // A healing slider at 0.25 is expected to show 25.0% with one decimal.
            healing.value = 0.25f;
            percent = Shown<Percent>("_percentText");
            Set(percent.GetComponent<Percent>(), ("_slider", health), ("_healingSlider", healing));
        });
        Frames(1);
        // For week 2, day 3 and patience 2: 4 = 7 − 3 days left, 3 is the next week, "2 / 5" is
        // patience over the threshold of 5, and 3 = 5 − 2 stars still needed.
        Assert.Equal(new[] { "9 дней", "4", "3", "2 / 5", "3", (0.25f * 100).ToString("F1") + "%" },
            new[] { sum.text, left.text, next.text, stars.text, starsLeft.text, percent.text });
        // Day 3 is not the final day, so the standard days panel shows and the final one hides;
        // the health slider follows health 0.
        Assert.Equal((true, false, 0f), (standard.activeSelf, final.activeSelf, health.value));
        // Before any dismissal the default reason is shown with its prefix.
        Assert.Equal("Причина увольнения: late", reason.text);

        // CheckHealth sees health 0 and starts the fade; the reason is expected to stay on the
        // default until the screen is fully dark.
        dismissal.CheckHealth();
        Frames(30);
        // About halfway through the fade after 30 frames, alpha is between 0.4 and 0.6, and the
        // actions have not run yet.
        Assert.InRange(image.color.a, 0.4f, 0.6f);
        Assert.EndsWith("late", reason.text);
        Frames(32);
        // After 62 frames in all the screen is fully dark, and the actions have run and switched
        // the reason to "hurt".
        Assert.Equal(1f, image.color.a);
        Assert.EndsWith("hurt", reason.text);
        // The week and day select stays hidden through the dismissal.
        Assert.False(select.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    // Job 25: the main menu starts a new game into the map, which restarts by button and by R.
    [Fact]
    public void MenuStartsTheGameAndTheMapReloads()
    {
        // maps counts each build of the MainMap scene, so reloads can be counted; again and ui1
        // count calls of the menu's other actions.
        int maps = 0, again = 0, ui1 = 0;
        GameObject play = null;
        NewGameNode newGame = null;
        Scaena scaena = null;
        Host.RegisterScene("MainMenu", () =>
        {
            play = Make("Play");
            Set(play.AddComponent<PlayNode>(), ("_node", Make("PlayLabel")));
            newGame = Set(Add<NewGameNode>("NewGame"), ("_firstNewGame", On(Add<LevelSelectScript>("Levels").LevelSelect)),
                ("_defaultNewGame", On(() => again++)));
            Set(Add<UI1Logic>("UI1"), ("_actionUI1", On(() => ui1++)));
        });
        Host.RegisterScene("MainMap", () =>
        {
            maps++;
            scaena = Add<Scaena>("Scaena");
            scaena.gameObject.AddComponent<Restart>();
            // StartUI's start actions call TempusCorruptor.Stop on each map load; the test later
            // expects Time.timeScale to be 0.
            Set(Add<StartUI>("StartUI"), ("_startActions", On(Add<TempusCorruptor>("Tempus").Stop)));
        });
        SceneManager.LoadScene("MainMenu");
        // On the first menu load the play button is expected to be hidden, since no game has been
        // started yet.
        Assert.False(play.activeSelf);
        // The first new game takes the _firstNewGame branch, LevelSelect, which loads MainMap
        // once.
        newGame.NewGame();
        Assert.Equal(("MainMap", 1), (SceneManager.GetActiveScene().name, maps));

        // RestartLevel and then the R key each reload the map, so after two frames maps is 1 + 2 =
        // 3.
        scaena.RestartLevel();
        Host.Press("<Keyboard>/r");
        Frames(2);
        Assert.Equal((3, 0f), (maps, Time.timeScale));

        // The UI1 flag is raised only while the menu loads and is cleared after it, so UI1Logic's
        // action is expected to run from that load.
        UI1Logic.SetOpenUI1(true);
        SceneController.LoadScene("MainMenu");
        UI1Logic.SetOpenUI1(false);
        // Once a game has started, the play button shows on the menu.
        Assert.True(play.activeSelf);
        // A second new game takes _defaultNewGame instead of the first-game branch and stays on
        // MainMenu; again and ui1 are each 1.
        newGame.NewGame();
        Assert.Equal((1, 1, "MainMenu"), (again, ui1, SceneManager.GetActiveScene().name));
        Assert.Empty(Host.Exceptions);
    }

    // Job 25: the map opens only at the day's start; later a dialogue says why not.
    [Fact]
    public void MapOpensOnlyAtTheDayStartElseADialogueSaysWhy()
    {
        int opens = 0;
        MapUI map = null;
        DialogLogic logic = null;
        TextMeshProUGUI line = null;
        // The not-allowed dialog is a one-node graph whose only sentence is "Not now", so the
        // shown line can be checked exactly.
        var graph = ScriptableObject.CreateInstance<DialogNodeGraph>();
        var node = ScriptableObject.CreateInstance<SentenceNode>();
        Host.Set(node, "_sentence", "Not now");
        graph.NodesList.Add(node);
        Build(() =>
        {
            line = Add<TextMeshProUGUI>("Sentence");
            logic = Add<DialogLogic>("DialogLogic");
            logic._dialogBehaviour = Set(Add<DialogBehaviour>("Dialog"), ("_sentencePanel", Make("Panel")),
                ("_characterNameText", Add<TextMeshProUGUI>("Name")), ("_sentenceText", line), ("_answerPanel", Add<AnswerPanel>("Answers")));
            map = Set(Add<MapUI>("MapUI"), ("_dialogLogic", logic), ("_noOpenMapDialog", graph), ("_eventsOnOpen", On(() => opens++)));
        });
        // One frame lets the dialog and map components start before the map is asked to open.
        Frames(1);
        // At the day's start the map opens: the open events run once and no dialog shows.
        map.CheckIsStartDay();
        Assert.Equal((1, false), (opens, logic.DialogIsActive));

        // With the interval moved to both, the day is no longer at its start, so the map stays
        // shut; opens stays 1 and the dialog shows "Not now".
        new DaySettings().SetDayInterval(DayInterval.both);
        map.CheckIsStartDay();
        Assert.Equal((1, true, "Not now"), (opens, logic.DialogIsActive, line.text));
    }

    // Job 26: the editor saves the order marks, loads them back into the map and saves the same file again.
    [Fact]
    public void EditorSaveThenLoadRebuildsTheSameMarks()
    {
        CreateMarks createMarks = null;
        Mark prefab = null, old = null;
        Host.RegisterScene("MainMap", () =>
        {
            Make("Arrow", null, typeof(MeshRenderer), typeof(Arrow));
            // The prefab is made into an asset, so rebuilding the marks replaces the scene marks
            // but leaves the prefab alive, as checked below.
            prefab = Host.MakeAsset(Make("MarkPrefab", null, typeof(Mark))).GetComponent<Mark>();
            old = Make("A", null, typeof(Mark)).GetComponent<Mark>();
            // Mark A at x 2.5, z 15 within bounds from LowerLeft at the origin to TopRight at (10,
            // 0, 20) is 0.25 across x and 0.75 along z; the saved data holds it as (0.75, 0.25).
            old.transform.SetPositionAndRotation(new Vector3(2.5f, 1f, 15f), Quaternion.Euler(0f, 90f, 0f));
            var b = Make("B", null, typeof(Mark)).GetComponent<Mark>();
            b.transform.position = new Vector3(5f, 0f, 10f);
            var top = Make("TopRight").transform;
            top.position = new Vector3(10f, 0f, 20f);
            var order = new OrderData { marks = new[] { old, b }, timeInSeconds = 90 };
            createMarks = Set(Add<CreateMarks>("CreateMarks"), ("_mbLowerLeft", Make("LowerLeft").transform), ("_mbTopRight", top),
                ("_orders", new List<OrderData> { order }), ("_markPrefab", prefab));
        });
        SceneManager.LoadScene("MainMap");
        string first = Path.Combine(PersistentPath, "First"), second = Path.Combine(PersistentPath, "Second");
        // Save, load, then save again: the second file must match the first, so loading must
        // rebuild the marks the first save described.
        createMarks.EditorSave(first);
        createMarks.EditorLoad(first);
        createMarks.EditorSave(second);

        Mark[] marks = Object.FindObjectsByType<Mark>(FindObjectsSortMode.None);
        // The hand-placed mark A is destroyed by the load, which Unity's null check shows as null,
        // while the prefab asset survives.
        Assert.True(old == null && prefab != null);
        Assert.Equal(2, marks.Length);
        // Each rebuilt mark is parented under the CreateMarks object.
        Assert.All(marks, m => Assert.Same(createMarks.transform, m.transform.parent));
        // The same file but for the marks' instance ids: the rebuilt marks are new objects.
        string Marks(string folder) => System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(Path.Combine(folder, "Marks")), "\"instanceID\": \\d+", "");
        Assert.Equal(Marks(first), Marks(second));
        OrderData saved = new SaveSystem().Load<List<OrderData>>(Path.Combine(second, "Marks")).Single();
        // The order's 90 seconds come back unchanged, and the first mark's position is stored
        // relative to the bounds rather than as a world position.
        Assert.Equal((90, new Vector2(0.75f, 0.25f)), (saved.timeInSeconds, saved.markDatas[0].InversLerpPosition));
        Assert.Empty(Host.Exceptions);
    }

    // Job 26: the editor loads the mushroom zones into the map and saves them twice; each save writes them once.
    [Fact]
    public void EditorLoadThenSavingZonesTwiceWritesTheSameFile()
    {
        var box = Add<BoxCollider>("Box");
        (box.isTrigger, box.transform.position) = (true, new Vector3(0f, 0.5f, 10f));
        var zone = new MobZoneData { transformData = new TransformData(box.transform), startMobs = new Mob[0], wakeUpMobs = new Mob[0],
            triggers = new[] { new Trigger { colliderData = new ColliderData(box), transformData = new TransformData(box.transform), layer = "Default" } } };
        string first = Path.Combine(PersistentPath, "First"), second = Path.Combine(PersistentPath, "Second");
        // The source file is written directly through SaveSystem with one order holding one zone,
        // whose one trigger is the box at (0, 0.5, 10).
        new SaveSystem().Save(new List<MobOrderData> { new MobOrderData { mobZoneDatas = new List<MobZoneData> { zone } } }, Path.Combine(first, "MushroomZones"));
        // The static player reference is set before the zones are loaded.
        MobZone.Player = box.transform;
        MushroomZone zones = Set(Add<MushroomZone>("MushroomZone"), ("_mobZones", new List<MobOrder>()));
        zones.EditorLoad(first);
        zones.EditorSave(second);
        // Saving twice to the same folder must give the same file as the source, so a second save
        // replaces the first one's zones instead of adding them again.
        zones.EditorSave(second);
        Assert.Equal(File.ReadAllText(Path.Combine(first, "MushroomZones")), File.ReadAllText(Path.Combine(second, "MushroomZones")));
        Assert.Empty(Host.Exceptions);
    }

    // A zone trigger's collider and world transform come back from a file, under a parent of another scale.
    [Fact]
    public void ColliderAndTransformDataRoundTripThroughAFile()
    {
        var source = Make("Source", Make("Parent").transform);
        // Under a parent of scale 2 a local scale of (1, 2, 3) gives a world scale of (2, 4, 6).
        source.transform.parent.localScale = Vector3.one * 2f;
        source.transform.SetPositionAndRotation(new Vector3(1f, 2f, 3f), Quaternion.Euler(0f, 45f, 0f));
        source.transform.localScale = new Vector3(1f, 2f, 3f);
        var capsule = source.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 1f, 0f);
        capsule.radius = 0.4f;
        capsule.height = 3f;
        capsule.isTrigger = true;
        string file = Path.Combine(PersistentPath, "Trigger");
        new SaveSystem().Save(new Trigger { colliderData = new ColliderData(capsule), transformData = new TransformData(source.transform) }, file);

        Trigger loaded = new SaveSystem().Load<Trigger>(file);
        var target = Make("Target", Make("Other").transform);
        // Under a parent of scale 4 the same world scale needs a local scale of (0.5, 1, 1.5), so
        // ApplyTo has to work from world values, not copy local ones.
        target.transform.parent.localScale = Vector3.one * 4f;
        loaded.transformData.ApplyTo(target.transform);
        // ApplyTo on the target object is expected to add a capsule collider with the saved
        // center, radius, height and trigger flag.
        loaded.colliderData.ApplyTo(target);

        Near(source.transform.position, target.transform.position);
        Near(source.transform.lossyScale, target.transform.lossyScale);
        // Rotations match within 0.01 degrees despite the parents' different scales.
        Assert.True(Quaternion.Angle(source.transform.rotation, target.transform.rotation) < 0.01f);
        var copy = target.GetComponent<CapsuleCollider>();
        Assert.Equal((capsule.center, 0.4f, 3f, true), (copy.center, copy.radius, copy.height, copy.isTrigger));
    }

    // Job 27: the small scene helpers, each doing its part.
    [Fact]
    public void SmallSceneHelpersDoTheirPart()
    {
        var calls = new List<int>();
        var events = Set(Add<AnimationEvent>("AnimationEvent"), ("_actions", new[] { On(() => calls.Add(0)), On(() => calls.Add(1)) }));
        // Index 1 runs the second action and records 1; index 5 is out of range and is expected to
        // do nothing, with no exception by the end of the test.
        events.InvokAction(1);
        events.InvokAction(5);
        // After its listeners are cleared, action 1 adds nothing, and then index 0 records 0,
        // giving [1, 0].
        events.ClearActions(1);
        events.InvokAction(1);
        events.InvokAction(0);
        Assert.Equal(new[] { 1, 0 }, calls);

        var systems = new[] { Add<ParticleSystem>("P0"), Add<ParticleSystem>("P1"), Add<ParticleSystem>("P2") };
        var particles = Add<ParticleController>("Particles");
        (particles.particleSystems, particles.particleSystems1, particles.particleSystems2) = (systems[0], systems[1], systems[2]);
        // The flag is set before PlayParticles, and with it set all three systems are expected to
        // play.
        particles.NeeedMoreMushrom = true;
        particles.PlayParticles();
        Assert.All(systems, s => Assert.True(s.isPlaying));
        particles.StopParticles();
        Assert.All(systems, s => Assert.False(s.isPlaying));

        var armature = Make("Armature").transform;
        armature.position = new Vector3(0f, 5f, 0f);
        var bone = Make("Bone").transform;
        bone.position = new Vector3(1f, 2f, 3f);
        // The armature takes the bone's x and z and keeps its own height: (1, 5, 3) from an
        // armature at y 5 and a bone at (1, 2, 3).
        Set(Add<ArmatureBone>("ArmatureBone"), ("_armature", armature), ("_bone", bone)).TranslateArmature();
        Assert.Equal(new Vector3(1f, 5f, 3f), armature.position);

        var gridRect = (RectTransform)Make("Grid", null, typeof(RectTransform)).transform;
        gridRect.sizeDelta = new Vector2(400f, 1000f);
        var grid = gridRect.gameObject.AddComponent<GridLayoutGroup>();
        gridRect.gameObject.AddComponent<GridAspectCellSize>();
        // For a 400 by 1000 rect the helper is expected to set 120 by 120 cells and a left padding
        // of 10.
        Assert.Equal((new Vector2(120f, 120f), 10), (grid.cellSize, grid.padding.left));

        var label = Add<TextMeshProUGUI>("Label");
        label.text = "abcd";
        label.transform.localPosition = new Vector3(5f, 0f, 0f);
        var follow = Add<SpriteFollowTextEnd>("Follow");
        follow.textField = label;
        follow.spriteTransform = (RectTransform)Make("Icon", null, typeof(RectTransform)).transform;
        var note = (RectTransform)Make("Note", null, typeof(RectTransform)).transform;
        var clip = (RectTransform)Make("Clip", null, typeof(RectTransform)).transform;
        Set(Add<MakeThisNice>("Nice"), ("myRect", note), ("clippyRect", clip));

        var goals = Enumerable.Range(0, 4).Select(i => Make("Goal" + i).transform).ToArray();
        // Goal i sits at (i, 1, 0) turned 30·i degrees in yaw, so every goal's position and
        // rotation differ from the others'.
        for (int i = 0; i < 4; i++) goals[i].SetPositionAndRotation(new Vector3(i, 1f, 0f), Quaternion.Euler(0f, 30f * i, 0f));
        var taker = Add<Animator>("Taker");
        var take = Set(taker.gameObject.AddComponent<TakeObjects>(), ("_animator", taker));
        // The hands go to goals 0 and 1; with IsTaking set, the left hand IK is expected at goal
        // 0's position and the right hand at goal 1's rotation with full weight.
        take.SetHands(goals[0], goals[1]);
        take.IsTaking = true;
        var rider = Add<Animator>("Rider");
        // The pedals are goals 2 and 3 and the rudder handles reuse goals 0 and 1, so feet and
        // hands can be checked against different goals.
        Set(rider.gameObject.AddComponent<CharacterIKForAnimation>(), ("_animator", rider), ("_leftPedal", goals[2]),
            ("_rightPedal", goals[3]), ("_leftRudderHandle", goals[0]), ("_rightRudderHandle", goals[1]));

        // The camera sees the player through a wall, which fades toward half transparency.
        var player = Make("Player").transform;
        // The wall at z 5 stands between the camera object at the origin and the player at z 10,
        // so a cast from one to the other is blocked by it.
        player.position = new Vector3(0f, -1.25f, 10f);
        var wall = Make("Wall", null, typeof(BoxCollider), typeof(MeshRenderer));
        wall.tag = "ChangeTransparency";
        wall.transform.position = new Vector3(0f, 0f, 5f);
        wall.GetComponent<Renderer>().material.color = Color.red;
        // The see-through material starts at Transparency 1; the wall is expected to take this
        // value and fade it while keeping its own red color.
        var seeThrough = new Material((Shader)null) { color = Color.white };
        seeThrough.SetFloat("Transparency", 1f);
        Set(Add<ChangeTransparency>("CameraView"), ("_player", player), ("_shaderGraphMaterial", seeThrough),
            ("_layerMask", (LayerMask)~(1 << 3))).radius = 0.1f;

        var lamp = Add<Light>("Lamp");
        lamp.intensity = 0f;
        lamp.gameObject.SetActive(false);
        var flash = Set(Add<FlashLight>("FlashLight"), ("_light", lamp), ("_changeSpeed", 4f));
        var torch = Make("Torch", null, typeof(Light));
        Set(torch.AddComponent<Flashlight>(), ("_camera", Add<Camera>("Camera")));
        // The input device name is static, so it is saved here and restored at the end to keep
        // other tests unaffected.
        string device = PlayerInput.UseDeviceName;
        PlayerInput.UseDeviceName = "Mouse";
        Host.MoveMouse(new Vector2(1920f, 540f));
        // The lamp starts off and inactive; StartFlash is expected to activate it and pulse its
        // intensity.
        flash.StartFlash();
        var pulse = new List<float>();
        // Intensity is sampled every frame for 30 frames; the test expects a peak of exactly 1 and
        // a last value below 0.5, so the pulse rises and then falls within that time.
        for (int i = 0; i < 30; i++)
        {
            Frames(1);
            pulse.Add(lamp.intensity);
        }

        // These checks come after the 30 frames, so every helper built above has run its per-frame
        // updates by now.
        Assert.Equal(87f, follow.spriteTransform.localPosition.x, 3);
        Assert.InRange(Mathf.DeltaAngle(0f, note.eulerAngles.z), -3f, 3f);
        Assert.Equal(-8.3f, clip.anchoredPosition.y, 3);
        Assert.InRange(clip.anchoredPosition.x, -10f, 10f);
        Assert.Equal((goals[0].position, goals[1].rotation, 1f), (taker.GetIKPosition(AvatarIKGoal.LeftHand),
            taker.GetIKRotation(AvatarIKGoal.RightHand), taker.GetIKPositionWeight(AvatarIKGoal.RightHand)));
        Assert.Equal((goals[2].position, goals[3].position, goals[1].rotation), (rider.GetIKPosition(AvatarIKGoal.LeftFoot),
            rider.GetIKPosition(AvatarIKGoal.RightFoot), rider.GetIKRotation(AvatarIKGoal.RightHand)));
        Material wallMaterial = wall.GetComponent<Renderer>().material;
        Assert.True(wall.GetComponent<ShaderObject>() != null && wall.layer == 3);
        Assert.Equal(Color.red, wallMaterial.color);
        Assert.InRange(wallMaterial.GetFloat("Transparency"), 0.5f, 0.6f);
        // With the mouse moved to x 1920, the torch is expected to turn toward +x.
        Assert.True(torch.transform.forward.x > 0.6f, torch.transform.forward.ToString());
        Assert.True(lamp.gameObject.activeSelf && pulse.Max() == 1f && pulse.Last() < 0.5f);

        // OffToStart is expected to fade the lamp to 0 and then deactivate it within 30 frames.
        flash.OffToStart();
        Frames(30);
        PlayerInput.UseDeviceName = device;
        Assert.Equal((false, 0f), (lamp.gameObject.activeSelf, lamp.intensity));
        Assert.Empty(Host.Exceptions);
    }
}
