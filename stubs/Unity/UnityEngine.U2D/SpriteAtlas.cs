// Stand-in for Unity's UnityEngine.U2D.SpriteAtlas: a list of sprites (stand-ins fill the internal _sprites); a
// blank placeholder atlas is empty and answers every sprite name with a blank sprite, since the art is missing.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        internal readonly List<Sprite> _sprites = new List<Sprite>();

        public int spriteCount => _sprites.Count;

        /// <summary>Copies as many sprites as fit into the array; returns how many.</summary>
        public int GetSprites(Sprite[] sprites)
        {
            int n = System.Math.Min(sprites.Length, _sprites.Count);
            _sprites.CopyTo(0, sprites, 0, n);
            return n;
        }

        /// <summary>A copy of the named sprite, named "name(Clone)" as in Unity.</summary>
        public Sprite GetSprite(string name)
        {
            var found = _sprites.Find(s => s.name == name);
            if (found == null && _sprites.Count > 0) return null;
            return new Sprite { name = name + "(Clone)", rect = found != null ? found.rect : default };
        }
    }
}
