using System.Collections.Generic;
using UnityEngine;

// лист листов, для определения листа листов с наибольшим им количеством
public class DistinctCount
{
    /// <summary>
    /// Groups size lists by their number of distinct sizes.
    /// </summary>
    public int distinctCount;
    public List<List<int>> sets = new List<List<int>>();
}
