// Stand-in for UnityEngine.Color (Unity engine): RGBA floats, blending and HSV conversion as Unity does them.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator *(Color c, float d) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);

        public static void RGBToHSV(Color rgb, out float H, out float S, out float V)
        {
            if (rgb.b > rgb.g && rgb.b > rgb.r) HsvFrom(4f, rgb.b, rgb.r, rgb.g, out H, out S, out V);
            else if (rgb.g > rgb.r) HsvFrom(2f, rgb.g, rgb.b, rgb.r, out H, out S, out V);
            else HsvFrom(0f, rgb.r, rgb.g, rgb.b, out H, out S, out V);
        }

        private static void HsvFrom(float offset, float dominant, float c1, float c2, out float H, out float S, out float V)
        {
            V = dominant;
            if (V == 0f) { S = 0f; H = 0f; return; }
            float diff = V - MathF.Min(c1, c2);
            if (diff != 0f) { S = diff / V; H = offset + (c1 - c2) / diff; }
            else { S = 0f; H = offset + (c1 - c2); }
            H /= 6f;
            if (H < 0f) H += 1f;
        }

        public static Color HSVToRGB(float H, float S, float V)
        {
            if (S == 0f) return new Color(V, V, V);
            if (V == 0f) return new Color(0, 0, 0);
            float h6 = H * 6f, i = MathF.Floor(h6), t = h6 - i;
            float p = V * (1f - S), q = V * (1f - S * t), u = V * (1f - S * (1f - t));
            switch ((int)i)
            {
                case 0: case 6: return new Color(V, u, p);
                case 1: return new Color(q, V, p);
                case 2: return new Color(p, V, u);
                case 3: return new Color(p, q, V);
                case 4: return new Color(u, p, V);
                default: return new Color(V, p, q);
            }
        }
    }
}
