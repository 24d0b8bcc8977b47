/*
 * Builds small main-map scenes and checks their behaviour by stepping frames and simulated input.
 * Bike makes a kinematic bike tagged Player, which the zone, bread and stand tests move by hand as
 * the player. Asset turns a fresh object into a prefab asset. Where a feature loads files, the
 * test first writes them under its PersistentPath, points the game there with Host.SetPaths, and
 * then asserts positions, active UI, time scale and saved data.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// Jobs 10-14 of the main map: mushroom zones, bread, roadside map stand, pause, replay.
public class MapTests : SceneTest
{
    // A standing bike (kinematic body) tagged Player, with its controller, sprint and the input.
    private static BikeController Bike(Vector3 at)
    {
        // Bike also adds the scene's PlayerInput, so only the pause test, which has no bike, adds
        // its own.
        Add<PlayerInput>("PlayerInput");
        GameObject bike = Make("Bike");
        bike.tag = "Player";
        bike.transform.position = at;
        bike.AddComponent<BoxCollider>();
        // Kinematic so physics never moves the bike. The tests place it by setting its position.
        bike.AddComponent<Rigidbody>().isKinematic = true;
        bike.AddComponent<Sprint>();
        var c = bike.AddComponent<BikeController>();
        // Fills the private body and wheel fields and sets ForwardMaxSpeed to 20.
        Set(c, ("_rb", bike.GetComponent<Rigidbody>()), ("_backWheelCollider", Add<WheelCollider>("B", bike.transform)),
            ("_frontWheelCollider", Add<WheelCollider>("F", bike.transform)), ("ForwardMaxSpeed", 20f));
        return c;
    }

    private static GameObject Asset(string name) => Host.MakeAsset(new GameObject(name));

    [Fact]
    public void MushroomZone_LoadsSelectedOrderZone_MobRisesAndChasesPlayerInside()
    {
        // The order's zone file in a temporary StreamingAssets: one zone, one wake-up mob, one trigger box.
        string streaming = Path.Combine(PersistentPath, "SA"), day = Path.Combine(streaming, "Week 1", "Day 1", "Main Map");
        Directory.CreateDirectory(day);
        // Copies the Marks file shipped with the test build into the test's own day folder.
        File.Copy(Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets", "Week 1", "Day 1", "Main Map", "Marks"), Path.Combine(day, "Marks"));
        Host.SetPaths(PersistentPath, streaming);
        Transform place = Asset("Place").transform;
        var box = Asset("Box").AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(20f, 4f, 20f);
        // The zone, the mob and the trigger all use Place at (0, 0.5, 10) with the 20 × 4 × 20
        // box. The bike starts outside it at z = -20, and at (4, 0.5, 4) it is inside.
        place.position = new Vector3(0f, 0.5f, 10f);
        var zone = new MobZoneData
        {
            transformData = new TransformData(place),
            startMobs = new Mob[0],
            wakeUpMobs = new[] { new Mob { prefabName = "Mushroom", transformData = new TransformData(place) } },
            triggers = new[] { new Trigger { colliderData = new ColliderData(box), transformData = new TransformData(place), layer = "Default" } },
        };
        var empty = new MobOrderData { mobZoneDatas = new List<MobZoneData>() };
        // Three orders, and only index 1 has the zone, so the SelectOrder(1) call below decides
        // that a mob appears at all.
        new SaveSystem().Save(new List<MobOrderData> { empty, new MobOrderData { mobZoneDatas = new List<MobZoneData> { zone } }, empty },
            Path.Combine(day, "MushroomZones"));

        // The mob prefab: agent (disabled until the mob has risen), ZoneAI and its hole (particles, renderer).
        GameObject mob = Make("Mushroom", null, typeof(NavMeshAgent));
        // The agent stays off until the mob has risen. A later check expects it to be enabled.
        mob.GetComponent<NavMeshAgent>().enabled = false;
        GameObject hole = Make("Hole", mob.transform);
        Make("Particles", hole.transform, typeof(ParticleSystem));
        Make("Renderer", hole.transform, typeof(MeshRenderer));
        hole.SetActive(false);
        // Rise and sink speeds are both 4, with an empty list of objects to shut down.
        Set(mob.AddComponent<ZoneAI>(), ("_hole", hole.AddComponent<Hole>()), ("_isMoveMushroom", true),
            ("_heightMovementUpSpeed", 4f), ("_heightMovementDownSpeed", 4f), ("_shutdownObjects", new List<GameObject>()));
        Host.AddAddressable("Mushroom", Host.MakeAsset(mob));

        MushroomZone zones = null;
        BikeController bike = null;
        Build(() =>
        {
            Ground(0f, 100f, 100f);
            bike = Bike(new Vector3(0f, 0.5f, -20f));
            zones = Set(Add<MushroomZone>("MushroomZone"), ("_mobZones", new List<MobOrder>()));
        });
        new OrderDetails().SelectOrder(1);
        zones.Load();

        ZoneAI ai = zones.GetComponentInChildren<ZoneAI>();
        // Wake-up mobs are placed under an object named "Wake Up Mobs".
        Assert.Equal("Wake Up Mobs", ai.transform.parent.name);
        Assert.Same(ai, Assert.Single(ai.mobZone.WakeUpMobs));
        Hole dug = ai.GetComponentInChildren<Hole>(true);
        float highest = float.MinValue;
        // Tracks the highest point over 60 frames, to show the mob never rose while the bike was
        // outside.
        for (int i = 0; i < 60; i++)
        {
            Frames(1);
            highest = System.MathF.Max(highest, ai.transform.position.y);
        }
        Assert.Equal(-2f, highest, 3); // buried an agent height under the ground while the player is outside

        bike.transform.position = new Vector3(4f, 0.5f, 4f);
        Frames(15);
        Assert.InRange(ai.transform.position.y, -1.9f, -0.1f); // rising from its hole
        Assert.True(dug.gameObject.activeSelf);
        // The hole takes the zone's x and z at ground height, which is (0, 0, 10).
        Assert.Equal(0f, Vector3.Distance(dug.transform.position, new Vector3(0f, 0f, 10f)), 3); // on the ground over the mob
        // 165 more frames for the mob to finish rising and get within 1 unit of the standing bike.
        Frames(165);
        Assert.True(ai.mobZone.PlayerInZone);
        Assert.True(ai.GetComponent<NavMeshAgent>().enabled);
        Assert.True(Vector3.Distance(ai.transform.position, bike.transform.position) < 1f);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Bread_SpawnsTierCount_ThrownBreadFleesAndHealsTimerWhenTouched()
    {
        new OrderDetails().SelectOrder(1); // stars2 tier
        GameObject breadGo = Make("Bread", null, typeof(NavMeshAgent));
        Make("Graphic", breadGo.transform);
        breadGo.AddComponent<SphereCollider>().isTrigger = true;
        breadGo.GetComponent<NavMeshAgent>().speed = 6f;
        Set(breadGo.AddComponent<Bread>(), ("_navmeshagent", breadGo.GetComponent<NavMeshAgent>()), ("_breadBoomPrefab", Asset("Boom")));
        Host.MakeAsset(breadGo);

        BreadSpawn spawn = null;
        HouseWindows house = null;
        BikeController bike = null;
        TextMeshProUGUI time = null;
        Build(() =>
        {
            Ground(0f, 200f, 200f);
            bike = Bike(Vector3.zero);
            var endMenu = Add<EndMenu>("EndMenu");
            Set(Add<Timer>("Timer"), ("_text", time = Add<TextMeshProUGUI>("Time")), ("_endMenu", endMenu));
            var tiles = new List<BreadTile>
            {
                new BreadTile { BreadPositions = new List<Vector3> { new(50f, 0f, 0f), new(52f, 0f, 0f) } },
                new BreadTile { BreadPositions = new List<Vector3> { new(60f, 0f, 0f) } },
            };
            // Tier counts are 1, 3 and 5, and the second tier gives 3 breads. The two tiles hold
            // three positions in all.
            spawn = Set(Add<BreadSpawn>("BreadSpawn"), ("_breadCountForOrder", new BreadCountForOrder { stars1 = 1, stars2 = 3, stars3 = 5 }),
                ("_prefab", breadGo), ("_tiles", tiles), ("_tilesWithBreadCount", 2));
            house = Add<HouseWindows>("House");
            house.transform.position = new Vector3(0f, 5f, 20f);
            house.WindowsPositions = new[] { Vector3.zero };
        });
        // Spawned breads are children of the spawner.
        Assert.Equal(3, spawn.GetComponentsInChildren<Bread>().Length);

        // Throws a copy of the bread from the house to (0, 0, 8).
        house.DepartureObject(breadGo, new Vector3(0f, 0f, 8f));
        Frames(75); // the throw takes 1.2 s
        // Only the thrown bread has no parent, because the spawned ones sit under the spawner.
        Bread thrown = System.Array.Find(Object.FindObjectsByType<Bread>(FindObjectsSortMode.None), b => b.transform.parent == null);
        Assert.Equal(8f, thrown.transform.position.z, 0.5f);
        Frames(60);
        // It landed 8 units from the bike at the origin and is now more than 10 away.
        Assert.True(Vector3.Distance(thrown.transform.position, bike.transform.position) > 10f); // fled from 8
        Assert.InRange(Vector3.Distance(thrown.transform.GetChild(0).position, thrown.transform.position), 0f, 0.301f); // its graphic bobs along

        // The timer shows whole seconds.
        int before = int.Parse(time.text);
        bike.transform.position = thrown.transform.position;
        Frames(3);
        Assert.True(thrown == null);
        // Touching the bread removes it and adds 20 seconds. The range allows one second to tick
        // away, so 100 would become 119 or 120.
        Assert.InRange(int.Parse(time.text), before + 19, before + 20);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void StandMap_LimitsSpeedNearby_InteractionOpensPausedMap_ExitClosesIt()
    {
        BikeController bike = null;
        GameObject canvas = null;
        MapController map = null;
        Build(() =>
        {
            bike = Bike(new Vector3(0f, 0f, 4f));
            canvas = Make("CanvasStandMap", null, typeof(RectTransform));
            canvas.SetActive(false);
            var image = Make("Map", canvas.transform, typeof(RectTransform)).AddComponent<RawImage>();
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
            map = Set(image.gameObject.AddComponent<MapController>(), ("_mapImage", image));
            var stand = Add<StandMap>("Stand");
            var trigger = stand.gameObject.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(10f, 4f, 10f);
            Set(stand, ("_bikeController", bike), ("_canvasStandMap", canvas));
        });
        // Over 10 units the limit runs from 5 to 15, so at 4 units it is 5 + 10 × 4 / 10 = 9.
        Frames(5);
        Assert.Equal(9f, bike.MaxSpeed, 0.01f); // 5..15 over 10 units, at 4 units

        // E is held for 5 frames and then released.
        Host.Press("<Keyboard>/e");
        Frames(5);
        Host.Release("<Keyboard>/e");
        Frames(3);
        Assert.True(canvas.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(2, canvas.transform.childCount); // the map and the X marker

        // Zoomed in to 2 (zoom eases by scaled time, so it is set while paused): the map pans by ±50.
        map.CurrentZoom = 2f;
        RectTransform mapRect = map.GetComponent<RectTransform>();
        Host.Press("<Mouse>/leftButton");
        Frames(1);
        Host.MoveMouse(new Vector2(20f, 0f)); // a drag to the right
        Frames(2);
        // The 20-pixel drag moves the map by 10.
        Assert.Equal(new Vector2(10f, 0f), mapRect.anchoredPosition);
        Host.Release("<Mouse>/leftButton");
        // Held up for 120 frames, the stick pans y to its 50 limit while x stays at 10.
        Host.SetStick("<Gamepad>/rightStick", new Vector2(0f, 1f));
        Frames(120);
        Assert.Equal(new Vector2(10f, 50f), mapRect.anchoredPosition);
        Host.SetStick("<Gamepad>/rightStick", Vector2.zero);

        // Q closes the map and restores normal time.
        Host.Press("<Keyboard>/q");
        Frames(3);
        Assert.False(canvas.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PauseOnEsc_EscapePausesWithMenuAndFreeCursor_SecondEscapeResumes()
    {
        GameObject menu = null;
        Build(() =>
        {
            Add<PlayerInput>("PlayerInput");
            menu = Make("PauseMenu");
            menu.SetActive(false);
            Set(Add<PauseOnEsc>("Pause"), ("pauseMenu", menu), ("corruptor", Add<TempusCorruptor>("Corruptor")));
        });
        // The cursor is locked first, so the test can see Escape free it.
        CursorLock.Lock();
        Frames(2);
        Host.Press("<Keyboard>/escape");
        Frames(2);
        Assert.True(menu.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        // Escape is released between the presses so the second one counts as a new press.
        Host.Release("<Keyboard>/escape");
        Frames(2);
        Host.Press("<Keyboard>/escape");
        Frames(2);
        Assert.False(menu.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Recorder_RecordsSavesLoadsAndReplaysPoses_EndEventFired()
    {
        // Both paths point at the test folder, and the recording lands in
        // Animations/bikeReplay.dat under it.
        Host.SetPaths(PersistentPath, PersistentPath);
        // Makes a Recorder root with Frame and Wheel under it and returns the Wheel. The final
        // checks compare it with index 2 of the saved pose arrays.
        Transform Rig(string name, bool record, bool replay, out ReplayInput input)
        {
            var root = Add<Recorder>(name);
            Make("Wheel", Make("Frame", root.transform).transform);
            Set(root, ("_recording", record), ("_replaying", replay));
            input = Set(root.gameObject.AddComponent<ReplayInput>(), ("recorder", root),
                ("onStartAnimation", new UnityEvent()), ("onStopAnimation", new UnityEvent()));
            return root.transform.GetChild(0).GetChild(0);
        }

        ReplayInput recordInput = null, replayInput = null;
        Transform wheel = null, replayWheel = null;
        Build(() => wheel = Rig("Bike", true, false, out recordInput));
        recordInput.StartRecording();
        // Each frame moves the wheel 0.1 in x and turns it 6° about z, ending at x = 3 and 180°.
        for (int i = 1; i <= 30; i++)
        {
            wheel.localPosition = new Vector3(0.1f * i, 0f, 0f);
            wheel.localRotation = Quaternion.Euler(0f, 0f, 6f * i);
            Frames(1);
        }
        recordInput.StopAndSaveRecording();
        var saved = new SaveSystem().Load<ReplayData>(Path.Combine(PersistentPath, "Animations", "bikeReplay.dat"));
        Assert.InRange(saved.frames.Count, 14, 16); // 30 fps over 0.5 s
        // The last saved frame is the pose the replay must end on.
        FrameData last = saved.frames[^1];

        Build(() => replayWheel = Rig("Replay", false, true, out replayInput));
        int started = 0, ended = 0;
        replayInput.onStartAnimation.AddListener(() => started++);
        replayInput.onStopAnimation.AddListener(() => ended++);
        // Starting the replay raises onStartAnimation at once, before any frame passes.
        replayInput.LoadAndStartReplay();
        Assert.Equal(1, started);
        Frames(15);
        Assert.InRange(replayWheel.localPosition.x, 1f, 2f); // halfway
        Assert.Equal(0, ended);
        // By 45 frames in all, the replay has ended exactly once and rests on the last saved pose.
        Frames(30);
        Assert.Equal(1, ended);
        Assert.Equal(last.localPositions[2].x, replayWheel.localPosition.x, 0.001f);
        Assert.True(Quaternion.Angle(last.localRotations[2], replayWheel.localRotation) < 0.1f);
        Assert.Empty(Host.Exceptions);
    }
}
