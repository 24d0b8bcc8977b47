// Stand-in for UnityEngine.U2D.SpriteAtlas (Unity engine): the sprites packed in it, which the host sets
// (Host.Set(atlas, "m_PackedSprites", sprites)); GetSprite finds one by name.
using UnityEngine;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        [SerializeField] private Sprite[] m_PackedSprites = new Sprite[0];

        public Sprite GetSprite(string name)
        {
            foreach (Sprite s in m_PackedSprites)
            {
                if (s != null && s.name == name) return s;
            }
            return null;
        }
    }
}
