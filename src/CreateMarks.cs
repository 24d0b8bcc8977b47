/*
 * Places map marks for orders and saves them. Save and EditorSave both run SaveLogic, which turns
 * each order's live Mark objects into MarkData (a transform plus a normalized map position) and
 * writes the orders list to a Marks file. Save builds that folder from the current week and day,
 * and EditorSave takes the folder as an argument. Load spawns marks for the order currently
 * selected in OrderDetails and hands their transforms to the arrow, while EditorLoad rebuilds
 * marks for every saved order and refills _orders. Both loads first destroy every Mark in the
 * MainMap scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreateMarks : MonoBehaviour, ISavable
{
    [SerializeField] private Arrow _arrow;
    [SerializeField] private Transform _mbLowerLeft;
    [SerializeField] private Transform _mbTopRight;
    /// <summary>
    /// Editor-facing orders whose marks arrays hold live scene objects; SaveLogic reads this list
    /// and EditorLoad replaces its contents.
    /// </summary>
    [SerializeField] private List<OrderData> _orders;
    [SerializeField] private Mark _markPrefab;
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private Animator _uiAnimator;

    /// <summary>
    /// Scratch list that SaveLogic refills; it holds the same OrderData objects as _orders rather
    /// than copies, so the markDatas written there also change _orders.
    /// </summary>
    private List<OrderData> _orderDatas = new List<OrderData>();
    private List<Transform> _loadMarksTransforms = new List<Transform>();

    public void Save()
    {
        SaveLogic();
        SaveSystem saveSystem = new SaveSystem();
        WeekSettings weekSettings = new WeekSettings();
        DaySettings daySettings = new DaySettings();
        saveSystem.Save(_orderDatas, Path.Combine(Application.streamingAssetsPath, $"Week {weekSettings.Data.Week}", $"Day {daySettings.Data.day}", "Main Map", "Marks"));
    }

    /// <summary>
    /// Needs an order already selected through OrderDetails.SelectOrder, since it reads
    /// SelectedOrder.markDatas.
    /// </summary>
    public void Load()
    {
        ClearScene();
        _loadMarksTransforms.Clear();
        OrderDetails orderDetails = new OrderDetails();
        foreach (var markData in orderDetails.SelectedOrder.markDatas)
        {
            // markPrefab is the same object as _markPrefab, so Text and UiAnimator are set on the
            // prefab itself before each copy is made.
            Mark markPrefab = _markPrefab;
            markPrefab.Text = _text;
            markPrefab.UiAnimator = _uiAnimator;
            Mark mark = Instantiate(markPrefab, transform);
            mark.arrow = _arrow;
            markData.transformData.ApplyTo(mark.transform);
            mark.gameObject.SetActive(true);
            _loadMarksTransforms.Add(mark.transform);
        }
        // The arrow is given this load's marks only; the list is cleared above, so a repeated load
        // drops the marks that ClearScene destroys.
        _arrow.SettingArrow(_loadMarksTransforms);
    }

    public void EditorLoad(string path)
    {
        ClearSceneEditor();
        SaveSystem saveSystem = new SaveSystem();
        List<OrderData> orderDatasLoaded = saveSystem.Load<List<OrderData>>(Path.Combine(path, "Marks"));
        // Existing entries are dropped; the orders read from file, with fresh marks attached,
        // become the new list.
        _orders.Clear();
        foreach (var order in orderDatasLoaded)
        {
            List<Mark> newOrderMarks = new List<Mark>(order.markDatas.Length);
            foreach (var markData in order.markDatas)
            {
                Mark markPrefab = _markPrefab;
                markPrefab.Text = _text;
                markPrefab.UiAnimator = _uiAnimator;
                Mark mark = Instantiate(markPrefab, transform);
                markData.transformData.ApplyTo(mark.transform);
                mark.gameObject.SetActive(true);
                newOrderMarks.Add(mark);
            }
            order.marks = newOrderMarks.ToArray();
            _orders.Add(order);
        }
    }

    private void SaveLogic()
    {
        _orderDatas.Clear();
        foreach (var order in _orders)
        {
            order.markDatas = new MarkData[order.marks.Length];
            for (int i = 0; i < order.marks.Length; i++)
            {
                order.markDatas[i] = new MarkData();
                order.markDatas[i].transformData = new TransformData(order.marks[i].transform);
                // InverseLerp gives the mark's fraction between the two corners, clamped to 0..1;
                // with corner z values of 0 and 10, a mark at z 2.5 gives 0.25. The vector stores
                // z first, then x.
                var zInterpolateStandard = Mathf.InverseLerp(_mbLowerLeft.position.z, _mbTopRight.position.z, order.marks[i].transform.position.z);
                var xInterpolateStandard = Mathf.InverseLerp(_mbLowerLeft.position.x, _mbTopRight.position.x, order.marks[i].transform.position.x);
                order.markDatas[i].InversLerpPosition = new Vector2(zInterpolateStandard, xInterpolateStandard);
            }
            _orderDatas.Add(order);
        }
    }

    public void EditorSave(string path)
    {
        SaveLogic();
        SaveSystem saveSystem = new SaveSystem();
        saveSystem.Save(_orderDatas, Path.Combine(path, "Marks"));
    }

    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive marks, and the ToList snapshot is taken before
    /// any are destroyed. Destroy removes them at the end of the frame, whereas the editor variant
    /// below uses DestroyImmediate.
    /// </summary>
    private void ClearScene()
    {
        IEnumerable<Mark> marks = Resources.FindObjectsOfTypeAll<Mark>().Where(mark => mark.gameObject.scene == SceneManager.GetSceneByName("MainMap")).ToList();

        foreach (Mark mark in marks)
        {
            Destroy(mark.gameObject);
        }
    }
    private void ClearSceneEditor()
    {
        IEnumerable<Mark> marks = Resources.FindObjectsOfTypeAll<Mark>().Where(mark => mark.gameObject.scene == SceneManager.GetSceneByName("MainMap")).ToList();

        foreach (Mark mark in marks)
        {
            DestroyImmediate(mark.gameObject);
        }
    }
}
