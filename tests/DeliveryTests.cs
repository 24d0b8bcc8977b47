// Jobs 6-9: deliver an order, its timer, hazards and the trip pickup; rules of Arrow and OrderDetails.
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Scene-building helpers and shared fields for the delivery checks. TimerScene fills _timer, _end,
/// _win, _lose, _left and _canvas, so ArrowOver and Lost, which read them, need it to run first in
/// the same scene build.
/// </summary>
public class DeliveryTests : SceneTest
{
    private Timer _timer;
    private EndMenu _end;
    private GameObject _win, _lose;
    private TextMeshProUGUI _left;
    private Transform _canvas;

    /// <summary>
    /// Builds a UI text on its own RectTransform object under the given parent.
    /// </summary>
    private static TextMeshProUGUI Text(string name, Transform parent)
        => Make(name, parent, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();

    // The order's timer with its end menu (win and lose panels).
    private void TimerScene()
    {
        // The canvas is made first, so the end menu, the time-left text and the later panels share
        // one root.
        _canvas = Make("Canvas", null, typeof(RectTransform)).transform;
        GameObject menu = Make("EndMenu", _canvas, typeof(RectTransform));
        _win = Make("Win", menu.transform);
        _lose = Make("Lose", menu.transform);
        // EndMenu gets its win and lose panels through private fields set by name; the checks
        // later read which of the two is active.
        _end = Set(menu.AddComponent<EndMenu>(), ("_winMenu", _win), ("_loseMenu", _lose));
        // The menu starts hidden, so _end.IsActive stays false until the order ends; the loop in
        // Job 6 stops on that flag.
        menu.SetActive(false);
        _left = Text("TimeLeft", _canvas);
        // The timer writes the seconds left into _left and opens _end when it ends; the checks
        // read both back.
        _timer = Set(Add<Timer>("Timer"), ("_text", _left), ("_endMenu", _end));
    }

    // Seconds taken by hazards from a 90 s order, read at whole seconds: shown time left + time spent.
    private int Lost() => 90 - int.Parse(_left.text) - _timer.GetTimeSpent();

    // A bike on the ground, driven by PlayerInput.
    private static BikeController Bike(Vector3 at)
    {
        Ground(100f, 200f, 400f);
        Add<PlayerInput>("PlayerInput");
        GameObject bike = Make("Bike");
        bike.tag = "Player";
        bike.transform.position = at;
        bike.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1f, 1.5f);
        var rb = bike.AddComponent<Rigidbody>();
        Host.Set(rb, "_mass", 50f);
        var c = bike.AddComponent<BikeController>();
        c.ForwardMaxSpeed = 10f;
        // Wheels 0.6 behind and ahead of the body's centre become the rear and front colliders the
        // controller drives and brakes.
        return Set(c, ("_rb", rb), ("_backWheelCollider", Wheel(bike, -0.6f)), ("_frontWheelCollider", Wheel(bike, 0.6f)),
            ("MotorTorque", 100f), ("_brakeTorque", 200f), ("_maxRudderRotation", 30f), ("_slowXAngle", 20f));
    }

    /// <summary>
    /// Puts the wheel 0.5 below the bike's origin at the given forward offset.
    /// </summary>
    private static WheelCollider Wheel(GameObject bike, float z)
    {
        var w = Add<WheelCollider>("Wheel", bike.transform);
        w.transform.localPosition = new Vector3(0f, -0.5f, z);
        return w;
    }

    /// <summary>
    /// Builds a trigger box with the given edge size. With asset true, Host.MakeAsset turns it into
    /// an asset that code can instantiate; Unity names the copies with "(Clone)", which later
    /// lookups rely on.
    /// </summary>
    private static GameObject Trigger(string name, Vector3 at, float size, bool asset = false)
    {
        GameObject go = Make(name);
        go.transform.position = at;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = Vector3.one * size;
        return asset ? Host.MakeAsset(go) : go;
    }

    /// <summary>
    /// The colour component is given red as its high colour and blue as its low one against the
    /// player; Job 6 reads that tint after the last mark.
    /// </summary>
    private Arrow ArrowOver(Transform player, TextMeshProUGUI counter)
    {
        var arrow = Add<Arrow>("Arrow");
        arrow.gameObject.AddComponent<MeshRenderer>();
        Set(arrow.gameObject.AddComponent<ArrowColorByHeight>(), ("_player", player), ("_highColor", Color.red), ("_lowColor", new Color(0f, 0f, 1f)));
        return Set(arrow, ("_player", player), ("_wheelingCompensation", Make("Wheeling").transform),
            ("_orderCounter", counter), ("_endMenu", _end), ("_height", 3f), ("_speed", 5f), ("_cameraZoomFactor", 1f));
    }

    [Fact] // Job 6
    public void RidingThroughEveryMarkOfTheOrderShowsTheWinMenu()
    {
        // OrderDetails keeps the selected order in shared state, so a throwaway instance is enough
        // to choose order 0.
        new OrderDetails().SelectOrder(0); // marks at z 20, 40, 60
        TextMeshProUGUI counter = null;
        MiniMap miniMap = null;
        MeshRenderer arrowRenderer = null;
        CreateMarks createMarks = null;
        // The scene is built inside the registered callback so that it exists once LoadScene runs;
        // SceneController then calls createMarks.Load as its start action.
        Host.RegisterScene("MainMap", () =>
        {
            TimerScene();
            BikeController bike = Bike(new Vector3(0f, 1f, 0f));
            counter = Text("Counter", Make("CounterPanel", _canvas, typeof(RectTransform)).transform);
            Arrow arrow = ArrowOver(bike.transform, counter);
            arrowRenderer = arrow.GetComponent<MeshRenderer>();
            Transform lowerLeft = Make("LowerLeft").transform, topRight = Make("TopRight").transform;
            lowerLeft.position = new Vector3(-100f, 0f, -100f);
            topRight.position = new Vector3(100f, 0f, 100f);
            miniMap = Make("MiniMap", Make("Frame", _canvas, typeof(RectTransform)).transform, typeof(RectTransform)).AddComponent<MiniMap>();
            Set(miniMap, ("_leftBorder", lowerLeft), ("_rightBorder", topRight), ("_player", bike.transform), ("_kSmooth", 0.1f),
                ("_uiMarkPrefab", Host.MakeAsset(Make("UiMark", null, typeof(RectTransform)))));
            GameObject markPrefab = Trigger("Mark", Vector3.zero, 2f, true);
            markPrefab.AddComponent<MeshRenderer>();
            createMarks = Set(Add<CreateMarks>("CreateMarks"), ("_arrow", arrow), ("_markPrefab", markPrefab.AddComponent<Mark>()),
                ("_mbLowerLeft", lowerLeft), ("_mbTopRight", topRight), ("_text", Text("MarkText", _canvas)),
                ("_uiAnimator", Add<Animator>("UiAnimator")));
            Set(Add<SceneController>("SceneController"), ("_startSceneAction", On(createMarks.Load)));
        });
        SceneManager.LoadScene("MainMap");
        // This second Load follows the one from the start action and must replace the marks, not
        // add to them: the counter reads 0/3, not 0/6, and the mini map holds three UI marks.
        createMarks.Load(); // loaded again: the arrow gets the new marks only
        Assert.Equal("0/3", counter.text);
        Assert.Equal(3, miniMap.transform.childCount);

        Host.Press("<Keyboard>/w");
        // Holding W drives the bike from the origin toward the marks; the loop runs at most 1200
        // frames and stops as soon as the end menu opens.
        for (int i = 0; i < 60 * 20 && !_end.IsActive; i++) Host.RunFrame();

        Assert.True(_win.activeInHierarchy);
        Assert.False(_lose.activeInHierarchy);
        Assert.Equal("3/3", counter.text);
        // Each mark reached takes its UI mark off the mini map, so none are left after the third.
        Assert.Equal(0, miniMap.transform.childCount);
        Color tint = arrowRenderer.material.color; // the last mark lies below the rider
        // Blue with no red means the low colour was applied, matching the last mark lying below
        // the rider.
        Assert.True(tint.b > 0f && tint.r == 0f, $"tint r {tint.r} b {tint.b}");
        Assert.Empty(Host.Exceptions);
    }

    [Fact] // Job 7
    public void WhenTheOrdersTimeRunsOutTheOrderIsLostAndTimeSpentShown()
    {
        // Order 1 has a 90 s limit, which Lost and the assertions below rely on.
        new OrderDetails().SelectOrder(1); // 90 s
        TextMeshProUGUI spent = null;
        Build(() =>
        {
            TimerScene();
            Bike(new Vector3(0f, 1f, 0f));
            // TimeSpent lives in the lose panel and reads _timer, so its text is seen once the
            // order is lost.
            spent = Text("TimeSpent", _lose.transform);
            Set(spent.gameObject.AddComponent<TimeSpent>(), ("_timer", _timer));
        });
        Host.Press("<Keyboard>/w");
        // 40 steps of 0.25 s take 10 s off 90, so 80 is shown and the order is still running.
        Frames(40, 0.25f);
        Assert.Equal("80", _left.text);
        Assert.False(Timer.TimerEnd);

        // 321 more steps bring the total to 361 × 0.25 = 90.25 s, just past the limit: the timer
        // ends with 0 left, the lose panel shows and TimeSpent reads the full 90.
        Frames(321, 0.25f);
        Assert.True(Timer.TimerEnd);
        Assert.True(_lose.activeInHierarchy);
        Assert.False(_win.activeInHierarchy);
        Assert.Equal("0", _left.text);
        Assert.Equal("90", spent.text);
        Assert.Empty(Host.Exceptions);
    }

    [Fact] // Job 8
    public void HazardsTakeTimeFromTheOrder()
    {
        new OrderDetails().SelectOrder(1);
        BikeController bike = null;
        Spit spit = null;
        PullDownObject pole = null;
        SleepRigidbody sleep = null;
        Build(() =>
        {
            TimerScene();
            // GhostMode is given no renderers. Explosions and the spit bullet carry ghost seconds,
            // and the bullet check below reads IsGhost.
            Set(Add<GhostMode>("Ghost"), ("_renderers", new Renderer[0]));
            bike = Bike(new Vector3(0f, 1f, 0f));
            // A mine under the bike leaves gas: 2 s at once and every 2 s while inside.
            GameObject gas = Trigger("Gas", Vector3.zero, 2f, true);
            // The gas lasts 100 s, so it stays for the whole check.
            Set(gas.AddComponent<Gas>(), ("_damage", 2f), ("_lifeTime", 100f), ("_interval", 2f));
            Set(Trigger("Mine", new Vector3(0f, 1f, 0f), 1f).AddComponent<Mine>(), ("_gas", gas));
            // Two explosions at one spot: the second waits for the ghost mode of the first to end.
            for (int i = 0; i < 2; i++)
                Set(Trigger("Explosion", new Vector3(0f, 1f, 20f), 2f).AddComponent<Explosion>(), ("_subtractingSeconds", 10),
                    ("_ghostSeconds", 1f), ("_explosionParticleSystem", Add<ParticleSystem>("Particles")));
            GameObject bullet = Trigger("Bullet", Vector3.zero, 0.6f, true);
            bullet.AddComponent<Rigidbody>();
            Set(bullet.AddComponent<SpitBullet>(), ("_force", 12f), ("_damage", 5f), ("_ghostSeconds", 1f),
                ("_bulletExplosion", Host.MakeAsset(Make("Splash"))));
            spit = Add<Spit>("Spit");
            spit.transform.position = new Vector3(0f, 1f, -30f);
            spit.gameObject.AddComponent<Animator>();
            Set(spit, ("_mouth", Make("Mouth", spit.transform)), ("_bullet", bullet));
            // A lamp post on the ground ahead of the rider's last spot, asleep until hit.
            pole = Add<PullDownObject>("Pole");
            pole.transform.position = new Vector3(0f, 2f, -12f);
            var box = pole.gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(0.3f, 4f, 0.3f);
            pole.gameObject.AddComponent<MeshRenderer>();
            var body = pole.gameObject.AddComponent<Rigidbody>();
            Transform smokePoint = Make("SmokePoint", pole.transform).transform, sparksPoint = Make("SparksPoint", pole.transform).transform;
            smokePoint.localPosition = new Vector3(0f, 1.5f, 0f);
            sparksPoint.localPosition = new Vector3(0f, 1f, 0f);
            Set(pole, ("_smokePrefab", Host.MakeAsset(Make("Smoke"))), ("_smokeSpawnPosition", smokePoint),
                ("_sparksPrefab", Host.MakeAsset(Make("Sparks"))), ("_sparksSpawnPosition", sparksPoint), ("_colliders", new Collider[] { box }));
            sleep = Set(pole.gameObject.AddComponent<SleepRigidbody>(), ("_rigidbody", body),
                ("_wakeUpActions", On(pole.Smoke, pole.Sparks, pole.ElectricSound, pole.Hide)));
        });
        // MobZone.Player is a static member. It is set after the build and before any frame runs.
        MobZone.Player = bike.transform;

        // Gas trace: after 1 s the bike has taken the 2 s hit on entry. At 3 s in all, one 2 s
        // interval adds 2 more, for 4.
        Frames(4, 0.25f);
        Assert.Equal(2, Lost());
        Frames(8, 0.25f);
        Assert.Equal(4, Lost());

        // Moving out of the gas stops its ticks. The first explosion takes 10 s at once, for 14;
        // it is gone while the other still waits.
        bike.transform.position = new Vector3(0f, 1f, 20f); // out of the gas, into the blast
        Frames(4, 0.25f);
        Assert.Equal(14, Lost());
        Assert.Single(Object.FindObjectsByType<Explosion>(FindObjectsSortMode.None));
        // Two more seconds let the first explosion's 1 s ghost mode end. The second then takes
        // another 10, for 24, and no explosion is left.
        Frames(8, 0.25f);
        Assert.Equal(24, Lost());
        Assert.Empty(Object.FindObjectsByType<Explosion>(FindObjectsSortMode.None));

        // At z -20 the bike is 10 m from the spit at z -30; these 2 s pass with no hazard.
        bike.transform.position = new Vector3(0f, 1f, -20f);
        Frames(8, 0.25f);
        spit.Shot(); // the spit's attack animation event: a shot lobbed from 10 m
        Frames(6, 0.25f);
        // The bullet's 5 s damage gives 29. It also starts ghost mode, leaves a Splash clone and
        // is gone itself.
        Assert.Equal(29, Lost());
        Assert.True(Object.FindObjectOfType<GhostMode>().IsGhost);
        Assert.NotNull(GameObject.Find("Splash(Clone)"));
        Assert.Empty(Object.FindObjectsByType<SpitBullet>(FindObjectsSortMode.None));

        // The lamp post slept through it all; riding into it wakes it once.
        Assert.True(sleep.enabled);
        // No smoke yet, because the wake-up actions have not run.
        Assert.Null(GameObject.Find("Smoke(Clone)"));
        Host.Press("<Keyboard>/w");
        // Holding W drives the bike from z -20 toward the post at z -12. The loop stops once sleep
        // is disabled, which the check takes as the wake-up, or after 300 frames.
        for (int i = 0; i < 60 * 5 && sleep.enabled; i++) Host.RunFrame();
        Host.Release("<Keyboard>/w");
        Frames(30);
        var clones = Object.FindObjectsByType<Transform>(FindObjectsSortMode.None);
        // Smoke spawns at the smoke point, 2 + 1.5 = 3.5 m up at the post's spot; a single clone
        // shows the post woke only once.
        Assert.Equal(new Vector3(0f, 3.5f, -12f), Assert.Single(clones, t => t.name == "Smoke(Clone)").position);
        Transform sparks = Assert.Single(clones, t => t.name == "Sparks(Clone)");
        // Sparks spawn at 2 + 1 = 3 m and stay parented to the post.
        Assert.Equal((pole.transform, new Vector3(0f, 3f, -12f)), (sparks.parent, sparks.position));
        Frames(11, 0.25f); // 3 s after the hit it cannot be pushed any more, then fades out
        // By now the post has lost its Rigidbody and its collider.
        Assert.Null(pole.GetComponent<Rigidbody>());
        Assert.Null(pole.GetComponent<Collider>());
        Frames(2, 0.25f);
        // Midway through the fade, the material's Transparency value lies strictly between 0 and
        // 1.
        Assert.InRange(pole.GetComponent<Renderer>().material.GetFloat("Transparency"), 0.01f, 0.99f);
        Frames(10, 0.25f);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the post
        // was destroyed after the fade.
        Assert.True(pole == null);
        Assert.Empty(Host.Exceptions);
    }

    [Fact] // Job 9
    public void TripGivesBonusesUntilItEndsAndASecondTripExtendsIt()
    {
        BikeController bike = null;
        CharacterIK ik = null;
        SwingingBike swing = null;
        Image overlay = null;
        Build(() =>
        {
            // No TimerScene here, so the trip runs without an order timer.
            bike = Bike(new Vector3(0f, 1f, 0f));
            GameObject rider = Make("Rider");
            ik = rider.AddComponent<CharacterIK>();
            swing = rider.AddComponent<SwingingBike>();
            ik.enabled = swing.enabled = false; // only their speeds matter here
            overlay = Make("TripOverlay", null, typeof(RectTransform)).AddComponent<Image>();
            // Each trip adds 50 torque and 5 speed to the bike's 100 and 10, and sets the rider's
            // IK speeds and swing factor, for 2 s.
            Set(overlay.gameObject.AddComponent<TripEffect>(), ("_bikeController", bike), ("_characterIK", ik),
                ("_swingingBike", swing), ("_characterIKMovementSpeed", 9f), ("_characterIKRotationSpeed", 7f),
                ("_addMotorTorque", 50f), ("_addSpeed", 5f), ("_swiningFactor", 3f), ("_tripTime", 2f), ("_tripSpeed", 0.5f));
            Trigger("Trip", new Vector3(0f, 1f, 0f), 1f).AddComponent<Trip>();
            Trigger("Trip2", new Vector3(0f, 1f, 30f), 1f).AddComponent<Trip>();
        });
        // After 1 s the bike at the origin has taken the first trip, which is gone; the trip at z
        // 30 remains.
        Frames(4, 0.25f);
        Assert.Single(Object.FindObjectsByType<Trip>(FindObjectsSortMode.None));
        // While one trip is active: 100 + 50 = 150 torque and 10 + 5 = 15 max speed.
        Assert.Equal(150f, bike.CurrentMotorTorque);
        Assert.Equal(15f, bike.CurrentMaxSpeed);
        Assert.Equal((9f, 7f, 3f), (ik.MovementSpeed, ik.RotationSpeed, swing.FactorSpeed));
        Assert.Equal(0.12f, overlay.color.a, 3);

        bike.transform.position = new Vector3(0f, 1f, 30f);
        // At 2.5 s in all, the first trip's 2 s are over. One motor bonus and one forward bonus
        // remain from the second trip, taken at z 30, so torque stays 150.
        Frames(6, 0.25f); // past the first trip's end
        Assert.Empty(Object.FindObjectsByType<Trip>(FindObjectsSortMode.None));
        Assert.Single(bike.MotorBonus);
        Assert.Single(bike.ForwardBonus);
        Assert.Equal(150f, bike.CurrentMotorTorque);

        // Two more seconds end the second trip and clear every bonus list. Torque goes back to
        // 100, the IK speeds and swing factor go to the values asserted below, and the overlay is
        // fully clear.
        Frames(8, 0.25f);
        Assert.Empty(bike.MotorBonus);
        Assert.Empty(bike.ForwardBonus);
        Assert.Empty(bike.BackwardBonus);
        Assert.Equal(100f, bike.CurrentMotorTorque);
        Assert.Equal((5f, 2f, 1f), (ik.MovementSpeed, ik.RotationSpeed, swing.FactorSpeed));
        Assert.Equal(0f, overlay.color.a);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ArrowTargetsTheNearestMarkAndCountsDeliveredMarks()
    {
        new OrderDetails().SelectOrder(0); // for the map's timer
        Transform player = null;
        TextMeshProUGUI counter = null;
        Arrow arrow = null;
        // The marks are made out of order, at z 50, 10 and 30, so the arrow has to search for the
        // nearest.
        var marks = new List<Transform>();
        Build(() =>
        {
            TimerScene();
            Ground(30f, 20f, 80f); // the map's ground, under the marks
            player = Make("Player").transform;
            counter = Text("Counter", Make("CounterPanel", _canvas, typeof(RectTransform)).transform);
            arrow = ArrowOver(player, counter);
            foreach (float z in new[] { 50f, 10f, 30f })
            {
                Transform mark = Make("Mark").transform;
                mark.position = new Vector3(0f, 0f, z);
                marks.Add(mark);
            }
        });
        Transform far = marks[0], near = marks[1], middle = marks[2];
        // With the player at the origin, the nearest mark is at z 10, and the counter starts at 0
        // of 3.
        arrow.SettingArrow(marks);
        Assert.Equal("0/3", counter.text);
        Assert.Equal(near.position, ArrowOnMark.CurrentMarkPosition);

        // After this removal the target is the mark at z 30, the nearest one left; the counter is
        // only read after two frames.
        arrow.RemoveElement(0); // the current target is reached
        Assert.Equal(middle.position, ArrowOnMark.CurrentMarkPosition);
        Frames(2);
        Assert.Equal("1/3", counter.text);

        // From z 60 the mark at z 50 is nearest, so the target changes without any removal.
        player.position = new Vector3(0f, 0f, 60f); // the search follows the player
        Frames(10);
        Assert.Equal(far.position, ArrowOnMark.CurrentMarkPosition);

        // Index 0 holds the current target: removing it drops the z 50 mark and leaves z 30. With
        // one mark left, the end menu stays closed.
        arrow.RemoveElement(0);
        Frames(2);
        Assert.Equal("2/3", counter.text);
        Assert.Equal(middle.position, ArrowOnMark.CurrentMarkPosition);
        Assert.False(_end.IsActive);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void OrderSelectionIsSharedByIndexAndClearedByDeselect()
    {
        // The day's files with zone entries that differ by index.
        string streaming = Path.Combine(PersistentPath, "Streaming");
        // The day's folder copies the streaming-assets layout under the persistent path.
        string day = Path.Combine(streaming, "Week 1", "Day 1", "Main Map");
        Directory.CreateDirectory(day);
        // Marks comes from the shipped streaming assets. MushroomZones is written here with zero,
        // two and one zone entries at indices 0, 1 and 2.
        File.Copy(Path.Combine(Application.streamingAssetsPath, "Week 1", "Day 1", "Main Map", "Marks"), Path.Combine(day, "Marks"));
        File.WriteAllText(Path.Combine(day, "MushroomZones"),
            "{\"data\":[{\"mobZoneDatas\":[]},{\"mobZoneDatas\":[{},{}]},{\"mobZoneDatas\":[{}]}]}");
        // Both paths go to Host.SetPaths before any OrderDetails reads the files.
        Host.SetPaths(PersistentPath, streaming);

        // Selecting order 2 on one instance is seen by a new one: index 2, a 150 s limit and the
        // single zone entry at index 2.
        new OrderDetails().SelectOrder(2);
        var later = new OrderDetails();
        Assert.Equal(2, later.OrderIndex);
        Assert.Equal(150, later.SelectedOrder.timeInSeconds);
        Assert.Single(later.MobOrder.mobZoneDatas);

        new OrderDetails().SelectOrder(1);
        OrderDetails._globalMobOrderData = null; // cleared cache: reloaded from disk by index
        later = new OrderDetails();
        Assert.Equal(90, later.SelectedOrder.timeInSeconds);
        // Order 1 has a 90 s limit, and its MushroomZones entry holds two zones.
        Assert.Equal(2, later.MobOrder.mobZoneDatas.Count);

        // DeselectOrder clears the shared state: index -1 and no order or zone data.
        later.DeselectOrder();
        var none = new OrderDetails();
        Assert.Equal(-1, none.OrderIndex);
        Assert.Null(none.SelectedOrder);
        Assert.Null(none.MobOrder);
    }
}
