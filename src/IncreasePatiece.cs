/*
 * Shows the selected order's patience with a plus sign, e.g. 5 becomes "+5", on this object's
 * TextMeshProUGUI.
 */
using System;
using TMPro;
using UnityEngine;

public class IncreasePatiece : MonoBehaviour
{
    private TextMeshProUGUI _text;

    private void Start()
    {
        _text = GetComponent<TextMeshProUGUI>();
        OrderDetails orderDetails = new OrderDetails();
        _text.text = String.Format("+{0}", orderDetails.SelectedOrder.patience);
    }
}
