// Stand-in for UnityEngine.UI.Selectable and Button (Unity UI package): a button keeps its onClick event,
// which the code and the host invoke; a pointer entering it marks it as pointed at.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour, IPointerEnterHandler
    {
        protected bool isPointerInside { get; set; }

        public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;
    }
}
