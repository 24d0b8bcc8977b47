/*
 * Serializable mini-game settings: drop chance, patience gain and loss, a dialog graph and a
 * component.
 */
using pelviria;
using UnityEngine;

[System.Serializable]
public class MiniGame
{
    public int chanceDrop;
    public int addPatience;
    public int removePatience;
    public DialogNodeGraph dialog;
    public Components component;
}
