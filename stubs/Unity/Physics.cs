// Stand-in for the Unity engine (not rebuilt here): 2D colliders as boxes around the transform's position, Physics2D.OverlapPoint, LayerMask.
namespace UnityEngine
{
    public struct LayerMask
    {
        private int mask;

        public static implicit operator int(LayerMask m) => m.mask;

        public static implicit operator LayerMask(int bits) => new LayerMask { mask = bits };
    }

    public class Collider2D : Behaviour
    {
        internal virtual Vector2 BoxSize => new Vector2(1, 1);

        // Whether the point lies in the box of BoxSize centred on the transform's position (active objects only).
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 c = transform.position;
            Vector2 s = BoxSize;
            return gameObject.activeInHierarchy
                && System.Math.Abs(point.x - c.x) <= s.x / 2 && System.Math.Abs(point.y - c.y) <= s.y / 2;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 BoxSize => size;
    }

    public static class Physics2D
    {
        // The first active collider of the loaded scene whose object's layer is in layerMask and that holds the point.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            foreach (GameObject g in Engine.SceneObjects)
            {
                if ((layerMask & (1 << g.layer)) == 0 || !g.activeInHierarchy)
                {
                    continue;
                }
                foreach (Collider2D c in g.GetComponents<Collider2D>())
                {
                    if (c.OverlapPoint(point))
                    {
                        return c;
                    }
                }
            }
            return null;
        }
    }
}
