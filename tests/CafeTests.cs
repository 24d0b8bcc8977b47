using System;
using System.Collections.Generic;
using System.Linq;
using KinematicCharacterController;
using LineworkLite.FreeOutline;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// Jobs 15, 16, 17 and 20: walking, the guide arrow and doors, prompts and box sorting in the cafe.
public class CafeTests : SceneTest
{
    private static CameraConfig Config(string name, Vector3 position, Vector3 euler, float min, float max, float left, float right)
    {
        Transform pose = Make(name + "Pose").transform;
        pose.position = position;
        pose.eulerAngles = euler;
        return Set(Add<CameraConfig>(name), ("InitialTransform", pose), ("MinAngle", min), ("MaxAngle", max),
            ("ShiftLeft", left), ("ShiftRight", right), ("CameraSpeed", 5f));
    }

    private static CafeCameraRig Rig(Rigidbody player, CameraConfig config)
        => Set(Add<CafeCameraRig>("Rig"), ("_player", player), ("CameraConfig", config));

    [Fact]
    public void WalkTurnsThePlayerRelativeToTheCamera()
    {
        CafeCameraRig rig = null;
        Animator animator = null;
        Build(() =>
        {
            Add<PlayerInput>("Input");
            Ground(0f, 40f, 40f);
            // The camera looks along +x; the rig's yaw is held between 60 and 80.
            CameraConfig config = Config("Hall", new Vector3(-5f, 3f, 0f), new Vector3(30f, 90f, 0f), 60f, 80f, -6f, -4f);
            GameObject player = Make("Player", null, typeof(Animator), typeof(KinematicCharacterMotor));
            rig = Rig(player.AddComponent<Rigidbody>(), config);
            Set(player.AddComponent<CCPlayerMovement>(), ("_motor", player.GetComponent<KinematicCharacterMotor>()),
                ("_cafeCameraRig", rig), ("_rotationSpeed", 10f), ("_returnBlendSpeed", 5f));
            animator = player.GetComponent<Animator>();
            // The walk clip's root motion: 1.5 m/s along his facing, times Blend.
            Host.SetRootMotion(animator, a => a.transform.forward * 1.5f * a.GetFloat("Blend"));
        });
        Host.Press("<Keyboard>/w");
        Frames(120);
        Assert.True(Vector3.Angle(animator.transform.forward, Vector3.right) < 2f);
        // 2 s at 1.5 m/s, less the frame before W is seen and the turn from +z.
        Assert.InRange(Vector3.Dot(animator.transform.position, animator.transform.forward), 2.8f, 3.05f);
        Assert.Equal(1f, animator.GetFloat("Blend"), 3);
        Assert.True(animator.GetBool("isWalking"));
        // The rig's yaw toward the player (90) is clamped to 80, which shifts it fully right.
        Assert.Equal(80f, rig.transform.eulerAngles.y, 1);
        Assert.Equal(-4f, rig.transform.position.x, 3);

        Host.Release("<Keyboard>/w");
        Frames(3);
        Assert.False(animator.GetBool("isWalking"));
        Assert.InRange(animator.GetFloat("Blend"), 0.01f, 0.99f);
        Frames(60);
        Vector3 stopped = animator.transform.position;
        Frames(60);
        Assert.True(Vector3.Distance(stopped, animator.transform.position) < 0.01f); // Blend has eased to 0
    }

    // Rooms A-B-C in a row, a dead end D off A that leads back to A, and an entry with no room.
    private static Room[] Rooms()
    {
        Room[] r = "ABCD".Select(n => Add<Room>(n.ToString())).ToArray();
        NextRoom Link(Room to, float x, float z)
        {
            Transform door = Make("Door" + to.name).transform;
            door.position = new Vector3(x, 0f, z);
            return new NextRoom { Door = door, Room = to };
        }
        r[0].NextRooms = new[] { new NextRoom(), Link(r[3], -10f, 0f), Link(r[1], 10f, 0f) };
        r[1].NextRooms = new[] { Link(r[0], 10f, 0f), Link(r[2], 10f, 10f) };
        r[2].NextRooms = new[] { Link(r[1], 10f, 10f) };
        r[3].NextRooms = new[] { Link(r[0], -10f, 0f) };
        return r;
    }

    private static ArrowPoint Target(Room room, float x, float z)
    {
        Transform point = Make("Point").transform;
        point.position = new Vector3(x, 0f, z);
        ArrowPoint target = Add<ArrowPoint>("Target");
        (target.Point, target.Room) = (point, room);
        return target;
    }

    private static CafeArrow Arrow(Room start)
    {
        var arrow = Make("Arrow", null, typeof(Rigidbody), typeof(MeshRenderer)).AddComponent<CafeArrow>();
        arrow.GetComponent<Rigidbody>().isKinematic = true;
        arrow.CurrentRoom = start;
        return Set(arrow, ("_moveSpeed", 20f), ("_rotationSpeed", 20f));
    }

    // Runs the frames and gives the arrow's nearest approach to each point.
    private static float[] Fly(CafeArrow arrow, params Vector3[] points)
    {
        float[] near = points.Select(_ => float.MaxValue).ToArray();
        for (int f = 0; f < 300; f++)
        {
            Frames(1);
            for (int i = 0; i < points.Length; i++)
                near[i] = Mathf.Min(near[i], Vector3.Distance(arrow.transform.position, points[i]));
        }
        return near;
    }

    [Fact]
    public void ArrowFliesThroughTheDoorsAndADoorSnapsShut()
    {
        Room[] rooms = null;
        CafeArrow arrow = null;
        ArrowPoint target = null;
        Door door = null;
        Rigidbody player = null;
        Build(() =>
        {
            rooms = Rooms();
            arrow = Arrow(rooms[0]);
            target = Target(rooms[2], 0f, 10f);
            // A door with its lever trigger, and the player.
            door = Make("Door", null, typeof(Rigidbody), typeof(BoxCollider)).AddComponent<Door>();
            door.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.1f);
            door.GetComponent<Rigidbody>().isKinematic = true;
            door.GetComponent<Rigidbody>().useGravity = false; // held by its hinge
            Set(door, ("_countSwinging", 1), ("_closedAngle", 0f));
            var lever = Add<BoxCollider>("Lever");
            (lever.isTrigger, lever.size) = (true, new Vector3(4f, 2f, 4f));
            Set(lever.gameObject.AddComponent<DoorKinematicsLlever>(), ("_door", door));
            player = Make("Player", null, typeof(BoxCollider)).AddComponent<Rigidbody>();
            player.isKinematic = true; // the cafe player's motor moves it
            player.gameObject.tag = "Player";
            player.position = new Vector3(0f, 0f, 8f);
        });
        arrow.SwitchPoint(target);
        float[] near = Fly(arrow, new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f), target.Point.position);
        Assert.All(near, d => Assert.True(d < 0.2f));
        Assert.Same(rooms[2], arrow.CurrentRoom);

        // The player steps into the lever (the door is freed), pushes the door and steps back.
        Rigidbody body = door.GetComponent<Rigidbody>();
        player.position = new Vector3(0f, 0f, 1.5f);
        Frames(3);
        Assert.False(body.isKinematic);
        player.position = new Vector3(0f, 0f, 0.2f);
        Frames(3);
        player.position = new Vector3(0f, 0f, 1.5f);
        body.angularVelocity = new Vector3(0f, 2f, 0f);
        for (int f = 0; f < 120 && Mathf.DeltaAngle(0f, door.transform.eulerAngles.y) < 40f; f++) Frames(1);
        body.angularVelocity = new Vector3(0f, -2f, 0f); // it swings back through the closed angle
        Frames(60);
        Assert.True(body.isKinematic);
        Assert.Equal(0f, Mathf.DeltaAngle(0f, door.transform.eulerAngles.y), 2);
    }

    [Fact]
    public void ADoorSwungOpenOutsideACountdownSnapsShutOnlyAsItCrossesTheClosedAngle()
    {
        Door door = null;
        Build(() =>
        {
            door = Make("Door", null, typeof(Rigidbody)).AddComponent<Door>();
            door.GetComponent<Rigidbody>().useGravity = false;
            Set(door, ("_countSwinging", 1), ("_closedAngle", 0f));
        });
        Rigidbody body = door.GetComponent<Rigidbody>();
        body.angularVelocity = new Vector3(0f, 2f, 0f); // swung open by no player push
        Frames(20);
        Assert.False(body.isKinematic);
        Assert.InRange(Mathf.DeltaAngle(0f, door.transform.eulerAngles.y), 30f, 40f);
        body.angularVelocity = new Vector3(0f, -1.5f, 0f);
        Frames(40);
        Assert.True(body.isKinematic);
        Assert.Equal(0f, Mathf.DeltaAngle(0f, door.transform.eulerAngles.y), 2);

        // Shut, it is freed again and opens to either side, then swings back slowly: frames land within
        // a degree on both sides of closed.
        foreach (float side in new[] { -1f, 1f })
        {
            door.SetKinematic(false);
            body.angularVelocity = new Vector3(0f, 2f * side, 0f);
            Frames(20);
            Assert.False(body.isKinematic);
            Assert.InRange(Mathf.DeltaAngle(0f, door.transform.eulerAngles.y) * side, 30f, 40f);
            body.angularVelocity = new Vector3(0f, -0.45f * side, 0f);
            Frames(100);
            Assert.True(body.isKinematic);
            Assert.Equal(0f, Mathf.DeltaAngle(0f, door.transform.eulerAngles.y), 2);
        }
    }

    [Fact]
    public void ArrowSkipsDeadEndsAndStartsTheNextPathFromItsRoom()
    {
        Room[] rooms = null;
        CafeArrow arrow = null;
        ArrowPoint toC = null, toA = null;
        Build(() =>
        {
            rooms = Rooms();
            arrow = Arrow(rooms[0]);
            toC = Target(rooms[2], 0f, 10f);
            toA = Target(rooms[0], 0f, -5f);
        });
        arrow.SwitchPoint(toC);
        float[] near = Fly(arrow, new Vector3(-10f, 0f, 0f), new Vector3(10f, 0f, 10f));
        Assert.True(near[0] > 5f);
        Assert.True(near[1] < 0.2f);
        Assert.Same(rooms[2], arrow.CurrentRoom);

        arrow.SwitchPoint(toA);
        near = Fly(arrow, new Vector3(10f, 0f, 0f), toA.Point.position);
        Assert.All(near, d => Assert.True(d < 0.2f));
        Assert.Same(rooms[0], arrow.CurrentRoom);
    }

    [Fact]
    public void PromptRunsOnPressAndAfterItsHoldAndClearsOnExit()
    {
        int pressed = 0, held = 0;
        InteractiveMenu menu = null;
        Rigidbody player = null;
        var keyboardSprite = new Sprite();
        Build(() =>
        {
            Add<PlayerInput>("Input");
            GameObject prompt = Make("Prompt", null, typeof(RectTransform), typeof(TextMeshProUGUI), typeof(ActionOnKey));
            Make("Key", prompt.transform, typeof(Image), typeof(ActionSprite));
            menu = Set(Add<InteractiveMenu>("Menu"), ("_buttonTextPrefab", Host.MakeAsset(prompt)));
            var zone = Add<BoxCollider>("Counter");
            (zone.isTrigger, zone.size) = (true, Vector3.one * 2f);
            ButtonActions Prompt(KeyAction key, Action act) => new ButtonActions { interactiveMenu = menu, keyAction = key,
                holdSeconds = 1f, keyboardSprite = keyboardSprite, clickActions = On(() => act()), actOnEnter = new UnityEvent(), actOnExit = new UnityEvent() };
            zone.gameObject.AddComponent<InteractiveMenuActions>().ButtonActions =
                new[] { Prompt(KeyAction.Press, () => pressed++), Prompt(KeyAction.Hold, () => held++) };
            player = Make("Player", null, typeof(BoxCollider)).AddComponent<Rigidbody>();
            player.isKinematic = true; // the cafe player's motor moves it
            player.gameObject.tag = "Player";
            player.position = new Vector3(5f, 0f, 0f);
        });
        player.position = Vector3.zero;
        Frames(2);
        Assert.Equal(2, menu.transform.childCount);

        Tap("<Keyboard>/e");
        Frames(30);
        Assert.Equal((1, 0), (pressed, held)); // the hold was let go early
        Transform pressKey = menu.transform.GetChild(0).GetChild(0);
        Assert.Same(keyboardSprite, pressKey.GetComponent<Image>().sprite);
        Assert.Equal(Vector3.one, pressKey.localScale); // back at its own scale after the press pulse
        Host.Press("<Keyboard>/e");
        Frames(40);
        Assert.Equal((2, 0), (pressed, held));
        Assert.Equal(Vector3.one, pressKey.localScale);
        Frames(30);
        Assert.Equal((2, 1), (pressed, held));

        // A hold handed from E to the pad's A presses again: the hold starts over and runs once.
        Host.Release("<Keyboard>/e");
        Frames(2);
        Host.Press("<Keyboard>/e");
        Frames(30);
        Host.Release("<Keyboard>/e");
        Host.Press("<Gamepad>/buttonSouth");
        Frames(70);
        Assert.Equal(2, held);

        Host.Release("<Gamepad>/buttonSouth");
        player.position = new Vector3(5f, 0f, 0f);
        Frames(2);
        Assert.Equal(0, menu.transform.childCount);
        Assert.Empty(Host.Exceptions);
    }

    // A box with its mesh, left and right markers (children 0, 1, 2) and its outline.
    private static BoxParameters Box(string name, float length)
    {
        GameObject go = Make(name);
        var box = go.AddComponent<BoxParameters>();
        GameObject mesh = Make("Mesh", go.transform, typeof(MeshRenderer));
        mesh.GetComponent<MeshRenderer>().material = new Material((Shader)null);
        (box.Length, box._countText, box._inputSprite) = (length, Make("Count"), Make("Hint"));
        box.LeftPoint = Make("Left", go.transform).transform;
        box.LeftPoint.localPosition = new Vector3(-length / 2f, 0f, 0f);
        box.RightPoint = Make("Right", go.transform).transform;
        box.RightPoint.localPosition = new Vector3(length / 2f, 0f, 0f);
        var outline = ScriptableObject.CreateInstance<FreeOutlineSettings>();
        outline.Outlines.Add(new Outline());
        Set(go.AddComponent<OutlineAnimation>(), ("_outline", outline), ("_outlineObjects", new[] { mesh }));
        return box;
    }

    private Shelf[] _shelves;
    private TextMeshProUGUI[] _counts;
    private string Counts => string.Join(",", _counts.Select(c => c.text));

    // The sorting scene: the rig and the shelves' camera view, the three sizes, the cursor box prefab and
    // shelves of the given lengths one above another.
    private SortingBoxes Sorter(Action end, params float[] lengths)
    {
        SortingBoxes sorter = null;
        Build(() =>
        {
            Add<PlayerInput>("Input");
            CameraConfig hall = Config("Hall", new Vector3(0f, 2f, -4f), new Vector3(20f, 0f, 0f), -30f, 30f, -1f, 1f);
            CafeCameraRig rig = Rig(Add<Rigidbody>("Player"), hall);
            CameraConfig view = Config("Shelves", new Vector3(1f, 1f, -2f), Vector3.zero, -30f, 30f, 0f, 2f);
            Set(view.gameObject.AddComponent<SwitchPoint>(), ("_cafeCameraRig", (object)rig), ("_start", hall),
                ("_movementCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f)), ("_moveTime", 0.5f));
            BoxParameters[] sizes = new[] { 0.5f, 1f, 1.5f }.Select((l, i) => Box("Size" + i, l)).ToArray();
            BoxParameters cursor = Box("Cursor", 1f);
            Make("Button", Make("Canvas", cursor.transform).transform, typeof(Image), typeof(ActionSprite));
            _shelves = lengths.Select((length, y) =>
            {
                Shelf shelf = Add<Shelf>("Shelf");
                shelf.LeftPoint = Make("ShelfLeft").transform;
                shelf.LeftPoint.position = new Vector3(0f, y, 0f);
                shelf.RightPoint = Make("ShelfRight").transform;
                shelf.RightPoint.position = new Vector3(length, y, 0f);
                return shelf;
            }).ToArray();
            _counts = sizes.Select(b => Add<TextMeshProUGUI>("Count")).ToArray();
            sorter = Set(Add<SortingBoxes>("Sorting"), ("boxParameters", sizes), ("_shelves", _shelves),
                ("_boxInputButtons", sizes.Select((b, i) => new BoxInputButton { box = b, _buttonPaths = new[] { "<Keyboard>/" + (i + 1) } }).ToList()),
                ("_boxesCountText", new BoxesCountText { _miniBox = _counts[0], _middleBox = _counts[1], _bigBox = _counts[2] }),
                ("_buttonConfirmPaths", new[] { "<Keyboard>/enter" }), ("_cameraConfig", view),
                ("_cursorBox", Host.MakeAsset(cursor.gameObject).GetComponent<BoxParameters>()),
                ("_redCursorMaterial", new Material((Shader)null)), ("_boxMaterial", new Material((Shader)null)),
                ("_distanceBetweenBoxes", 0.1f), ("_camera", Add<Camera>("Camera")), ("_endActions", On(() => end())), ("_mouseLeftButton", new Sprite()));
        });
        return sorter;
    }

    private static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsByType<T>(FindObjectsSortMode.None);

    [Fact]
    public void SortingFillsTheGapAndEndsWhenTheStockRunsOut()
    {
        int ended = 0;
        SortingBoxes sorter = Sorter(() => ended++, 6f, 1.2f);
        sorter.SpawnBoxes();
        // The seeded layout leaves one 3.36 gap, which holds one box of each size; the short shelf keeps
        // its one box, with no room left beside it.
        Assert.Equal(2, _shelves[0].BoxesOnShelf.Count);
        Assert.Single(_shelves[1].BoxesOnShelf);
        sorter.StartSort();
        Frames(1);
        Assert.Equal("1,1,1", Counts);
        Tap("<Keyboard>/leftArrow"); // on the first gap, still empty: the cursor stays there
        Tap("<Keyboard>/1");
        Tap("<Keyboard>/enter");
        Tap("<Keyboard>/rightArrow"); // past the last gap: the cursor stays after the box just put
        Tap("<Keyboard>/2");
        for (int i = 0; i < 2; i++) Tap("<Keyboard>/enter");
        Assert.Equal(1, ended);
        Assert.Equal("0,0,0", Counts);
        BoxParameters[] put = All<CreatedBoxParameters>().Select(c => c.GetComponentInParent<BoxParameters>()).OrderBy(b => b.transform.position.x).ToArray();
        Assert.Equal(3, put.Length);
        for (int i = 1; i < 3; i++) Assert.True(put[i].LeftPoint.position.x > put[i - 1].RightPoint.position.x, $"box {i} overlaps");
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void GapsGetTheSetWithTheMostSizesThenTheMostBoxes()
    {
        // With no spacing, the documented example; the caller's lengths end up sorted.
        float[] lengths = { 2f, 1f };
        List<List<int>> sets = Add<SortingBoxes>("Bare").FindCombinations(lengths, 2f);
        Assert.Equal(new[] { "", "0", "0,0", "1" }, sets.Select(c => string.Join(",", c)));
        Assert.Equal(new[] { 1f, 2f }, lengths);
        // One 4.89 gap: of the sets with all three sizes, the longest is 0,0,0,1,2.
        SortingBoxes sorter = Sorter(() => { }, 8f);
        sorter.SpawnBoxes();
        sorter.StartSort();
        Assert.Equal("3,1,1", Counts);
    }

    [Fact]
    public void SortingPutsDeletesAndTurnsTheCursorRedWhenABoxDoesNotFit()
    {
        SortingBoxes sorter = Sorter(() => { }, 6f, 3f);
        sorter.SpawnBoxes();
        sorter.StartSort();
        Frames(1);
        Assert.Equal("3,1,1", Counts); // the upper shelf's two gaps each hold one small box
        Renderer cursor = All<BoxParameters>().Single(b => b.name == "Cursor(Clone)").transform.GetChild(0).GetComponent<Renderer>();
        Tap("<Keyboard>/upArrow");
        Tap("<Keyboard>/3");
        Assert.Equal(2, cursor.materials.Length); // red: the large box does not fit
        Tap("<Keyboard>/enter");
        Assert.Equal("3,1,1", Counts);
        Tap("<Keyboard>/1");
        Assert.Single(cursor.materials);
        Tap("<Keyboard>/enter");
        Assert.Equal("2,1,1", Counts);
        BoxParameters put = All<CreatedBoxParameters>().Single().GetComponentInParent<BoxParameters>();
        Assert.True(Vector3.Distance(new Vector3(0.25f, 1f, 0f), put.transform.position) < 1e-4f);
        Assert.Equal(2, cursor.materials.Length); // the gap is full

        Tap("<Keyboard>/leftArrow"); // selects the placed box for removal
        Assert.False(cursor.gameObject.activeInHierarchy);
        Tap("<Keyboard>/enter");
        Assert.Equal("3,1,1", Counts);
        Assert.True(put == null);
        Assert.Single(cursor.materials);
        Assert.True(cursor.gameObject.activeInHierarchy);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void HoveringAGapAboveAShelfWithNoGapPicksItsRowAndKeysStillWork()
    {
        SortingBoxes sorter = Sorter(() => { }, 0.6f, 6f);
        sorter.SpawnBoxes();
        sorter.StartSort();
        Frames(1);
        Assert.Equal("2,2,0", Counts); // the lower shelf has no usable gap, the upper one two
        // The mouse at the screen's middle, the camera facing the upper shelf's right gap.
        All<Camera>().Single().transform.position = new Vector3(3.7f, 1f, -5f);
        Host.MoveMouse(new Vector2(960f, 540f));
        Frames(1);
        Tap("<Keyboard>/1");
        Tap("<Keyboard>/enter");
        Assert.Equal("1,2,0", Counts);
        Vector3 put = All<CreatedBoxParameters>().Single().transform.position;
        Assert.True(put.y == 1f && put.x > 2.6f && put.x < 4.8f, $"put at {put.x}, {put.y}");
        Assert.Empty(Host.Exceptions);
    }
}
