using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
// точка на полке, в которую можно ставить боксы
public class BoxesPoint
{
    /// <summary>
    /// The borders are world positions; length is the usable width at the moment the gap was
    /// measured.
    /// </summary>
    public Vector3 rightBorder;
    public Vector3 leftBorder;
    /// <summary>
    /// Boxes the player has placed, left to right; the list index equals their z.
    /// </summary>
    public List<BoxParameters> boxesParameters = new List<BoxParameters>();
    public float length;
}
