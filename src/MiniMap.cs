/*
 * Keeps a minimap aligned to the player. Each frame SetPosition slides this rect by the player's
 * place between two border transforms, SetRotation turns the parent rect toward the player's
 * heading, and RotateMarks counter-rotates the order marks created once in Awake so they stay
 * upright. RemoveMark deletes a mark by the world position it was stored with.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniMapMark
{
    public RectTransform mark;
    public Vector3 position;
}

public class MiniMap : MonoBehaviour
{
    [SerializeField] private Transform _leftBorder;
    [SerializeField] private Transform _rightBorder;
    [SerializeField] private Transform _player;
    [SerializeField] private float _kSmooth;
    
    [Space]
    [SerializeField] private GameObject _uiMarkPrefab;
    
    private RectTransform _rectTransform;
    private RectTransform _parentRectTransform;
    private float _velocity = 0f;

    private List<MiniMapMark> _miniMapMarks = new List<MiniMapMark>();

    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        _parentRectTransform = transform.parent.GetComponent<RectTransform>();
        SetMarkers();
        SetPosition();
        SetRotation();
    }
    
    void Update()
    {
        SetPosition();
        SetRotation();
        RotateMarks();
    }

    void SetPosition()
    {
        // World z feeds the horizontal offset and world x the vertical one.
        float positionX = Mathf.InverseLerp(_leftBorder.position.z, _rightBorder.position.z, _player.position.z);
        float positionY = Mathf.InverseLerp(_leftBorder.position.x, _rightBorder.position.x, _player.position.x);
        // Both branches equal 250 * (0.5 - p) with p clamped to 0..1, so the offset spans
        // -125..125: p 0.75 gives -62.5 and p 0.2 gives 75.
        float setPositionX = positionX >= 0.5f ? -250f * (positionX - 0.5f) : 250f * (0.5f - positionX);
        float setPositionY = positionY >= 0.5f ? -250f * (positionY - 0.5f) : 250f * (0.5f - positionY);
        
        _rectTransform.localPosition = new Vector3(setPositionX, setPositionY, 0);
    }

    void SetRotation()
    {
        float targetAngle = _player.eulerAngles.y - 90;
        // _velocity carries SmoothDampAngle's state between frames; the target is the player's yaw
        // minus 90 degrees.
        _parentRectTransform.localEulerAngles = new Vector3(0, 0, Mathf.SmoothDampAngle(_parentRectTransform.localEulerAngles.z, targetAngle, ref _velocity, _kSmooth));
    }

    private void SetMarkers()
    {
        OrderDetails orderDetails = new OrderDetails();

        foreach (MarkData markData in orderDetails.SelectedOrder.markDatas)
        {
            RectTransform markRect =
                Instantiate(_uiMarkPrefab, transform).GetComponent<RectTransform>();
            
            Vector2 inverseLerpPosition =
                new Vector2(markData.InversLerpPosition.x, markData.InversLerpPosition.y);
            // Equal min and max anchors pin the mark to a normalized point of this rect, so a zero
            // anchoredPosition puts it exactly there.
            markRect.anchorMin = inverseLerpPosition;
            markRect.anchorMax = inverseLerpPosition;
            markRect.anchoredPosition = Vector2.zero;
            markRect.localScale = Vector3.one * 0.4f;
            
            _miniMapMarks.Add(new MiniMapMark {mark = markRect, position = markData.transformData.position});
        }
        
    }

    private void RotateMarks()
    {
        foreach (MiniMapMark miniMapMark in _miniMapMarks)
        {
            miniMapMark.mark.localEulerAngles = new Vector3(0, 0, -transform.parent.localEulerAngles.z);
        }
    }

    public void RemoveMark(Vector3 position)
    {
        // Unity's Vector3 equality is approximate, and only the first stored mark at that position
        // is removed.
        int index = _miniMapMarks.IndexOf(_miniMapMarks.Find(x => x.position == position));
        Destroy(_miniMapMarks[index].mark.gameObject);
        _miniMapMarks.RemoveAt(index);
    }
}
