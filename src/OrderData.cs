/*
 * Serializable order: its marks, a time limit in seconds, patience and saved mark data.
 */
using UnityEngine;

[System.Serializable]
public class OrderData
{
    public Mark[] marks;
    public int timeInSeconds;
    public int patience;

    [HideInInspector] public MarkData[] markDatas;
}
