/*
 * Tints the arrow by how far its target mark sits above or below the player, writing both base and
 * emission color every frame; Arrow supplies TargetMark.
 */
using UnityEngine;

public class ArrowColorByHeight : MonoBehaviour
{
    [SerializeField] private Transform _player;
    [SerializeField] private Color _highColor;
    [SerializeField] private Color _lowColor;
    [SerializeField] private float maxHeightDifference = 10f;

    [HideInInspector] public Transform TargetMark;

    Renderer _arrowRenderer;
    Color _defaultColor;

    void Start()
    {
        _arrowRenderer = GetComponent<Renderer>();
        _defaultColor = _arrowRenderer.material.color;
    }

    void Update()
    {
        float heightDifference = TargetMark.position.y - _player.position.y;

        // Height difference scaled to -1..1: a mark 5 units above with maxHeightDifference 10
        // gives t = 0.5, halfway toward _highColor.
        float t = Mathf.Clamp(heightDifference / maxHeightDifference, -1f, 1f);

        Color currentColor = _defaultColor;
        if (t > 0)
            currentColor = Color.Lerp(_defaultColor, _highColor, t);
        else if (t < 0)
            currentColor = Color.Lerp(_defaultColor, _lowColor, -t);

        _arrowRenderer.material.color = currentColor;
        _arrowRenderer.material.SetColor("_EmissionColor", currentColor);
    }
}
