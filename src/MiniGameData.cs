/*
 * Serializable record of a mini-game's index, its solution value and a completion flag.
 */
using System;
using UnityEngine;

[Serializable]
public class MiniGameData
{
    public int miniGameIndex;
    public int miniGameSolution;
    public bool miniGameIsСompleted;
}
