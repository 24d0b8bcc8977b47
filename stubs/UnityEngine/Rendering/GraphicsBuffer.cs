// Stand-in for UnityEngine.GraphicsBuffer (Unity engine): only named by a `using static`, nothing used.
namespace UnityEngine
{
    public class GraphicsBuffer { }
}
