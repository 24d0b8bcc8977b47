/*
 * Runs a shelf-filling game: it scatters one or two random boxes on each shelf, measures the gaps
 * left between them, and stocks an inventory with the box combination each gap is judged to hold.
 * SpawnBoxes must run first, because it builds the gap grid, the inventory and _switchPoint, which
 * StartSort then uses to create input actions, the cursor box and the per-frame Navigation
 * coroutine. Each frame the player moves a selection through the grid by mouse raycast or by
 * direction actions. The selection either shows a translucent cursor box in a gap or outlines a
 * placed box. Confirming places a copy of the cursor box, taking one from the inventory, or
 * deletes the outlined box, returning it and re-packing that gap. When all three counts reach zero
 * the coroutine stops and _endActions fires.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static UnityEngine.InputSystem.InputAction;

public class SortingBoxes : MonoBehaviour
{
    /// <summary>
    /// Indices 0, 1 and 2 are read throughout as the mini, middle and big types, and exact
    /// comparison against their Length decides which count a box belongs to.
    /// </summary>
    [SerializeField] private BoxParameters[] boxParameters; // разные боксы
    [SerializeField] private Shelf[] _shelves;
    [SerializeField] private InteractiveBoxes _interactiveBoxes;
    /// <summary>
    /// Entries 0, 1 and 2 must be the mini, middle and big buttons when CreateInputActions runs,
    /// since it removes buttons by those positions for types with no stock.
    /// </summary>
    [SerializeField] private List<BoxInputButton> _boxInputButtons;// горячие клавиши боксов
    private BoxesInventory _boxesInventory = new BoxesInventory();
    [SerializeField] private BoxesCountText _boxesCountText;
    /// <summary>
    /// Input binding paths; each becomes its own enabled button action that triggers ChoiceAction.
    /// </summary>
    [SerializeField] private string[] _buttonConfirmPaths;
    [SerializeField] private CameraConfig _cameraConfig;
    [SerializeField] private BoxParameters _cursorBox;
    [SerializeField] private Material _redCursorMaterial;
    [SerializeField] private Material _boxMaterial;
    /// <summary>
    /// Gap kept between neighbouring boxes and at gap borders; combination sums add it once per
    /// box, so it also affects how many boxes a gap is counted to hold.
    /// </summary>
    [SerializeField] private float _distanceBetweenBoxes;
    [SerializeField] private Camera _camera;
    [SerializeField] private UnityEvent _endActions;
    [SerializeField] private Sprite _mouseLeftButton;

    /// <summary>
    /// Static, so shared by every instance: the BoxOption under the mouse, or null. A left click
    /// while it is set switches the cursor box to boxParameters at its Index instead of acting.
    /// </summary>
    [HideInInspector]
    public static BoxOption CurrentBoxOption;

    private SwitchPoint _switchPoint;

    private List<InputAction> _confirmButtons = new List<InputAction>();

    /// <summary>
    /// Grid of placeable gaps with one row per shelf that has at least one gap, and the gaps
    /// ordered left to right; trigger colliders and placed boxes store these row and column
    /// indices.
    /// </summary>
    private List<List<BoxesPoint>> _boxesPoints = new List<List<BoxesPoint>>();
    /// <summary>
    /// Lengths of the three box types; FindCombinations sorts this array in place, so after the
    /// first call its positions follow ascending length.
    /// </summary>
    private float[] _boxesLengths;

    private int _indexX, _indexY;
    /// <summary>
    /// -1 means an empty gap with the cursor at its left border, 0 to count-1 selects a placed box
    /// for deletion, and count is the slot after the last placed box. An empty gap must use -1,
    /// because SwitchBoxPoint's append branch reads Last().
    /// </summary>
    private int _indexInPoint = -1;
    /// <summary>
    /// PutBox and DeleteBox set these to -1, -1 and -2, which no real position has, so the next
    /// hover over a placed box always redraws.
    /// </summary>
    private int _lastIndexX, _lastIndexY;
    private int _lastIndexInPoint = -1;
    private BoxParameters _currentCursorBox;
    private BoxParameters _currentDeleteBox;
    private Renderer _cursorBoxRenderer;
    /// <summary>
    /// RemoveDeleteBox and DefaultBox set 1, RedBox sets 0 and SwitchBoxPoint sets 2; ChoiceAction
    /// does nothing for 0.
    /// </summary>
    private int _boxModeInteraction; // можно ли ставить _currentCursorBox 1 - да, 0 - нет, 2 - удаление

    /// <summary>
    /// Canvas detached from the cursor box; it holds the hint image that SwitchBoxPoint and
    /// SetCursorBox move above the cursor.
    /// </summary>
    private Transform _canvas;
    private Image _buttonImage;
    private ActionSprite _actionSprite;

    private Vector2 _lastMousePosition;
    /// <summary>
    /// Set when the mouse position changes and cleared only by StopMouse, which every direction
    /// move calls; while it is set, Mouse raycasts every frame even if the mouse is still.
    /// </summary>
    private bool _isMouseMove = false;

    public void StartSort()
    {
        // Requires SpawnBoxes to have run, since it sets _switchPoint and fills the gap grid and
        // inventory that CreateInputActions reads.
        CreateInputActions();
        _switchPoint.Switch(_cameraConfig);
        StartCoroutine(Navigation());
    }

    private void CreateInputActions()
    {
        // Removals are collected first and applied afterwards so that positions 0, 1 and 2 still
        // refer to the original buttons during the checks; removing in place would shift later
        // entries.
        List<BoxInputButton> removeBoxInputButtons = new List<BoxInputButton>();
        if (_boxesInventory.miniBoxCount == 0)
            removeBoxInputButtons.Add(_boxInputButtons[0]);
        if (_boxesInventory.middleBoxCount == 0)
            removeBoxInputButtons.Add(_boxInputButtons[1]);
        if (_boxesInventory.bigBoxCount == 0)
            removeBoxInputButtons.Add(_boxInputButtons[2]);

        foreach (BoxInputButton boxInputButton in removeBoxInputButtons)
            _boxInputButtons.Remove(boxInputButton);

        // для выбора бокса
        foreach (BoxInputButton boxInputButton in _boxInputButtons)
            foreach (string item in boxInputButton._buttonPaths)
            {
                // Each binding path gets a separate enabled Button action, so any one of a
                // button's paths selects its box.
                InputAction inputAction = new InputAction(type: InputActionType.Button);
                inputAction.AddBinding(item);
                inputAction.Enable();

                boxInputButton.inputActions.Add(inputAction);
            }

        // если подтвердили какое-либо действие
        foreach (string item in _buttonConfirmPaths)
        {
            InputAction inputAction = new InputAction(type: InputActionType.Button);
            inputAction.AddBinding(item);
            inputAction.Enable();

            _confirmButtons.Add(inputAction);
        }


        // куб который указывает где будет поставлен куб
        _currentCursorBox = Instantiate(_cursorBox);

        // The cursor box's last child is the hint canvas. Detaching it stops it from scaling when
        // SetCursorBox copies another box's scale, and keeps it out of the copies PutBox
        // instantiates.
        _canvas = _currentCursorBox.transform.GetChild(_currentCursorBox.transform.childCount - 1);
        _canvas.parent = null;
        _buttonImage = _canvas.GetChild(0).GetComponent<Image>();
        _actionSprite = _buttonImage.GetComponent<ActionSprite>();
        // This must follow the canvas lookup, because SetCursorBox moves _canvas's first child. It
        // also throws if every type had zero stock and all buttons were removed.
        SetCursorBox(_boxInputButtons[0].box);
        _cursorBoxRenderer = _currentCursorBox.transform.GetChild(0).GetComponent<Renderer>();

        // Turns off the buttons and box models of types with zero count and fills the count texts.
        UpdateInventory();

        // включение всех кубов
        foreach (BoxInputButton boxInputButton in _boxInputButtons)
            boxInputButton.box.gameObject.SetActive(true);

        // Starts from indices 0, 0 and -1, so the cursor appears at the left border of the first
        // gap; the grid must hold at least one gap.
        SwitchBoxPoint();
    }

    /// <summary>
    /// Puts one or two random boxes on each shelf and records each one's position along the shelf
    /// as a 0 to 1 interval, then measures the gaps. It must run before StartSort.
    /// </summary>
    public void SpawnBoxes()
    {
        _switchPoint = _cameraConfig.GetComponent<SwitchPoint>();

        // Fixed at three entries, one per type; a boxParameters array longer than three would
        // overflow it.
        _boxesLengths = new float[3];
        for (int i = 0; i < boxParameters.Length; i++)
            _boxesLengths[i] = boxParameters[i].Length;

        foreach (Shelf shelf in _shelves)
        {
            // Integer Random.Range excludes the upper bound, so each shelf gets 1 or 2 boxes.
            int boxCount = Random.Range(1, 3);
            // Replaced by the first box on iteration 0; the second box is placed against this
            // box's edge points.
            BoxParameters firstBox = new BoxParameters();
            for (int i = 0; i < boxCount; i++)
            {
                if (i == 0)
                {
                    // первый бокс 100% ставится
                    int index = Random.Range(0, boxParameters.Length);

                    BoxParameters box = Instantiate(boxParameters[index]);
                    box.gameObject.SetActive(true);
                    // Without BoxOption, a hover over a scattered box falls to the last branch in
                    // Mouse and clears CurrentBoxOption.
                    Destroy(box.GetComponent<OutlineAnimation>());
                    Destroy(box.GetComponent<BoxOption>());

                    // The center may lie anywhere between the shelf ends, each inset by half the
                    // box length, so the box never overhangs. Example: a shelf from x 0 to 2,
                    // length 0.4 and t 0.5 give a center at 1.0.
                    float t = Random.Range(0f, 1f);
                    box.transform.position =
                        Vector3.Lerp(shelf.LeftPoint.position + new Vector3(box.Length / 2f, 0, 0),
                        shelf.RightPoint.position - new Vector3(box.Length / 2f, 0, 0), t);

                    firstBox = box;
                    // InverseLerp maps the center x to 0 at the left shelf end and 1 at the right,
                    // and CreateBoxesPoints sorts by this value. Example: with the shelf above and
                    // a center at 1.0, the interval is 0.5.
                    shelf.BoxesOnShelf.Add(new BoxOnShelf()
                    {
                        box = box,
                        interval = Mathf.InverseLerp(shelf.LeftPoint.position.x, shelf.RightPoint.position.x, box.transform.position.x)
                    });
                }
                else
                {
                    // The second box goes left of the first (0) or right of it (1). If the left
                    // side has no space, side is set to 1 and the right side is tried instead.
                    int side = Random.Range(0, 2);
                    if (side == 0)
                    {
                        // Free space from the shelf's left end to the first box's left edge, less
                        // one gap.
                        float leftSpace = Vector3.Distance(shelf.LeftPoint.position, firstBox.LeftPoint.position) - _distanceBetweenBoxes;

                        List<int> leftPossibleBoxes = GetPossibleBoxes(leftSpace);

                        // проверка на то, что нет доступных boxов
                        if (leftPossibleBoxes.Count == 0)
                            side = 1;
                        else
                        {
                            // One index from the combination GetPossibleBoxes returned is picked
                            // at random.
                            int index = leftPossibleBoxes[Random.Range(0, leftPossibleBoxes.Count)];

                            BoxParameters box = Instantiate(boxParameters[index]);
                            box.gameObject.SetActive(true);
                            Destroy(box.GetComponent<OutlineAnimation>());
                            Destroy(box.GetComponent<BoxOption>());

                            float t = Random.Range(0f, 1f);
                            // The center lies between the shelf's left end and the first box's
                            // left edge less a gap, each inset by half this box's length.
                            box.transform.position =
                            Vector3.Lerp(shelf.LeftPoint.position + new Vector3(box.Length / 2f, 0, 0),
                            firstBox.LeftPoint.position - new Vector3(_distanceBetweenBoxes + box.Length / 2f, 0, 0), t);

                            shelf.BoxesOnShelf.Add(new BoxOnShelf()
                            {
                                box = box,
                                interval = Mathf.InverseLerp(shelf.LeftPoint.position.x, shelf.RightPoint.position.x, box.transform.position.x)
                            });
                        }
                    }
                    // This is not an else, so it is also reached when the left side had no room
                    // and side was switched to 1 above.
                    if (side == 1)
                    {
                        float rightSpace = Vector3.Distance(shelf.RightPoint.position, firstBox.RightPoint.position) - _distanceBetweenBoxes;

                        List<int> rightPossibleBoxes = GetPossibleBoxes(rightSpace);

                        // проверка на то, что нет доступных boxов
                        if (rightPossibleBoxes.Count == 0)
                        {
                            // The right side has no space, so the left side is used. If the left
                            // side has no room either, the shelf keeps its one box.
                            float leftSpace = Vector3.Distance(shelf.LeftPoint.position, firstBox.LeftPoint.position) - _distanceBetweenBoxes;

                            List<int> leftPossibleBoxes = GetPossibleBoxes(leftSpace);
                            // The break leaves the box loop; with at most two boxes per shelf this
                            // just ends the shelf.
                            if (leftPossibleBoxes.Count == 0)
                                break;
                            int index = leftPossibleBoxes[Random.Range(0, leftPossibleBoxes.Count)];

                            BoxParameters box = Instantiate(boxParameters[index]);
                            box.gameObject.SetActive(true);
                            Destroy(box.GetComponent<OutlineAnimation>());
                            Destroy(box.GetComponent<BoxOption>());

                            float t = Random.Range(0f, 1f);
                            box.transform.position =
                            Vector3.Lerp(shelf.LeftPoint.position + new Vector3(box.Length / 2f, 0, 0),
                            firstBox.LeftPoint.position - new Vector3(_distanceBetweenBoxes + box.Length / 2f, 0, 0), t);

                            shelf.BoxesOnShelf.Add(new BoxOnShelf()
                            {
                                box = box,
                                interval = Mathf.InverseLerp(shelf.LeftPoint.position.x, shelf.RightPoint.position.x, box.transform.position.x)
                            });
                        }
                        else
                        {
                            int index = rightPossibleBoxes[Random.Range(0, rightPossibleBoxes.Count)];

                            BoxParameters box = Instantiate(boxParameters[index]);
                            box.gameObject.SetActive(true);
                            Destroy(box.GetComponent<OutlineAnimation>());
                            Destroy(box.GetComponent<BoxOption>());

                            float t = Random.Range(0f, 1f);
                            // Mirror of the left placement: between the shelf's right end and the
                            // first box's right edge plus a gap, each inset by half this box's
                            // length.
                            box.transform.position =
                            Vector3.Lerp(shelf.RightPoint.position - new Vector3(box.Length / 2f, 0, 0),
                            firstBox.RightPoint.position + new Vector3(_distanceBetweenBoxes + box.Length / 2f, 0, 0), t);

                            shelf.BoxesOnShelf.Add(new BoxOnShelf()
                            {
                                box = box,
                                interval = Mathf.InverseLerp(shelf.LeftPoint.position.x, shelf.RightPoint.position.x, box.transform.position.x)
                            });
                        }
                    }
                }
            }
        }

        // Gaps can be measured only after every shelf has all its boxes.
        CreateBoxesPoints();
    }

    /// <summary>
    /// For each shelf, walks its boxes left to right and turns each free stretch before a box, plus
    /// the stretch after the last box, into a BoxesPoint with a trigger. It adds to the inventory
    /// the combination GetPossibleBoxes picks for each stretch, so the inventory holds what the
    /// gaps are judged to take.
    /// </summary>
    private void CreateBoxesPoints()
    {
        foreach (Shelf shelf in _shelves)
        {
            List<BoxesPoint> boxesPoints = new List<BoxesPoint>();

            // Sorting by interval orders the boxes by x, since the second box may have been added
            // to the left of the first.
            List<BoxOnShelf> list = shelf.BoxesOnShelf.OrderBy(x => x.interval).ToList();
            // Starting one gap left of the shelf end makes the first stretch's left border land
            // exactly on the shelf end once two gaps are subtracted below.
            Vector3 lastPoint = shelf.LeftPoint.position - new Vector3(_distanceBetweenBoxes, 0f, 0f);
            foreach (BoxOnShelf boxOnShelf in list)
            {
                // Example: shelf left x 0, gap 0.1 and a box left edge at 1.0 give lastPoint -0.1,
                // distance 1.1 and length 0.9 after subtracting 0.2, and the borders below become
                // 0.0 and 0.9.
                float length = Vector3.Distance(lastPoint, boxOnShelf.box.LeftPoint.position) - _distanceBetweenBoxes * 2f;
                // The next stretch starts at this box's right edge whether or not this stretch is
                // kept.
                lastPoint = boxOnShelf.box.RightPoint.position;

                // A stretch must be strictly longer than the first box type to be kept.
                if (length <= boxParameters[0].Length)
                    continue;

                List<int> possibleBoxes = GetPossibleBoxes(length);

                // проверка на то, что нет доступных boxов
                if (possibleBoxes.Count == 0)
                    continue;

                BoxesPoint boxesPoint = new BoxesPoint()
                {
                    rightBorder = boxOnShelf.box.LeftPoint.position - new Vector3(_distanceBetweenBoxes, 0f, 0f),
                    leftBorder = boxOnShelf.box.LeftPoint.position - new Vector3(_distanceBetweenBoxes + length, 0f, 0f),
                    length = length
                };

                // The row that this shelf gets in _boxesPoints, which skips shelves with no gaps.
                int y = _boxesPoints.Count;
                // x is the row's count before Add, so it equals this gap's column.
                CreateTriggerBetweenPoints(boxesPoint.leftBorder, boxesPoint.rightBorder, y, boxesPoints.Count);

                boxesPoints.Add(boxesPoint);

                // добавление в инвентарь
                foreach (int indexBox in possibleBoxes)
                    AddToBoxInventory(indexBox);
            }

            // Relies on every shelf holding at least one box, which SpawnBoxes ensures; Last()
            // throws on an empty list. The stretch after the last box subtracts a single gap and
            // runs to the shelf's right end.
            float lastDistance = Vector3.Distance(list.Last().box.RightPoint.position, shelf.RightPoint.position) - _distanceBetweenBoxes;

            if (lastDistance > boxParameters[0].Length)
            {
                BoxesPoint boxesPoint = new BoxesPoint()
                {
                    rightBorder = shelf.RightPoint.position,
                    leftBorder = shelf.RightPoint.position - new Vector3(lastDistance, 0f, 0f),
                    length = lastDistance
                };

                int y = _boxesPoints.Count;
                CreateTriggerBetweenPoints(boxesPoint.leftBorder, boxesPoint.rightBorder, y, boxesPoints.Count);

                boxesPoints.Add(boxesPoint);

                // добавление в инвентарь
                foreach (int indexBox in GetPossibleBoxes(lastDistance))
                    AddToBoxInventory(indexBox);
            }

            // Shelves with no kept gap get no row, which is why y came from _boxesPoints.Count and
            // not from the shelf index.
            if (boxesPoints.Count > 0)
                _boxesPoints.Add(boxesPoints);
        }

    }

    /// <summary>
    /// Creates a trigger that spans start to end along x, 1 high and 0.3 deep, centered between
    /// them. Its CursrorBoxesPoint carries the grid row and column so Mouse can map a raycast hit
    /// back to the gap. Example: start x 0 and end x 0.9 give a center at 0.45 and a width of 0.9.
    /// </summary>
    private void CreateTriggerBetweenPoints(Vector3 start, Vector3 end, int y, int x)
    {
        GameObject gameObjectBoxCollider = new GameObject("BoxColliderBetweenPoints");
        BoxCollider boxCollider = gameObjectBoxCollider.AddComponent<BoxCollider>();
        Vector3 center = (start + end) / 2f;
        float distance = Vector3.Distance(start, end);
        Vector3 size = new Vector3(distance, 1, 0.3f);

        gameObjectBoxCollider.transform.position = center;
        boxCollider.size = size;
        boxCollider.isTrigger = true;

        CursrorBoxesPoint cursrorBoxesPoint = boxCollider.AddComponent<CursrorBoxesPoint>();
        cursrorBoxesPoint.y = y;
        cursrorBoxesPoint.x = x;
    }

    // добавление upBox в BoxInventory
    private void AddToBoxInventory(BoxParameters box)
    {
        // Matches the type by exact float equality of Length with the three prefabs; a length that
        // matches none only logs a warning.
        if (box.Length == boxParameters[0].Length)
            _boxesInventory.miniBoxCount++;
        else if (box.Length == boxParameters[1].Length)
            _boxesInventory.middleBoxCount++;
        else if (box.Length == boxParameters[2].Length)
            _boxesInventory.bigBoxCount++;
        else Debug.LogWarning("индекс выше 2");
    }

    // добавление index в BoxInventory
    private void AddToBoxInventory(int index)
    {
        // Index overload, fed with the indices GetPossibleBoxes returns.
        if (index == 0)
            _boxesInventory.miniBoxCount++;
        else if (index == 1)
            _boxesInventory.middleBoxCount++;
        else if (index == 2)
            _boxesInventory.bigBoxCount++;
        else Debug.LogWarning("индекс выше 2");
    }

    // удаление upBox в BoxInventory
    private void RemoveBoxInventory(BoxParameters box)
    {
        // Counts can drop below zero here; UpdateInventory and CheckInventory treat zero or less
        // as out of stock.
        if (box.Length == boxParameters[0].Length)
            _boxesInventory.miniBoxCount--;
        else if (box.Length == boxParameters[1].Length)
            _boxesInventory.middleBoxCount--;
        else if (box.Length == boxParameters[2].Length)
            _boxesInventory.bigBoxCount--;
        else Debug.LogWarning("индекс выше 2");
    }

    /// <summary>
    /// For each type it sets isActive on every button whose box length matches that prefab, and
    /// switches the prefab's model with OffBox or OnBox. It then refreshes the texts and replaces
    /// the cursor type if that type ran out. A null prefab entry is skipped entirely.
    /// </summary>
    private void UpdateInventory()
    {
        if (boxParameters[0] != null && _boxesInventory.miniBoxCount <= 0)
        {
            foreach (BoxInputButton boxInputButton in _boxInputButtons)
                if (boxInputButton.box.Length == boxParameters[0].Length)
                    boxInputButton.isActive = false;

            boxParameters[0].OffBox();
        }
        else if (boxParameters[0] != null && _boxesInventory.miniBoxCount > 0)
        {
            foreach (BoxInputButton boxInputButton in _boxInputButtons)
                if (boxInputButton.box.Length == boxParameters[0].Length)
                    boxInputButton.isActive = true;

            boxParameters[0].OnBox();
        }

        if (boxParameters[1] != null && _boxesInventory.middleBoxCount <= 0)
        {
            foreach (BoxInputButton boxInputButton in _boxInputButtons)
                if (boxInputButton.box.Length == boxParameters[1].Length)
                    boxInputButton.isActive = false;

            boxParameters[1].OffBox();
        }
        else if (boxParameters[1] != null && _boxesInventory.middleBoxCount > 0)
        {
            foreach (BoxInputButton boxInputButton in _boxInputButtons)
                if (boxInputButton.box.Length == boxParameters[1].Length)
                    boxInputButton.isActive = true;

            boxParameters[1].OnBox();
        }

        if (boxParameters[2] != null && _boxesInventory.bigBoxCount <= 0)
        {
            foreach (BoxInputButton boxInputButton in _boxInputButtons)
                if (boxInputButton.box.Length == boxParameters[2].Length)
                    boxInputButton.isActive = false;

            boxParameters[2].OffBox();
        }
        else if (boxParameters[2] != null && _boxesInventory.bigBoxCount > 0)
        {
            foreach (BoxInputButton boxInputButton in _boxInputButtons)
                if (boxInputButton.box.Length == boxParameters[2].Length)
                    boxInputButton.isActive = true;

            boxParameters[2].OnBox();
        }

        UpdateBoxesCountText();
        // Must come after the isActive flags are set, since CheckLifeCursorBox picks from the
        // active buttons.
        CheckLifeCursorBox();
    }

    private void UpdateBoxesCountText()
    {
        _boxesCountText._miniBox.text = _boxesInventory.miniBoxCount.ToString();
        _boxesCountText._middleBox.text = _boxesInventory.middleBoxCount.ToString();
        _boxesCountText._bigBox.text = _boxesInventory.bigBoxCount.ToString();
    }

    // проверка на то, что выбранный бокс в данный момент еще есть
    // если данный бокс закончился, то CursorBox становится активной boxInputButton
    // вызывается при обновлении
    private void CheckLifeCursorBox()
    {
        // Each empty else closes the inner if, so the following else if pairs with the outer if.
        // When the cursor's type is out of stock, each active button is applied in turn, so the
        // last active one in the list wins; with none active the cursor keeps its type.
        if (_currentCursorBox.Length == boxParameters[0].Length && _boxesInventory.miniBoxCount <= 0)
            foreach (BoxInputButton boxInputButton in _boxInputButtons)
                if (boxInputButton.isActive == true)
                    SetCursorBox(boxInputButton.box);
                else { }
        else if (_currentCursorBox.Length == boxParameters[1].Length && _boxesInventory.middleBoxCount <= 0)
            foreach (BoxInputButton boxInputButton in _boxInputButtons)
                if (boxInputButton.isActive == true)
                    SetCursorBox(boxInputButton.box);
                else { }
        else if (_currentCursorBox.Length == boxParameters[2].Length && _boxesInventory.bigBoxCount <= 0)
            foreach (BoxInputButton boxInputButton in _boxInputButtons)
                if (boxInputButton.isActive == true)
                    SetCursorBox(boxInputButton.box);
                else { }
    }

    // определение того, какие боксы можно поставить
    private List<int> GetPossibleBoxes(float distance)
    {
        // Collects the single boxes that fit plus every multiset from FindCombinations, then
        // returns the set with the most distinct types and, among those, the most boxes, keeping
        // the earliest on ties. Example: sorted lengths 0.2, 0.4 and 0.6, gap 0.1 and distance
        // 1.05 give [0,1] at 0.8 and [0,2] at 1.0 with two types each, so [0,1] wins even though
        // [0,0,0] holds more boxes.
        List<List<int>> possibleSets = new List<List<int>>();
        for (int i = 0; i < boxParameters.Length; i++)
            if (boxParameters[i].GetLength() <= distance)
                possibleSets.Add(new List<int>() { i });

        // Singleton indices follow boxParameters order, while combination indices are positions in
        // the sorted _boxesLengths.
        List<List<int>> sets = FindCombinations(_boxesLengths, distance);
        foreach (var set in sets)
            possibleSets.Add(set);

        // The combinations include the empty set whenever distance is not negative, so this return
        // only happens for a negative distance. Otherwise an empty result comes from the group
        // with distinct count 0.
        if (possibleSets.Count == 0) return new List<int>();



        // Groups sets by their number of distinct indices; each group keeps its sets in insertion
        // order.
        List<DistinctCount> distinctCounts = new List<DistinctCount>();
        foreach (List<int> list in possibleSets)
        {
            int distinctCount = list.Distinct().Count();
            bool exists = false;

            foreach (DistinctCount item in distinctCounts)
            {
                if (item.distinctCount == distinctCount)
                {
                    item.sets.Add(list);
                    exists = true;
                    break;
                }
            }

            if (!exists)
                distinctCounts.Add(new DistinctCount() { distinctCount = distinctCount, sets = new List<List<int>>() { list } });
        }

        // Strictly greater keeps the first group found on ties, and the same holds for the
        // longest-set pick below.
        DistinctCount listWithMaxDistinctCount = distinctCounts[0];
        foreach (DistinctCount item in distinctCounts)
            if (item.distinctCount > listWithMaxDistinctCount.distinctCount)
                listWithMaxDistinctCount = item;

        List<int> listWithMaxCount = listWithMaxDistinctCount.sets[0];
        foreach (List<int> list in listWithMaxDistinctCount.sets)
            if (list.Count > listWithMaxCount.Count)
                listWithMaxCount = list;

        return listWithMaxCount;
    }

    /// <summary>
    /// Backtracks over index multisets in nondecreasing order, so each multiset appears once, for
    /// example [0,1] but never [1,0]. Each chosen box adds its length plus one gap, and every
    /// prefix whose sum stays within limit is recorded, starting with the empty set. Each number
    /// plus the gap must be positive, or the recursion never exceeds limit.
    /// </summary>
    public List<List<int>> FindCombinations(float[] numbers, float limit)
    {
        List<List<int>> result = new List<List<int>>();

        void Backtrack(List<int> current, int start, float currentSum)
        {
            // A sum over limit ends this branch; the caller's loop still tries the remaining
            // indices, and each of those returns at once if it is also too long.
            if (currentSum <= limit)
                result.Add(new List<int>(current));
            else
                return;

            for (int i = start; i < numbers.Length; i++)
            {
                current.Add(i);
                // Passing i rather than i + 1 lets the same type repeat.
                Backtrack(current, i, currentSum + numbers[i] + _distanceBetweenBoxes);
                current.RemoveAt(current.Count - 1);
            }
        }

        // Sorts the caller's array in place, so _boxesLengths itself is reordered and the returned
        // indices are positions in ascending length.
        System.Array.Sort(numbers);
        Backtrack(new List<int>(), 0, 0);

        return result;
    }

    // навигация по текущим точкам
    private IEnumerator Navigation()
    {
        // Runs once per frame until CheckInventory stops all coroutines. Mouse handling comes
        // first, then hotkeys, direction actions and confirmation, so a single frame can apply
        // both a mouse click and a confirm press.
        while (true)
        {
            Mouse();

            bool isSelected = false;
            // Only active buttons are polled; the first pressed action of the first such button
            // wins and the rest are skipped.
            foreach (BoxInputButton boxInputButton in _boxInputButtons)
            {
                if (boxInputButton.isActive)
                    foreach (InputAction item in boxInputButton.inputActions)
                    {
                        if (item.WasPressedThisFrame())
                        {
                            SetCursorBox(boxInputButton.box);
                            SwitchBoxPoint();
                            isSelected = true;
                            break;
                        }
                    }
                else continue;

                if (isSelected) break;
            }

            // Each direction is checked on its own, so several pressed in one frame are applied in
            // the order up, down, left, right.
            if (PlayerInput.GetValue<InputAction>(PlayerActions.CursorUp).WasPressedThisFrame())
                Up();
            if (PlayerInput.GetValue<InputAction>(PlayerActions.CursorDown).WasPressedThisFrame())
                Down();
            if (PlayerInput.GetValue<InputAction>(PlayerActions.CursorLeft).WasPressedThisFrame())
                Left();
            if (PlayerInput.GetValue<InputAction>(PlayerActions.CursorRight).WasPressedThisFrame())
                Right();

            // Only one ChoiceAction per frame, however many confirm bindings fire.
            foreach (InputAction item in _confirmButtons)
                if (item.WasPressedThisFrame())
                {
                    ChoiceAction();
                    break;
                }

            yield return null;
        }
    }

    /// <summary>
    /// Handles the mouse: it raycasts from the camera past layer 2 and, depending on the component
    /// hit, selects a gap's append slot, a placed box or a BoxOption; a left click then acts or
    /// switches the cursor type.
    /// </summary>
    private void Mouse()
    {
        // Once the mouse has moved, this block runs every frame until a direction move calls
        // StopMouse, even while the mouse stays still.
        if (_isMouseMove || _lastMousePosition != PlayerInput.GetValue<Vector2>(PlayerActions.MousePosition))
        {
            _isMouseMove = true;

            _lastMousePosition = PlayerInput.GetValue<Vector2>(PlayerActions.MousePosition);
            CursorLock.Unlock();
            _buttonImage.sprite = _mouseLeftButton;

            Ray ray = _camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            int layerMask = ~(1 << 2); // все слои, кроме Ignore Raycast
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
            {
                // Hovering a gap trigger selects its append slot, or -1 if it is empty, and
                // redraws on every frame it stays hovered.
                if (hit.transform.TryGetComponent(out CursrorBoxesPoint point))
                {
                    CurrentBoxOption = null;
                    _indexY = point.y;
                    _indexX = point.x;
                    _indexInPoint = _boxesPoints[_indexY][_indexX].boxesParameters.Count == 0 ? -1 : _boxesPoints[_indexY][_indexX].boxesParameters.Count;
                    SwitchBoxPoint();
                    SetLastIndices();
                }
                else if (hit.transform.TryGetComponent(out CreatedBoxParameters createdBoxParameters))
                {
                    CurrentBoxOption = null;
                    _indexY = createdBoxParameters.y;
                    _indexX = createdBoxParameters.x;
                    _indexInPoint = createdBoxParameters.z;
                    // Redraws only when the hovered box changes, so SwitchBoxPoint and its outline
                    // On call run once per change and not once per frame.
                    if (_lastIndexY != _indexY || _lastIndexX != _indexX || _lastIndexInPoint != _indexInPoint)
                        SwitchBoxPoint();
                    SetLastIndices();
                }
                else if (hit.transform.TryGetComponent(out BoxOption boxOption))
                {
                    // Choice is called once when a different option comes under the mouse.
                    if (CurrentBoxOption != boxOption)
                    {
                        CurrentBoxOption = boxOption;
                        boxOption.Choice();
                    }
                }
                else
                    CurrentBoxOption = null;
            }

            // The click is read through the legacy Input class. With no option hovered it acts on
            // the current selection; with an option hovered it switches the cursor to that
            // option's type and redraws.
            if (Input.GetMouseButtonDown((int)MouseButton.Left))
            {
                if (CurrentBoxOption == null)
                    ChoiceAction();
                else
                {
                    SetCursorBox(boxParameters[CurrentBoxOption.Index]);
                    SwitchBoxPoint();
                }

            }
        }
    }

    /// <summary>
    /// Called by every direction move: it hands control back to the keys, locks the cursor and
    /// clears lastUseDeviceName on the hint image's ActionSprite.
    /// </summary>
    private void StopMouse()
    {
        _isMouseMove = false;
        CursorLock.Lock();
        _actionSprite.lastUseDeviceName = null;
    }

    private void SetLastIndices()
    {
        _lastIndexY = _indexY;
        _lastIndexX = _indexX;
        _lastIndexInPoint = _indexInPoint;
    }

    /// <summary>
    /// Moves to the next row and clamps the column to that row's length. On the top row it clamps
    /// and returns without redrawing; otherwise the new gap's selection is its append slot, or -1
    /// when it is empty.
    /// </summary>
    private void Up()
    {
        StopMouse();
        _indexY++;
        if (_indexY >= _boxesPoints.Count)
        {
            _indexY = _boxesPoints.Count - 1;
            if (_indexX >= _boxesPoints[_indexY].Count)
                _indexX = _boxesPoints[_indexY].Count - 1;
            return;
        }

        if (_indexX >= _boxesPoints[_indexY].Count)
            _indexX = _boxesPoints[_indexY].Count - 1;

        BoxesPoint boxesPoint = _boxesPoints[_indexY][_indexX];
        _indexInPoint = boxesPoint.boxesParameters.Count == 0 ? -1 : boxesPoint.boxesParameters.Count - 1;
        // This final value is the one SwitchBoxPoint uses: count, the slot after the last box, or
        // -1 for an empty gap.
        if (boxesPoint.boxesParameters.Count != 0)
            _indexInPoint = boxesPoint.boxesParameters.Count;
        else
            _indexInPoint = -1;

        SwitchBoxPoint();
        SetLastIndices();
    }

    /// <summary>
    /// Mirror of Up toward the previous row; at row 0 it clamps and returns without redrawing.
    /// </summary>
    private void Down()
    {
        StopMouse();
        _indexY--;
        if (_indexY < 0)
        {
            _indexY = 0;
            if (_indexX >= _boxesPoints[_indexY].Count)
                _indexX = _boxesPoints[_indexY].Count - 1;
            return;
        }

        if (_indexX >= _boxesPoints[_indexY].Count)
            _indexX = _boxesPoints[_indexY].Count - 1;

        BoxesPoint boxesPoint = _boxesPoints[_indexY][_indexX];
        if (boxesPoint.boxesParameters.Count != 0)
            _indexInPoint = boxesPoint.boxesParameters.Count;
        else
            _indexInPoint = -1;

        SwitchBoxPoint();
        SetLastIndices();
    }

    /// <summary>
    /// Steps back through placed boxes toward the first one. From an empty gap or the first box it
    /// moves to the previous gap's append slot, or from a row's first gap to the row below through
    /// Down.
    /// </summary>
    private void Left()
    {
        StopMouse();
        BoxesPoint currentBoxesPoint = _boxesPoints[_indexY][_indexX];
        // Example: in a gap with 2 boxes, index 2 (the append slot) goes to 1 and then to 0; at 0
        // the else branch runs.
        if (currentBoxesPoint.boxesParameters.Count != 0 && _indexInPoint - 1 >= 0)
        {
            _indexInPoint--;
            SwitchBoxPoint();
        }
        else
        {
            _indexInPoint = -1;
            // At the first gap of row 0, Down clamps and returns without redrawing, so restoring 0
            // keeps the index on the first box, which is still outlined.
            if (_indexY == 0 && _indexX == 0 && currentBoxesPoint.boxesParameters.Count != 0)
                _indexInPoint = 0;
            if (_indexX - 1 < 0)
            {
                _indexX = 0;
                // Down keeps column 0, so moving left off a row lands on the first gap of the row
                // below.
                Down();
            }
            else
            {
                _indexX--;
                BoxesPoint nextBoxesPoint = _boxesPoints[_indexY][_indexX];
                _indexInPoint = nextBoxesPoint.boxesParameters.Count == 0 ? -1 : nextBoxesPoint.boxesParameters.Count;
                SwitchBoxPoint();
            }
        }
        SetLastIndices();
    }

    /// <summary>
    /// Steps forward through placed boxes up to the append slot. Past that it moves to the next
    /// gap, or past a row's last gap to the row above through Up.
    /// </summary>
    private void Right()
    {
        StopMouse();
        BoxesPoint currentBoxesPoint = _boxesPoints[_indexY][_indexX];
        if (currentBoxesPoint.boxesParameters.Count != 0 && _indexInPoint + 1 <= currentBoxesPoint.boxesParameters.Count)
        {
            _indexInPoint++;
            SwitchBoxPoint();
        }
        else
        {
            _indexInPoint = -1;
            // At the last gap of the top row, Up returns without redrawing, so count keeps the
            // index on the append slot.
            if (_indexY == _boxesPoints.Count - 1 && _indexX == _boxesPoints[_indexY].Count - 1 && currentBoxesPoint.boxesParameters.Count != 0)
                _indexInPoint = currentBoxesPoint.boxesParameters.Count;
            if (_indexX + 1 > _boxesPoints[_indexY].Count - 1)
            {
                // _indexX is now one past this row's end; Up clamps it to the last gap of the row
                // above unless that row is longer.
                _indexX++;
                Up();
            }
            else
            {
                _indexX++;
                BoxesPoint nextBoxesPoint = _boxesPoints[_indexY][_indexX];
                _indexInPoint = nextBoxesPoint.boxesParameters.Count == 0 ? -1 : nextBoxesPoint.boxesParameters.Count;
                SwitchBoxPoint();
            }
        }
        SetLastIndices();
    }

    // вызывается при смене точки или при смене _currentCursorBox
    private void SwitchBoxPoint()
    {
        // Redraws for the current indices: -1 and count show the translucent cursor in the gap and
        // check its fit, while any other index hides the cursor and outlines that placed box for
        // deletion.
        BoxesPoint boxesPoint = _boxesPoints[_indexY][_indexX];
        // если пустая точка
        if (_indexInPoint == -1)
        {
            _currentCursorBox.gameObject.SetActive(true);
            _canvas.gameObject.SetActive(true);
            _cursorBoxRenderer.material.SetFloat("Transparency", 0.2f);

            _currentCursorBox.transform.position =
                boxesPoint.leftBorder + new Vector3(_currentCursorBox.Length / 2f, 0f, 0f);
            RemoveDeleteBox();


            CheckCapacity(); // проверка на то, хватает ли места для куба
        }
        else if (_indexInPoint >= boxesPoint.boxesParameters.Count)
        {
            _currentCursorBox.gameObject.SetActive(true);
            _canvas.gameObject.SetActive(true);
            _cursorBoxRenderer.material.SetFloat("Transparency", 0.2f);

            _currentCursorBox.transform.position =
                boxesPoint.boxesParameters.Last().RightPoint.position + new Vector3(_distanceBetweenBoxes + _currentCursorBox.Length / 2f, 0f, 0f);

            RemoveDeleteBox();
            CheckCapacity(); // проверка на то, хватает ли места для куба
        }
        else
        {
            _currentCursorBox.gameObject.SetActive(false);
            _canvas.gameObject.SetActive(false);

            _currentDeleteBox = boxesPoint.boxesParameters[_indexInPoint];
            _boxModeInteraction = 2;
            _currentDeleteBox.GetComponent<OutlineAnimation>().On();
        }
        // Keeps the hint icon above and in front of the cursor; when the cursor is hidden it uses
        // the cursor's last position.
        _canvas.GetChild(0).position = _currentCursorBox.transform.position + Vector3.up * 0.23f + Vector3.back * 0.27f;
    }

    // задает _currentCursorBox параметры box
    private void SetCursorBox(BoxParameters box)
    {
        // Copies scale, Length and the local positions of children 1 and 2 from box's LeftPoint
        // and RightPoint. It does not move the cursor, so callers that need it re-placed follow
        // with SwitchBoxPoint, which also rechecks the fit.
        _currentCursorBox.transform.localScale = box.transform.localScale;
        _currentCursorBox.Length = box.Length;
        _currentCursorBox.transform.GetChild(1).transform.localPosition = box.LeftPoint.localPosition;
        _currentCursorBox.transform.GetChild(2).transform.localPosition = box.RightPoint.localPosition;
        _canvas.GetChild(0).position = _currentCursorBox.transform.position + Vector3.up * 0.23f + Vector3.back * 0.27f;
    }

    // удаляем выделение с точки, удаление
    private void RemoveDeleteBox()
    {
        // Turns off the previous box's outline and returns to placing mode; CheckCapacity may then
        // lower the mode to 0.
        if (_currentDeleteBox != null)
            _currentDeleteBox.GetComponent<OutlineAnimation>().Off();
        _currentDeleteBox = null;
        _boxModeInteraction = 1;
    }

    private void ChoiceAction()
    {
        if (_boxModeInteraction == 1)
            PutBox();
        else if (_boxModeInteraction == 2)
            DeleteBox();
    }

    private void PutBox()
    {
        // The copy is made at the cursor's current position, so it lands where the cursor was
        // shown, and one box of the cursor's type leaves the inventory.
        BoxParameters box = Instantiate(_currentCursorBox);
        RemoveBoxInventory(_currentCursorBox);
        // May switch the cursor's type if this was the last box of its type.
        UpdateInventory();

        box.transform.GetChild(0).GetComponent<Renderer>().material = _boxMaterial;
        _canvas.gameObject.SetActive(false);
        // Marks the placed box with row, column and z, its index in the gap's list, which Mouse
        // reads to select it; RepositionBoxes rewrites z after deletions.
        CreatedBoxParameters createdBoxParameters = box.transform.GetChild(0).AddComponent<CreatedBoxParameters>();
        createdBoxParameters.y = _indexY;
        createdBoxParameters.x = _indexX;
        createdBoxParameters.z = _boxesPoints[_indexY][_indexX].boxesParameters.Count;
        _boxesPoints[_indexY][_indexX].boxesParameters.Add(box);
        // Trigger collider on child 0 so the mouse raycast can hit the placed box.
        createdBoxParameters.AddComponent<BoxCollider>().isTrigger = true;

        // When every count is zero the game ends here and the selection is not redrawn.
        if (CheckInventory())
            return;

        // Moves the selection to the new append slot so the cursor reappears after the placed box.
        _indexInPoint = _boxesPoints[_indexY][_indexX].boxesParameters.Count;
        SwitchBoxPoint();
        _lastIndexY = -1;
        _lastIndexX = -1;
        _lastIndexInPoint = -2;
    }

    private void DeleteBox()
    {
        BoxesPoint boxesPoint = _boxesPoints[_indexY][_indexX];
        boxesPoint.boxesParameters.Remove(_currentDeleteBox);
        // Unity destroys the object at the end of the frame, and the component's Length is still
        // read just below to return the box to the inventory.
        Destroy(_currentDeleteBox.gameObject);

        AddToBoxInventory(_currentDeleteBox);
        UpdateInventory();
        RemoveDeleteBox();

        _boxModeInteraction = 1;
        _cursorBoxRenderer.material.SetFloat("Transparency", 0.2f);

        // Closes the hole so the append slot and CheckCapacity see a contiguous row.
        RepositionBoxes();
        _indexInPoint = boxesPoint.boxesParameters.Count == 0 ? -1 : boxesPoint.boxesParameters.Count;
        SwitchBoxPoint();
        _lastIndexY = -1;
        _lastIndexX = -1;
        _lastIndexInPoint = -2;
    }

    /// <summary>
    /// Packs the current gap's boxes from its left border with one gap between neighbours, and
    /// renumbers each box's z to its list index so mouse selection stays consistent. Example: left
    /// border x 0, gap 0.1 and lengths 0.2 and 0.4 give centers at 0.1 and, if the first box's
    /// RightPoint is at its right edge, 0.2 + 0.2 + 0.1 = 0.5.
    /// </summary>
    private void RepositionBoxes()
    {
        BoxesPoint boxesPoint = _boxesPoints[_indexY][_indexX];

        if (boxesPoint.boxesParameters.Count == 0) return;

        boxesPoint.boxesParameters[0].transform.position = boxesPoint.leftBorder + new Vector3(boxesPoint.boxesParameters[0].Length / 2f, 0f, 0f);
        boxesPoint.boxesParameters[0].transform.GetChild(0).GetComponent<CreatedBoxParameters>().z = 0;
        for (int i = 1; i < boxesPoint.boxesParameters.Count; i++)
        {
            boxesPoint.boxesParameters[i].transform.position = boxesPoint.boxesParameters[i - 1].RightPoint.position +
            new Vector3(boxesPoint.boxesParameters[i].Length / 2f + _distanceBetweenBoxes, 0f, 0f);

            boxesPoint.boxesParameters[i].transform.GetChild(0).GetComponent<CreatedBoxParameters>().z = i;
        }
    }

    private bool CheckInventory()
    {
        // When every count is zero it stops all of this component's coroutines, including
        // Navigation, hides the cursor and invokes _endActions. It returns true so PutBox skips
        // its redraw.
        if (_boxesInventory.miniBoxCount <= 0 && _boxesInventory.middleBoxCount <= 0 && _boxesInventory.bigBoxCount <= 0)
        {
            StopAllCoroutines();
            _currentCursorBox.gameObject.SetActive(false);
            _endActions?.Invoke();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Turns the cursor red (mode 0) when it does not fit the free space; otherwise it restores the
    /// default only if the cursor is currently red, which shows as two materials.
    /// </summary>
    private void CheckCapacity()
    {
        BoxesPoint boxesPoint = _boxesPoints[_indexY][_indexX];
        // вместимость точки
        if (boxesPoint.boxesParameters.Count == 0)
        {
            if (_currentCursorBox.Length > boxesPoint.length)
                RedBox();
            else if (_cursorBoxRenderer.materials.Length == 2)
                DefaultBox();
        }
        else
        {
            // Example: a last box right edge at x 0.6, a right border at 1.0 and a gap of 0.1
            // leave 0.4 - 0.2 = 0.2 free, so a cursor of length 0.4 turns red.
            float freeDistance = Vector3.Distance(boxesPoint.boxesParameters.Last().RightPoint.position, boxesPoint.rightBorder) - _distanceBetweenBoxes * 2;
            if (_currentCursorBox.Length > freeDistance)
                RedBox();
            else if (_cursorBoxRenderer.materials.Length == 2)
                DefaultBox();
        }
    }

    private void DefaultBox()
    {
        _boxModeInteraction = 1;
        // Renderer.materials returns a copy, so a new array is assigned; keeping only the first
        // material removes the red overlay.
        _cursorBoxRenderer.materials = new Material[] { _cursorBoxRenderer.materials[0] };
    }

    private void RedBox()
    {
        _boxModeInteraction = 0;
        // The red material is added as a second material over the first, and this two-material
        // count is how CheckCapacity recognizes the red state.
        _cursorBoxRenderer.materials = new Material[] { _cursorBoxRenderer.materials[0], _redCursorMaterial };
    }
}
