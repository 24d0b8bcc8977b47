using UnityEngine;

namespace pelviria
{
    /// <summary>
    /// Base of the nodes of a DialogNodeGraph. Nodes are assets of their own, so a node may lead into
    /// another graph's node.
    /// </summary>
    public abstract class Node : ScriptableObject
    {
    }
}
