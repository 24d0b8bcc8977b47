/*
 * Animates a screen-wide outline for one group of objects at a time. On first calls
 * GlobalReturnToDefault, which restores every object any instance outlined and zeroes the width.
 * It then moves this instance's objects onto the Outline layer and grows the width toward _width.
 * Off shrinks the width to zero and then restores the layers. Static lists keep every outlined
 * object and its previous layer at matching indices, and a static owner marks the instance whose
 * fade may change the shared width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LineworkLite.FreeOutline;
using UnityEngine;

public class OutlineAnimation : MonoBehaviour
{
    [SerializeField] private FreeOutlineSettings _outline;
    [SerializeField] private Color _color = new Color(255, 243, 0);
    [SerializeField] private float _width = 5;
    [SerializeField] private float _speed = 25;
    [SerializeField] private GameObject[] _outlineObjects;
    /// <summary>
    /// Captured once in Awake, so ReturnToDefault puts back the layers the objects had at that
    /// moment.
    /// </summary>
    private int[] _defaultLayers;
    private static List<GameObject> _allOutlineObjects = new List<GameObject>();
    private static List<int> _defaultAllLayers = new List<int>();
    private static FreeOutlineSettings _globalOutline;
    private static OutlineAnimation _owner;

    void Awake()
    {
        _defaultLayers = new int[_outlineObjects.Length];
        for (int i = 0; i < _outlineObjects.Length; i++)
        {
            _defaultLayers[i] = _outlineObjects[i].layer;
        }
        _outline.Outlines[0].width = 0;
        _globalOutline = _outline;
    }

    #region switchneeded
    public void On()
    {
        StopAllCoroutines();
        // The previous owner's fade stops, so only this instance moves the shared width.
        if (_owner != null)
            _owner.StopAllCoroutines();
        _owner = this;
        GlobalReturnToDefault();
        foreach (var item in _outlineObjects)
        {
            _defaultAllLayers.Add(item.layer);
            item.layer = LayerMask.NameToLayer("Outline");
            _allOutlineObjects.Add(item);
        }
        StartCoroutine(OutlineAnim(_width));
    }
    public void Off()
    {
        StopAllCoroutines();
        // An instance that lost the outline to another's On has had its objects restored already.
        if (_owner == this)
            StartCoroutine(OutlineAnim(0, ReturnToDefault));
    }
    #endregion

    IEnumerator OutlineAnim(float targetValue, Action action = null)
    {
        _outline.Outlines[0].color = _color;
        // MoveTowards never overshoots, so the width reaches the target exactly and the loop ends;
        // at speed 25 with 0.02 s frames, the width rises 0.5 per frame, from 0 to 5 in ten
        // frames.
        while (_outline.Outlines[0].width != targetValue)
        {
            _outline.Outlines[0].width = Mathf.MoveTowards(_outline.Outlines[0].width, targetValue,
                _speed * Time.deltaTime);
            yield return null;
        }
        _outline.Outlines[0].width = targetValue;
        action?.Invoke();
    }

    void ReturnToDefault()
    {
        for (int i = 0; i < _outlineObjects.Length; i++)
        {
            _outlineObjects[i].layer = _defaultLayers[i];
            // Removing the same index from both lists keeps each remaining object paired with its
            // saved layer.
            int index = _allOutlineObjects.IndexOf(_outlineObjects[i]);
            if (index >= 0)
            {
                _allOutlineObjects.RemoveAt(index);
                _defaultAllLayers.RemoveAt(index);
            }
        }
    }

    static void GlobalReturnToDefault()
    {
        for (int i = 0; i < _allOutlineObjects.Count; i++)
        {
            // A null or destroyed entry stops the restore at that point, but both lists are still
            // cleared below.
            if (i > _allOutlineObjects.Count-1 || _allOutlineObjects[i] ==null)
            {
                break;
            }
            _allOutlineObjects[i].layer = _defaultAllLayers[i];
        }
        _allOutlineObjects.Clear();
        _defaultAllLayers.Clear();
        _globalOutline.Outlines[0].width = 0;
    }
}
