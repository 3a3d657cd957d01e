// Stand-in for the Unity engine: the orthographic camera, renderers with their bounds, box colliders
// and the raycast that picks among them. Nothing is drawn; sprites are named blank placeholders.
// Rotation is kept but not applied to bounds.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    /// <summary>A blank placeholder made by the host with a name and a size in world units.</summary>
    public class Sprite : Object
    {
        public Vector2 size;

        public Sprite(string name, float width, float height)
        {
            this.name = name;
            size = new Vector2(width, height);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        /// <summary>The live scene camera.</summary>
        public static Camera main
        {
            get
            {
                return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>())
                    .FirstOrDefault(c => !(c is null));
            }
        }

        private float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 pixels)
        {
            return ViewportToWorldPoint(new Vector3(pixels.x / Screen.width, pixels.y / Screen.height, pixels.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var p = transform.position;
            return new Vector3(((world.x - p.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((world.y - p.y) / (2 * orthographicSize) + 0.5f) * Screen.height, world.z - p.z);
        }

        public Ray ScreenPointToRay(Vector3 pixels)
        {
            var point = ScreenToWorldPoint(pixels);
            return new Ray(new Vector3(point.x, point.y, transform.position.z), new Vector3(0, 0, 1));
        }
    }

    public abstract class Renderer : Component
    {
        public abstract Bounds bounds { get; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>The sprite's size times the world scale; empty without a sprite.</summary>
        public override Bounds bounds
        {
            get
            {
                var size = sprite is null ? Vector3.zero : Vector3.Scale((Vector3)sprite.size, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x), Math.Abs(size.y), 0));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        public const float CharacterWidth = 0.16f;
        public const float LineHeight = 0.4f;

        /// <summary>Follows the text mesh's longest line and its line count.</summary>
        public override Bounds bounds
        {
            get
            {
                var lines = (GetComponent<TextMesh>()?.text ?? "").Split('\n');
                var scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(
                    Math.Abs(lines.Max(l => l.Length) * CharacterWidth * scale.x), Math.Abs(lines.Length * LineHeight * scale.y), 0));
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;

        internal override void added() { gameObject.AddComponent<MeshRenderer>(); }
    }

    public class BoxCollider : Component
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        public Bounds bounds
        {
            get
            {
                var scale = transform.lossyScale;
                var size3 = Vector3.Scale(size, scale);
                return new Bounds(transform.position + Vector3.Scale(center, scale),
                    new Vector3(Math.Abs(size3.x), Math.Abs(size3.y), Math.Abs(size3.z)));
            }
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Among live colliders on the mask's layers whose bounds hold the ray's x and y, the one nearest
        /// the camera wins.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (var go in Engine.objects)
            {
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                var collider = go.GetComponent<BoxCollider>();
                if (collider is null) continue;
                var bounds = collider.bounds;
                if (Math.Abs(ray.origin.x - bounds.center.x) > bounds.size.x * 0.5f ||
                    Math.Abs(ray.origin.y - bounds.center.y) > bounds.size.y * 0.5f ||
                    bounds.min.z >= nearest) continue;
                nearest = bounds.min.z;
                hit.collider = collider;
            }
            return !(hit.collider is null);
        }
    }
}
