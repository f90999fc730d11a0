/*
 * A sprite atlas: hands out its sprites by name. The art is not shipped with this build, so a name
 * gives the sprite that Resources holds under it, which is a blank placeholder carrying the name
 * unless the host registered a picture there. A null or empty name names no sprite and gives null,
 * so callers can fall back to another sprite.
 */
using UnityEngine;

namespace QUARENEX.Views
{
    public class Atlas : MonoBehaviour
    {
        public Sprite GetSprite(string spriteName)
        {
            return string.IsNullOrEmpty(spriteName) ? null : Resources.Load<Sprite>(spriteName);
        }
    }
}
