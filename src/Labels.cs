/*
 * Resizes map labels against the map zoom: at MinZoom they aim for _maxScale, at MaxZoom for
 * _minScale, linearly in between.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Labels : MonoBehaviour
{
    [SerializeField] private MapController _map;
    [SerializeField] private List<RectTransform> _labels;
    [SerializeField] private float _minScale = 0f;
    [SerializeField] private float _maxScale = 0f; 
    [SerializeField] private float _scaleSmoothness = 1f;
    
    void Update()
    {
        ScaleChange();
    }

    void ScaleChange()
    {
        float t = Mathf.InverseLerp(_map.MinZoom, _map.MaxZoom, _map.CurrentZoom);
        float targetScale = Mathf.Lerp(_maxScale, _minScale, t);

        foreach (var label in _labels)
        {
            // Moves a _scaleSmoothness fraction toward the target each frame; 1 snaps at once,
            // only x is read, and z stays 1.
            float newScale = Mathf.Lerp(label.localScale.x, targetScale, _scaleSmoothness);
            label.localScale = new Vector3(newScale, newScale, 1);
        }
        

    }
}
