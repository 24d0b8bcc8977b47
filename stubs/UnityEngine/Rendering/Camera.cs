// Stand-in for UnityEngine.Camera and Screen (Unity engine): a perspective camera whose rays come
// from its field of view, the screen size and its transform. The host may set Screen's size.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float aspect => (float)Screen.width / Screen.height;

        // Ray from the near plane through a pixel (origin bottom-left).
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f);
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * tan * aspect,
                (position.y / Screen.height * 2f - 1f) * tan, 1f);
            Transform t = transform;
            Vector3 direction = t.rotation * local;
            return new Ray(t.position + direction * nearClipPlane, direction.normalized);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterHooks() => EngineLoop.Reset += () => { width = 1920; height = 1080; };
    }
}
