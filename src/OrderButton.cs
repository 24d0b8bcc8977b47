/*
 * Drives one order entry in the order list. CreateOrderButton must run first: it fills the
 * patience and seconds labels and spawns one hidden UI mark per mark of the order, anchored at
 * that mark's normalized position and also added to MarkList.AllMarks. Each frame, Update compares
 * the shared UICursor's pointed button with this one. Pointing at it shows its marks and selects
 * the order in a new OrderDetails by its index in MarkList.AllOrders, while pointing at another
 * order button hides them. A click is passed on to the parent OrderButtons' Continue.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OrderButton : MonoBehaviour
{
    [SerializeField] private GameObject _starPrefab;
    [SerializeField] private Transform _starParent;
    [SerializeField] private GameObject _uiMarkPrefab;
    [SerializeField] private TextMeshProUGUI _secondsText;
    private int _orderIndex;
    private List<GameObject> _marks;
    private Button _button;
    private bool _isSelected;
    private UICursor _cursor;

    private void Awake()
    {
        _button = GetComponent<Button>();
        var orderButtons = transform.parent.GetComponent<OrderButtons>();
        // The parent object must carry OrderButtons, because the click listener is that
        // component's Continue.
        _button.onClick.AddListener(orderButtons.Continue);
    }

    private void Update()
    {
        // Nothing pointed at clears the order details and hides the marks, so pointing at this
        // order again selects it anew.
        if (_cursor.CurrentPointedButton == null)
        {
            DeselectOrder();
            _isSelected = false;
            _marks.ForEach(mark => mark.SetActive(false));
            return;
        }
        else if (_cursor.CurrentPointedButton == _button && !_isSelected)
        {
            // _isSelected limits showing and selecting to the first frame of pointing, so
            // SelectOrder is not called again every frame.
            _isSelected = true;
            _marks.ForEach(mark => mark.SetActive(true));
            SelectOrder();
        }
        else if (_cursor.CurrentPointedButton.TryGetComponent(out OrderButton orderButton) && _cursor.CurrentPointedButton != _button && _isSelected)
        {
            _isSelected = false;
            _marks.ForEach(mark => mark.SetActive(false));
        }
    }

    public void CreateOrderButton(OrderData orderData, RectTransform uiMarksParent, UICursor uiCursor)
    {
        _cursor = uiCursor;
        transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = $"{orderData.patience}";
        _secondsText.text = orderData.timeInSeconds + "s";
        _marks = new List<GameObject>();
        foreach (var markData in orderData.markDatas)
        {
            var uiMark = Instantiate(_uiMarkPrefab, uiMarksParent).GetComponent<RectTransform>();
            // Equal min and max anchors pin the mark at that fraction of the parent's rectangle;
            // for example, (0.5, 0.25) is centred horizontally and a quarter of the way up.
            var anchorPosition = new Vector2(markData.InversLerpPosition.x, markData.InversLerpPosition.y);
            uiMark.anchorMin = anchorPosition;
            uiMark.anchorMax = anchorPosition;
            uiMark.gameObject.SetActive(false);
            _marks.Add(uiMark.gameObject);
            MarkList.AllMarks.Add(uiMark.gameObject);
        }
        _orderIndex = MarkList.AllOrders.IndexOf(orderData);
    }

    public void SelectOrder()
    {
        var orderDetails = new OrderDetails();
        orderDetails.SelectOrder(_orderIndex);
    }

    public void DeselectOrder()
    {
        var orderDetails = new OrderDetails();
        orderDetails.DeselectOrder();
    }
}
