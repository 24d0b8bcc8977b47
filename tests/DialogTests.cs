/*
 * Builds small cafe scenes with the SceneTest helpers, then drives them with simulated key taps
 * and frame steps. DialogUI assembles one dialogue UI and DialogLogic and keeps them in the
 * _logic, _sentence, _answers and _text fields. The dialogue tests call it before anything that
 * wires _logic, and the orders and task tests leave those fields null. S, G, Q and Character build
 * sentence nodes, node graphs, questions and character spots, and Streaming writes a day file into
 * a StreamingAssets folder of the test's own. The checks read the shown text, the current graph,
 * the answer lists and the progress saved to disk.
 */
using System.Collections.Generic;
using System.IO;
using pelviria;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;
using UnityEngine.UI;
using Xunit;

// Jobs 18, 19, 21, 22 (cafe dialogues, order choice, tasks) and the rules of the dialogue engine.
public class DialogTests : SceneTest
{
    /// <summary>
    /// Filled only by DialogUI, so they stay null in tests that never call it.
    /// </summary>
    private DialogLogic _logic;
    private GameObject _sentence, _answers;
    private TextMeshProUGUI _text;

    // The cafe's dialogue UI: input, sentence panel, answer panel (a window: header and two columns).
    private void DialogUI()
    {
        Build(() =>
        {
            Make("Input", null, typeof(PlayerInput), typeof(InputSprites));
            GameObject ui = Make("DialogUI");
            // The sentence panel carries both the text and, further down, the character name, so
            // hiding it hides both.
            _sentence = Make("Sentence", ui.transform);
            _text = Add<TextMeshProUGUI>("Text", _sentence.transform);
            var panel = Add<AnswerPanel>("Answers", ui.transform);
            _answers = panel.gameObject;
            GameObject window = Make("Window", _answers.transform);
            // The order Header, Left, Right matters: the tests reach the answer columns as
            // GetChild(0).GetChild(1) and GetChild(2), which is Window, then Left or Right.
            foreach (string n in new[] { "Header", "Left", "Right" }) Make(n, window.transform);
            GameObject button = Make("AnswerButton", null, typeof(Button));
            Add<TextMeshProUGUI>("Label", button.transform);
            // The label button becomes an asset, and its Button goes into the panel's private
            // _buttonPrefab. Set assigns named fields and returns the component it was given.
            Set(panel, ("_buttonPrefab", Host.MakeAsset(button).GetComponent<Button>()));
            var behaviour = Set(ui.AddComponent<DialogBehaviour>(), ("_sentencePanel", _sentence), ("_sentenceText", _text),
                ("_characterNameText", Add<TextMeshProUGUI>("Name", _sentence.transform)), ("_answerPanel", panel));
            // DialogLogic gets the behaviour and the panel before the first frame, so both are
            // wired by the time it starts.
            _logic = ui.AddComponent<DialogLogic>();
            _logic._dialogBehaviour = behaviour;
            _logic.AnswerPanel = panel;
            // An empty list that the engine test fills itself. A sentence's event index is a
            // position in this list.
            _logic.DialogEventsList = new List<DialogEvents>();
        });
        // One frame lets the new components run their Start before any test step.
        Frames(1);
    }

    /// <summary>
    /// Every sentence is spoken by "Anna". The child links it to the next node and stays null when
    /// none is given.
    /// </summary>
    private static SentenceNode S(string text, Node child = null)
    {
        var n = Set(ScriptableObject.CreateInstance<SentenceNode>(), ("_characterName", "Anna"), ("_sentence", text));
        n.ChildNode = child;
        return n;
    }

    /// <summary>
    /// The nodes keep the order given. The tests put the opening sentence first.
    /// </summary>
    private static DialogNodeGraph G(params Node[] nodes)
    {
        var g = ScriptableObject.CreateInstance<DialogNodeGraph>();
        g.NodesList.AddRange(nodes);
        return g;
    }

    // A StreamingAssets of this test only, with the given day file of "Week 1/Day 1/Cafe"; returns that folder.
    private string Streaming<T>(string file, T data)
    {
        // The test folder serves as both the persistent and the streaming path, so the game reads
        // only this test's files. For example, the day dialogues land in PersistentPath/SA/Week
        // 1/Day 1/Cafe/DayDialogs.
        string streaming = Path.Combine(PersistentPath, "SA");
        Host.SetPaths(PersistentPath, streaming);
        string day = Path.Combine(streaming, "Week 1", "Day 1", "Cafe");
        // The returned folder is what EditorSave is later given.
        new SaveSystem().Save(data, Path.Combine(day, file));
        return day;
    }

    /// <summary>
    /// Every question uses DayInterval.both. Only the saved question in the first test sets
    /// isOpenAction.
    /// </summary>
    private static Question Q(string title, string path, bool open = false)
        => new Question { title = title, prefabPath = path, isOpenAction = open, dayInterval = DayInterval.both };

    private static CharacterData Character(string prefabPath, Vector3 position)
    {
        // The spot is named after the prefab path plus "Spot" and faces 90° about y. At the end of
        // the first test the characters are expected to turn back to this rotation.
        Transform spot = Make(prefabPath + "Spot").transform;
        (spot.position, spot.eulerAngles) = (position, new Vector3(0f, 90f, 0f));
        return new CharacterData { _characterPrefabPath = prefabPath, _characterTransform = spot };
    }

    [Fact]
    public void CharacterDialogs_SavedAndLoaded_PromptStartsTalk_AskedQuestionsRemovedAndSaved_EndTurnsEveryoneBack()
    {
        // The day's dialogue, Anna's progress, her and her dog's prefabs, the input sprites.
        string day = Streaming("DayDialogs", new[] { new DayDialog { characterName = "Anna", dayInterval = DayInterval.both, prefabPath = "day" } });
        // Three question lists: static "Bye", day "Weather?" and saved "Job?". The menu checks
        // later show them in that order: static, then saved, then day.
        new SaveSystem().Save(new CharacterProgressData
        {
            characterName = "Anna", mainDialogPath = "main", familiarDialogPath = "fam",
            staticQuestionPaths = new[] { Q("Bye", "bye") },
            dayQuestions = new List<Question> { Q("Weather?", "q1") },
            savedQuestions = new List<Question> { Q("Job?", "q2", true) },
        }, Path.Combine(PersistentPath, "Characters", "Anna"));
        // The menu node starts with no answers. The game fills its Answers from the questions, and
        // the test reads them back through menu.Answers.
        var menu = ScriptableObject.CreateInstance<AnswerNode>();
        // Each address matches a path in the progress data or the day file: main, fam, day, the
        // two questions and the end dialogue "bye".
        Host.AddAddressable("main", G(menu));
        Host.AddAddressable("fam", G(S("Nice to meet you")));
        Host.AddAddressable("day", G(S("Busy day")));
        Host.AddAddressable("bye", G(S("Bye")));
        Host.AddAddressable("q1", G(S("Sunny")));
        Host.AddAddressable("q2", G(S("Courier")));
        Host.AddAddressable("annaPrefab", Host.MakeAsset(new GameObject("Anna")));
        Host.AddAddressable("rexPrefab", Host.MakeAsset(new GameObject("Rex")));
        // The three sprites serve below as the keyboard, PlayStation and other gamepad key images.
        // They are packed straight into the atlas's private sprite array at the fixed atlas
        // address.
        Sprite[] keys = { new Sprite { name = "E" }, new Sprite { name = "Cross" }, new Sprite { name = "A" } };
        Host.AddAddressable("Assets/Welredor/Input Sprites", Set(new SpriteAtlas(), ("m_PackedSprites", keys)));
        DialogUI();
        DialogWithСharacter dialogs = null;
        InteractiveMenu prompts = null;
        Rigidbody player = null;
        Build(() =>
        {
            // The prompt prefab is a text with ActionOnKey and a key image child. Each shown
            // prompt becomes one child of the menu, which is what the prompt counts check.
            GameObject prompt = Make("Prompt", null, typeof(RectTransform), typeof(TextMeshProUGUI), typeof(ActionOnKey));
            Make("Key", prompt.transform, typeof(Image), typeof(ActionSprite));
            prompts = Set(Add<InteractiveMenu>("Menu"), ("_buttonTextPrefab", Host.MakeAsset(prompt)));
            // The cafe player (kinematic, as its motor's body), found by its (here idle) movement component.
            player = Make("Player", null, typeof(BoxCollider), typeof(TalkWithCharacter), typeof(CCPlayerMovement)).AddComponent<Rigidbody>();
            (player.isKinematic, player.gameObject.tag, player.position) = (true, "Player", new Vector3(0f, 0f, -5f));
            // Disabled so nothing but the test moves the body, which it does by setting its
            // position.
            player.GetComponent<CCPlayerMovement>().enabled = false;
            player.GetComponent<TalkWithCharacter>().FirstCharacter = player.transform;
            var view = Add<CameraConfig>("View");
            // The view's initial transform is its own transform.
            view.InitialTransform = view.transform;
            var rig = Set(Add<CafeCameraRig>("Rig"), ("_player", player), ("CameraConfig", view));
            Set(Add<CameraZoom>("Camera", rig.transform), ("_cafeCameraRig", rig));
            // The talk trigger at the origin, with its zoom settings.
            var zone = Add<BoxCollider>("Trigger");
            (zone.isTrigger, zone.size) = (true, Vector3.one * 2f);
            // The trigger carries the zoom settings. After loading, the check below expects a
            // ZoomConfig whose TargetObject is the player.
            var zoom = zone.gameObject.AddComponent<ZoomConfig>();
            (zoom.DistanceToTargetObject, zoom.ZoomSpeed) = (2f, 5f);
            // One entry for Anna, with two characters to spawn: Anna at (2, 0, 3) and Rex at (3,
            // 0, 2), both on spots facing 90°. "bye" is the end dialogue.
            dialogs = Set(Add<DialogWithСharacter>("Dialogs"), ("_dialogWithCharacters", new[] { new DialogWithCharactersData {
                characterName = "Anna", dayInterval = DayInterval.both,
                characterDatas = new DialogCharacterData { _endDialogPrefabPath = "bye",
                    _characters = new[] { Character("annaPrefab", new Vector3(2f, 0f, 3f)), Character("rexPrefab", new Vector3(3f, 0f, 2f)) } },
                dialogTriggerDatas = new DialogTriggerData { triggers = new[] { zone.gameObject }, _zoomConfig = zoom, buttonActions = new[] {
                    new ButtonActions { interactiveMenu = prompts, keyboardSprite = keys[0], playstationSprite = keys[1], otherGamepadSprite = keys[2] } } } } }));
        });
        // The setup is written into the day folder and then loaded back, and the checks that
        // follow look at what Load spawned.
        dialogs.EditorSave(day);
        dialogs.Load();
        Frames(1);
        var anna = Object.FindObjectOfType<CharacterDialogsController>();
        // The spawned Anna stands on her spot and talks through the shared _logic.
        Assert.Equal(new Vector3(2f, 0f, 3f), anna.transform.position);
        Assert.Same(_logic, anna.dialogLogic);
        Assert.Same(player.transform, Object.FindObjectOfType<InteractiveMenuActions>().GetComponent<ZoomConfig>().TargetObject);

        // Walking into the trigger shows the prompt; E starts the talk: greeting, then the day's dialogue, then the menu.
        player.position = Vector3.zero;
        // Two frames for the physics step to register the player entering the 2 × 2 × 2 trigger at
        // the origin.
        Frames(2);
        Assert.Equal(1, prompts.transform.childCount);
        Tap("<Keyboard>/e");
        Frames(30); // the key's press animation runs first
        // The familiar dialogue "fam" plays first because Anna was not yet familiar. Later the
        // saved progress shows isFamiliar as true.
        Assert.Equal("Nice to meet you", _text.text);
        // Each Enter advances one sentence with no extra frames.
        Tap("<Keyboard>/enter");
        Assert.Equal("Busy day", _text.text);
        Tap("<Keyboard>/enter");
        Assert.True(_answers.activeSelf && _logic.DialogIsActive);
        // The menu lists the static question, then the saved one, then the day one.
        Assert.Equal(new[] { "Bye", "Job?", "Weather?" }, menu.Answers);

        // Answer 2 (key 2): the saved question plays, is removed, and the menu comes back; then the day question.
        Tap("<Keyboard>/2");
        Assert.Equal("Courier", _text.text);
        Tap("<Keyboard>/enter");
        // The saved question is gone from the menu after it plays. Key 2 now means "Weather?".
        Assert.Equal(new[] { "Bye", "Weather?" }, menu.Answers);
        Assert.True(_answers.activeSelf);
        Tap("<Keyboard>/2");
        Assert.Equal("Sunny", _text.text);
        Tap("<Keyboard>/enter");
        // The day question also leaves the menu, although the saved data keeps it with
        // isWasSelected set.
        Assert.Equal(new[] { "Bye" }, menu.Answers);
        // Counts the buttons across the Left and Right columns together: only the "Bye" button is
        // left.
        Assert.Equal(1, _answers.transform.GetChild(0).GetChild(1).childCount + _answers.transform.GetChild(0).GetChild(2).childCount);

        // Read back from disk through a new CharacterProgress, so this checks what was saved and
        // not the live objects.
        CharacterProgressData saved = new CharacterProgress().GetCharacterProgressData("Anna");
        Assert.True(saved.isFamiliar);
        Assert.Empty(saved.savedQuestions);
        Assert.True(saved.dayQuestions[0].isWasSelected);
        // The shared DayDialogProgress marks the one day dialogue as played.
        Assert.True(DayDialogProgress.DayDialogData[0].isPlayed);

        // "Bye" ends the talk: Anna and her dog turn back, and the prompt comes back to the player still in the trigger.
        Tap("<Keyboard>/1");
        Tap("<Keyboard>/enter");
        Assert.False(_logic.DialogIsActive);
        Frames(300);
        // Rex was instantiated from its prefab, so Unity names it "Rex(Clone)". Both must end
        // within 0.1° of their spots' 90° yaw.
        foreach (Transform c in new[] { anna.transform, GameObject.Find("Rex(Clone)").transform })
            Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f), c.rotation) < 0.1f, c.name);
        // The player never left the trigger, so one prompt shows again.
        Assert.Equal(1, prompts.transform.childCount);
        // No exception was recorded during the run.
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DayDialogCloud_Load_PicksPraiseOrScoldingByCounts_TheDaysCloud_OrTheFiredDialog()
    {
        DialogUI();
        // Four single-sentence graphs. The fired graph also sits in the praise list at count 3.
        DialogNodeGraph fired = G(S("You are fired")), cloudGraph = G(S("Morning!")), praise = G(S("Well done")), scold = G(S("Late again"));
        Host.AddAddressable("cloud", cloudGraph);
        DayDialogCloud day = null;
        GameObject cloud = null;
        Build(() =>
        {
            cloud = Make("Cloud");
            var dialogCloud = Set(cloud.AddComponent<DialogCloud>(), ("_dialogLogic", _logic));
            cloud.SetActive(false);
            // Praise entries at counts 3 and 2 and one scolding entry at count 1 select graphs by
            // how many wins or losses there are.
            var ps = Set(Add<PraiseAndScolding>("PraiseAndScolding"), ("_dialogLogic", _logic),
                ("_praise", new[] { new PraiseAndScoldingParameters { count = 3, dialogs = new[] { fired } },
                    new PraiseAndScoldingParameters { count = 2, dialogs = new[] { praise } } }),
                ("_scolding", new[] { new PraiseAndScoldingParameters { count = 1, dialogs = new[] { scold } } }));
            day = Set(Add<DayDialogCloud>("DayDialogCloud"), ("_dialogLogic", _logic), ("_firedDialog", fired),
                ("_dialogCloud", dialogCloud), ("_praiseAndScolding", ps));
        });
        var progress = new PlayerProgress();

        // No cloud file for the day: praise by the win count when wins are not fewer, else scolding by losses.
        progress.SetWin(2);
        progress.SetLoss(1);
        day.Load();
        Assert.Same(praise, _logic.CurrentDialogNodeGraph);
        Assert.Equal("Well done", _text.text);
        // With 0 wins against 1 loss, scolding applies, and its count 1 entry gives "Late again".
        progress.SetWin(0);
        day.Load();
        Assert.Same(scold, _logic.CurrentDialogNodeGraph);

        // The day's cloud dialogue through Addressables.
        Streaming("DayDialogCloudData", new DayDialogCloudData { dialogPath = "cloud" });
        // With the cloud file present, Load plays its graph and activates the cloud object, which
        // the setup had left inactive.
        day.Load();
        Assert.Same(cloudGraph, _logic.CurrentDialogNodeGraph);
        Assert.True(cloud.activeSelf);

        // Being fired wins even though the cloud file is still there.
        progress.SetFired(true);
        day.Load();
        Assert.Same(fired, _logic.CurrentDialogNodeGraph);
        Assert.Equal("You are fired", _text.text);
    }

    [Fact]
    public void Orders_CursorWalksCreatedButtons_PointedOrderSelected_EnterContinues()
    {
        OrderButtons orders = null;
        UICursor cursor = null;
        // Counts clicks on the Continue button.
        int continued = 0;
        TextMeshProUGUI patience = null;
        Build(() =>
        {
            Make("Input", null, typeof(PlayerInput));
            cursor = Add<UICursor>("Cursor");
            var go = Add<Button>("Continue");
            go.onClick.AddListener(() => continued++);
            GameObject mark = Host.MakeAsset(Make("UiMark", null, typeof(RectTransform)));
            GameObject prefab = Make("OrderButton", null, typeof(Button));
            Add<TextMeshProUGUI>("Patience", prefab.transform);
            // The seconds text becomes the prefab's second child, after Patience. The check on a
            // button's GetChild(1) text relies on this.
            Set(prefab.AddComponent<OrderButton>(), ("_secondsText", Add<TextMeshProUGUI>("Seconds", prefab.transform)), ("_uiMarkPrefab", mark));
            Host.MakeAsset(prefab);
            orders = Add<OrderButtons>("Orders");
            Set(orders, ("_orderButtonPrefab", prefab), ("_orderButtonsParent", orders.gameObject), ("_uiCursor", cursor),
                ("_uiMarksParent", Make("UiMarks", null, typeof(RectTransform)).GetComponent<RectTransform>()), ("_continueButton", go));
        });
        // Loads the orders into MarkList's shared AllOrders, which both CreateOrders and the
        // checks read.
        new MarkList().Load();
        orders.CreateOrders(MarkList.AllOrders);
        Frames(1);
        Assert.Equal(MarkList.AllOrders.Count, orders.transform.childCount);
        // The checks on the second order need at least two orders.
        Assert.True(MarkList.AllOrders.Count > 1);
        // A fresh OrderDetails sees the shared selection, and -1 means no order is selected yet.
        Assert.Equal(-1, new OrderDetails().OrderIndex);

        // A step down points at the first order; nothing pointed (as PizzaButton clears the cursor) deselects it,
        // and pointed at again it is selected anew.
        Tap("<Keyboard>/downArrow");
        // After clearing the pointer and one frame, the selection is back to -1. The next step
        // down points at the first order again and selects index 0.
        cursor.CurrentPointedButton = null;
        Frames(1);
        Assert.Equal(-1, new OrderDetails().OrderIndex);
        Tap("<Keyboard>/downArrow");
        Assert.Equal(0, new OrderDetails().OrderIndex);

        // The next step points at the second order: it is selected and only its marks show.
        Tap("<Keyboard>/downArrow");
        Transform second = orders.transform.GetChild(1);
        Assert.Same(second.GetComponent<Button>(), cursor.CurrentPointedButton);
        var details = new OrderDetails();
        Assert.Equal(1, details.OrderIndex);
        Assert.Equal(MarkList.AllOrders[1].timeInSeconds, details.SelectedOrder.timeInSeconds);
        // Only the selected order's marks are active, so their count equals its markDatas length.
        Assert.Equal(MarkList.AllOrders[1].markDatas.Length, MarkList.AllMarks.FindAll(m => m.activeSelf).Count);
        // The seconds text is the time plus "s", so 45 seconds would show "45s".
        Assert.Equal(MarkList.AllOrders[1].timeInSeconds + "s", second.GetChild(1).GetComponent<TextMeshProUGUI>().text);

        // Enter clicks the pointed order, which presses Continue; the next screen shows its patience.
        Tap("<Keyboard>/enter");
        Assert.Equal(1, continued);
        // Built after the choice, so the patience text shows "+" and the selected order's
        // patience, for example "+5".
        Build(() => patience = Make("Patience", null, typeof(TextMeshProUGUI), typeof(IncreasePatiece)).GetComponent<TextMeshProUGUI>());
        Frames(1);
        Assert.Equal("+" + MarkList.AllOrders[1].patience, patience.text);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Task_ConfirmAddsMikesWords_CoveredCoversAndUncoversItsOption()
    {
        // Added directly, without Build. Its fields are set by hand below.
        var task = Add<Task>("Task");
        task.MikeWordsText = Add<TextMeshProUGUI>("MikeWords");
        task.TaskData = new TaskData { mikeWords = new[] { "Go!" }, isAddTask = true, isCoveredTask = true, taskOptionIndex = 2, minDayInterval = 1, maxDayInterval = 3 };
        // Two confirmations append the words twice. The second copy is preceded by a line break, a
        // black dashed separator and another line break.
        task.Confirm();
        task.Confirm();
        Assert.Equal("Go!\n<color=black>---------------------------------------\nGo!", task.MikeWordsText.text);

        // A covered task marks option 2 as covered with the task's day range of 1 to 3.
        task.Covered();
        // The values survive ClearGlobalData, so Covered's result is not held only in that global
        // data.
        TasksProgress.ClearGlobalData();
        TaskOptionProgress option = new TasksProgress().Data.options[2];
        Assert.True(option.covered && option.minDayInterval == 1 && option.maxDayInterval == 3);
        // Run again as a non-covered task, Covered clears the same option back to uncovered with
        // both bounds 0.
        task.TaskData.isCoveredTask = false;
        task.Covered();
        option = new TasksProgress().Data.options[2];
        Assert.False(option.covered || option.minDayInterval != 0 || option.maxDayInterval != 0);
    }

    [Fact]
    public void DialogEngine_AnswerByKeyOrClick_ExternalSentenceFiresItsEvent_EndDialogAndOnEndDialog()
    {
        DialogUI();
        var answer = ScriptableObject.CreateInstance<AnswerNode>();
        SentenceNode yes = S("Great"), no = S("Pity");
        // Answers and ChildSentenceNodes pair up by position: "Yes" leads to "Great", and "No"
        // leads to "Pity".
        answer.Answers.AddRange(new[] { "Yes", "No" });
        answer.ChildSentenceNodes.AddRange(new[] { yes, no });
        DialogNodeGraph g = G(S("Hello", answer), answer, yes, no);
        int external = 0, started = 0, ended = 0;
        // "Other" takes index 0 and these events index 1, so SetDialogEventIndex(1) below reaches
        // them only while "Other" is added first.
        var events = Add<DialogEvents>("Events");
        events._events = On(() => external++);
        _logic.DialogEventsList.Add(Add<DialogEvents>("Other"));
        _logic.DialogEventsList.Add(events);
        yes.SetExternalFunc(true);
        yes.SetDialogEventIndex(1);
        Build(() =>
        {
            // Both hooks watch graph g and count each start and end of it.
            Set(Add<OnStartDialog>("OnStart"), ("_dialogLogic", _logic), ("_usedDialogNodeGraph", g), ("_events", On(() => started++)));
            Set(Add<OnEndDialog>("OnEnd"), ("_dialogLogic", _logic), ("_usedDialogNodeGraphs", new List<DialogNodeGraph> { g }), ("_events", On(() => ended++)));
        });

        // By key: answer 1 takes the first branch; leaving its sentence fires event 1, then "End dialog" runs.
        _logic.StartDialog(g);
        Tap("<Keyboard>/enter");
        // Enter past "Hello" swaps the sentence panel for the answer panel.
        Assert.True(_answers.activeSelf && !_sentence.activeSelf);
        Tap("<Keyboard>/1");
        Assert.Equal("Great", _text.text);
        // The external event has not fired while "Great" is showing. It fires only when the
        // sentence is left.
        Assert.Equal(0, external);
        Tap("<Keyboard>/enter");
        Assert.Equal(1, external);
        Assert.False(_logic.DialogIsActive);
        // The finished graph stays current after the dialogue ends.
        Assert.Same(g, _logic.CurrentDialogNodeGraph);
        Assert.False(_sentence.activeSelf || _answers.activeSelf);
        Assert.Equal((1, 1), (started, ended));

        // By click: the right column's button takes the second branch, which fires nothing.
        _logic.StartDialog(g);
        Tap("<Keyboard>/enter");
        // Window, then the Right column, then its first button: "No" lands in the right column, so
        // the two answers are split across the columns.
        _answers.transform.GetChild(0).GetChild(2).GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Pity", _text.text);
        Tap("<Keyboard>/enter");
        // The "Pity" branch has no external event, so the count stays at 1.
        Assert.Equal(1, external);
        Assert.False(_logic.DialogIsActive);
        Assert.Equal((2, 2), (started, ended));
        Assert.Empty(Host.Exceptions);
    }
}
