// Stand-in for the Unity engine (UnityEngine): the 2D part that tracing uses: an orthographic
// camera, sprites and their textures' pixels, box colliders and 2D ray casts.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Rotation is ignored here, while Unity's bounds enclose the rotated box.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Orthographic: the screen's height spans twice the size in world units, centred on the
        /// camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unitsPerPixel, centre.y + (position.y - Screen.height / 2f) * unitsPerPixel, centre.z + position.z);
        }
    }

    public class Texture2D : Object
    {
        Color[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Coordinates outside the texture are clamped to its edge.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            // Unity clamps or repeats out-of-range coordinates according to the texture's wrap
            // mode, but this stub always clamps.
            x = Math.Max(0, Math.Min(width - 1, x));
            y = Math.Max(0, Math.Min(height - 1, y));
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            return pixels.ToArray();
        }

        public void SetPixels(Color[] colors)
        {
            pixels = colors.ToArray();
        }

        /// <summary>
        /// The body is empty. Unity uploads the set pixels to the GPU here, but in this stub
        /// GetPixel and GetPixels read changes back without it.
        /// </summary>
        public void Apply(bool updateMipmaps = true)
        {
        }

        internal override Object Copy()
        {
            Texture2D copy = new Texture2D(width, height);
            copy.pixels = pixels.ToArray();
            copy.name = name;
            return copy;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// 100 pixels a unit; the pivot is given as a fraction of the rectangle.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = 100, name = texture.name };
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// As when Unity adds it, it takes the size of its object's sprite.
        /// </summary>
        internal override void OnAdded()
        {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null && spriteRenderer.sprite != null)
            {
                Sprite sprite = spriteRenderer.sprite;
                size = sprite.rect.size / sprite.pixelsPerUnit;
                offset = (sprite.rect.size / 2f - sprite.pivot) / sprite.pixelsPerUnit;
            }
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 centre = transform.position + Vector3.Scale(scale, offset);
                return new Bounds(centre, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest active box along the ray; a ray that starts inside a box hits at its origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            RaycastHit2D best = new RaycastHit2D();
            float bestDistance = float.PositiveInfinity;
            // Only enabled box colliders are tested, with no layer mask, whereas Unity casts
            // against every 2D collider type.
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled))
            {
                Bounds b = box.bounds;
                float near = 0, far = distance;
                if (!Slab(origin.x, direction.x, b.min.x, b.max.x, ref near, ref far) || !Slab(origin.y, direction.y, b.min.y, b.max.y, ref near, ref far))
                {
                    continue;
                }
                if (near < bestDistance)
                {
                    bestDistance = near;
                    best = new RaycastHit2D { collider = box, point = origin + direction * near, distance = near };
                }
            }
            return best;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(direction) < 1e-9f)
            {
                return origin >= min && origin <= max;
            }
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
