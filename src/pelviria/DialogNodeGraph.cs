using System.Collections.Generic;
using UnityEngine;

namespace pelviria
{
    /// <summary>
    /// A dialogue asset. The dialogue starts at the first node of NodesList.
    /// </summary>
    public class DialogNodeGraph : ScriptableObject
    {
        public List<Node> NodesList = new List<Node>();
    }
}
