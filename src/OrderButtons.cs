/*
 * Builds the order buttons and adds them to the cursor's navigation list. CreateOrders copies the
 * existing UICursor.UINavigationObjects into a new array with one extra slot per order. It
 * instantiates a button per order, appends it with no cursor image, and then replaces the cursor's
 * array. Continue passes on the click that each OrderButton registers to the continue button.
 * SetCurrentOrderOnUI sends a pointer-enter event to whatever the cursor currently points at.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OrderButtons : MonoBehaviour
{
    [SerializeField] private GameObject _orderButtonPrefab;
    [SerializeField] private GameObject _orderButtonsParent;
    [SerializeField] private GameObject _uiMarkPrefab;
    [SerializeField] private RectTransform _uiMarksParent;
    [SerializeField] private UICursor _uiCursor;
    [SerializeField] private Button _continueButton;
    private List<Button> _orderButtons = new();

    public void CreateOrders(List<OrderData> orderDatas)
    {
        UINavigationObject[] orderNavigationObjects = new UINavigationObject[_uiCursor.UINavigationObjects.Length + orderDatas.Count];
        // i carries on past the copied entries, so the new buttons are written after them.
        int i = 0;
        for (; i < _uiCursor.UINavigationObjects.Length; i++)
        {
            orderNavigationObjects[i] = _uiCursor.UINavigationObjects[i];
        }
        foreach (var order in orderDatas)
        {
            var orderButton = Instantiate(_orderButtonPrefab, _orderButtonsParent.transform);
            orderButton.GetComponent<OrderButton>().CreateOrderButton(order, _uiMarksParent, _uiCursor);
            orderNavigationObjects[i] = new UINavigationObject { button = orderButton.GetComponent<Button>(), cursor  = null };
            _orderButtons.Add(orderButton.GetComponent<Button>());
            i++;
        }
        _uiCursor.UINavigationObjects = orderNavigationObjects;
    }

    public void SetCurrentOrderOnUI()
    {
        ExecuteEvents.Execute(_uiCursor.CurrentPointedButton.gameObject, new PointerEventData(EventSystem.current),
            ExecuteEvents.pointerEnterHandler);
    }

    public void Continue()
    {
        _continueButton.onClick.Invoke();
    }

}
