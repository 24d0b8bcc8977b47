// Stand-in for UnityEngine.Light (Unity engine): keeps its intensity; nothing is lit.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }
}
