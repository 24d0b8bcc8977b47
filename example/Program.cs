// The engine's part for one ride: builds the main map's delivery scene as its scene file would, selects order 0
// of Week 1 Day 1 from StreamingAssets, holds the throttle and prints the order counter, the time left and the end.
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Builds a GameObject with the given component types. Parenting with worldPositionStays false
    /// keeps the local position, rotation and scale as they are, so callers place children with
    /// localPosition afterwards.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Adds a RectTransform before the TextMeshProUGUI so the text is laid out as a UI element
    /// under the canvas.
    /// </summary>
    private static TextMeshProUGUI Text(string name, Transform parent)
        => Make(name, parent, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();

    /// <summary>
    /// Returns 0 only when the win panel shows, so the exit code separates a delivered order from a
    /// timeout or a ride that reached the frame cap.
    /// </summary>
    public static int Main()
    {
        // A temporary folder per process for persistent data, so parallel runs do not share save
        // files; it is deleted at the end.
        string persistent = Path.Combine(Path.GetTempPath(), "courier-example-" + Environment.ProcessId);
        Host.SetPaths(persistent, Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));

        // Filled by the scene builder below and read by the loop after the scene loads; they stay
        // null until LoadScene runs the builder.
        TextMeshProUGUI counter = null, timeLeft = null;
        GameObject winMenu = null, loseMenu = null;
        Host.RegisterScene("MainMap", () =>
        {
            var ground = Make("Ground").AddComponent<BoxCollider>();
            // A box 1 thick centred at y -0.5 puts the ground's top at y 0. Its 400 length,
            // centred at z 100, runs from z -100 to 300.
            ground.transform.position = new Vector3(0f, -0.5f, 100f);
            ground.size = new Vector3(200f, 1f, 400f);

            // The bike: input, body, wheels and its controller.
            Make("PlayerInput").AddComponent<PlayerInput>();
            GameObject bike = Make("Bike");
            bike.tag = "Player";
            bike.transform.position = new Vector3(0f, 1f, 0f);
            bike.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1f, 1.5f);
            var body = bike.AddComponent<Rigidbody>();
            Host.Set(body, "_mass", 50f);
            var backWheel = Make("BackWheel", bike.transform).AddComponent<WheelCollider>();
            backWheel.transform.localPosition = new Vector3(0f, -0.5f, -0.6f);
            var frontWheel = Make("FrontWheel", bike.transform).AddComponent<WheelCollider>();
            frontWheel.transform.localPosition = new Vector3(0f, -0.5f, 0.6f);
            var controller = bike.AddComponent<BikeController>();
            // Host.Set writes each value into the component's field of that name. ForwardMaxSpeed
            // and MinRudderRotation are assigned directly below.
            Host.Set(controller, "_rb", body);
            Host.Set(controller, "_backWheelCollider", backWheel);
            Host.Set(controller, "_frontWheelCollider", frontWheel);
            Host.Set(controller, "MotorTorque", 100f);
            Host.Set(controller, "_backMaxSpeed", 4f);
            Host.Set(controller, "_brakeTorque", 200f);
            Host.Set(controller, "_maxRudderRotation", 30f);
            Host.Set(controller, "_slowXAngle", 20f);
            controller.ForwardMaxSpeed = 10f;
            controller.MinRudderRotation = 10f;

            // The order's timer and the end menu with its win and lose panels.
            Transform canvas = Make("Canvas", null, typeof(RectTransform)).transform;
            GameObject endMenuObject = Make("EndMenu", canvas, typeof(RectTransform));
            winMenu = Make("Win", endMenuObject.transform);
            loseMenu = Make("Lose", endMenuObject.transform);
            var endMenu = endMenuObject.AddComponent<EndMenu>();
            Host.Set(endMenu, "_winMenu", winMenu);
            Host.Set(endMenu, "_loseMenu", loseMenu);
            // The menu starts inactive. ActivateEndMenu turns it on and then shows exactly one of
            // the win and lose panels, which the frame loop detects through activeInHierarchy.
            endMenuObject.SetActive(false);
            timeLeft = Text("TimeLeft", canvas);
            // The timer opens endMenu when its time reaches zero and stops counting once the menu
            // is active.
            var timer = Make("Timer").AddComponent<Timer>();
            Host.Set(timer, "_text", timeLeft);
            Host.Set(timer, "_endMenu", endMenu);

            // The arrow over the bike, with the order counter.
            Transform counterPanel = Make("CounterPanel", canvas, typeof(RectTransform)).transform;
            counter = Text("Counter", counterPanel);
            GameObject arrowObject = Make("Arrow");
            arrowObject.AddComponent<MeshRenderer>();
            var arrow = arrowObject.AddComponent<Arrow>();
            Host.Set(arrow, "_player", bike.transform);
            Host.Set(arrow, "_wheelingCompensation", Make("WheelingCompensation").transform);
            Host.Set(arrow, "_orderCounter", counter);
            Host.Set(arrow, "_endMenu", endMenu);
            Host.Set(arrow, "_height", 3f);
            Host.Set(arrow, "_speed", 5f);
            Host.Set(arrow, "_cameraZoomFactor", 1f);
            var arrowColor = arrowObject.AddComponent<ArrowColorByHeight>();
            Host.Set(arrowColor, "_player", bike.transform);
            Host.Set(arrowColor, "_highColor", Color.red);
            Host.Set(arrowColor, "_lowColor", new Color(0f, 0f, 1f));

            // The minimap between the map's corners.
            Transform lowerLeft = Make("LowerLeft").transform;
            // The corners span a 200 by 200 square in x and z, from (-100, -100) to (100, 100).
            // MiniMap and CreateMarks take the same pair.
            lowerLeft.position = new Vector3(-100f, 0f, -100f);
            Transform topRight = Make("TopRight").transform;
            topRight.position = new Vector3(100f, 0f, 100f);
            GameObject uiMark = Host.MakeAsset(Make("UiMark", null, typeof(RectTransform)));
            Transform miniMapFrame = Make("MiniMapFrame", canvas, typeof(RectTransform)).transform;
            var miniMap = Make("MiniMap", miniMapFrame, typeof(RectTransform)).AddComponent<MiniMap>();
            Host.Set(miniMap, "_leftBorder", lowerLeft);
            Host.Set(miniMap, "_rightBorder", topRight);
            Host.Set(miniMap, "_player", bike.transform);
            Host.Set(miniMap, "_kSmooth", 0.1f);
            Host.Set(miniMap, "_uiMarkPrefab", uiMark);

            // CreateMarks with its mark prefab: a trigger the bike rides through.
            GameObject markPrefab = Make("Mark");
            markPrefab.AddComponent<MeshRenderer>();
            var markCollider = markPrefab.AddComponent<BoxCollider>();
            markCollider.isTrigger = true;
            // The box is 4 wide, 2 high and 2 deep, wider than the bike's 0.5 collider. As a
            // trigger it raises trigger events instead of blocking the bike.
            markCollider.size = new Vector3(4f, 2f, 2f);
            var mark = Host.MakeAsset(markPrefab).AddComponent<Mark>();
            var createMarks = Make("CreateMarks").AddComponent<CreateMarks>();
            Host.Set(createMarks, "_arrow", arrow);
            Host.Set(createMarks, "_mbLowerLeft", lowerLeft);
            Host.Set(createMarks, "_mbTopRight", topRight);
            Host.Set(createMarks, "_markPrefab", mark);
            Host.Set(createMarks, "_text", Text("MarkText", canvas));
            Host.Set(createMarks, "_uiAnimator", Make("UiAnimator").AddComponent<Animator>());

            // The scene's start actions load the order's marks.
            var startActions = new UnityEvent();
            // CreateMarks.Load runs through SceneController's start action rather than being
            // called here.
            startActions.AddListener(createMarks.Load);
            Host.Set(Make("SceneController").AddComponent<SceneController>(), "_startSceneAction", startActions);
        });

        // Timer reads the selected order in its Start, so order 0 must be selected before the
        // scene loads.
        new OrderDetails().SelectOrder(0);
        SceneManager.LoadScene("MainMap");
        // counter is dereferenced right away, so this line relies on LoadScene having already run
        // the builder.
        Console.WriteLine($"Order 0 of Week 1 Day 1: {new OrderDetails().SelectedOrder.timeInSeconds} s, marks {counter.text}");

        // W is the positive key of MoveVertical, so holding it keeps that axis at +1 for the whole
        // ride.
        Host.Press("<Keyboard>/w");
        string lastCounter = counter.text;
        string result = "no end";
        // Caps the ride at 9000 frames. The loop leaves earlier when either end panel shows.
        for (int frame = 1; frame <= 60 * 150; frame++)
        {
            Host.RunFrame();
            if (counter != null && counter.text != lastCounter)
            {
                lastCounter = counter.text;
                Console.WriteLine($"t={Time.time:0.0}s  marks {lastCounter}  time left {timeLeft.text} s");
            }
            // The panels count as active in the hierarchy only after ActivateEndMenu has turned
            // their inactive parent on.
            if (winMenu.activeInHierarchy || loseMenu.activeInHierarchy)
            {
                result = winMenu.activeInHierarchy ? "win menu: order delivered" : "lose menu: time ran out";
                break;
            }
        }
        Host.Release("<Keyboard>/w");
        Console.WriteLine($"t={Time.time:0.0}s  {result}, time left {timeLeft.text} s");
        // Removes the temporary persistent folder and everything written into it during the ride.
        Directory.Delete(persistent, true);
        return result.StartsWith("win") ? 0 : 1;
    }
}
