/*
 * Stands in for Unity's drawing types, which draw nothing here: Sprite (a blank placeholder carrying
 * its name), Renderer and SpriteRenderer, Camera (found by tag; its screen is a 9:16 portrait phone and
 * its viewport maps to the world one to one), Canvas and CanvasGroup.
 */
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        /// Pixels from the sprite's corner to its pivot; zero for a placeholder.
        public Vector2 pivot
        {
            get { return Vector2.zero; }
        }
    }

    public class Renderer : Component
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Sprite _sprite;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }
    }

    public sealed class Camera : Behaviour
    {
        /// The camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public float aspect
        {
            get { return 9f / 16f; }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }

        /// Layout is not computed here, so there is nothing to bring up to date.
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;
    }
}
