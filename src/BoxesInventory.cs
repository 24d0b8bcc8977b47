/*
 * Serializable record of three box counts: mini, middle and big.
 */
using System;

// инвентарь боксов
[Serializable]
public class BoxesInventory
{
    public int miniBoxCount;
    public int middleBoxCount;
    public int bigBoxCount;
}
