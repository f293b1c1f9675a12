// Stand-in for the Unity engine (not rebuilt here): Camera (orthographic screen/world mapping), Screen, RectTransformUtility.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
    }

    public static class Screen
    {
        public static int width => Engine.ScreenWidth;

        public static int height => Engine.ScreenHeight;
    }

    public class Camera : Behaviour
    {
        // Half the view height in world units.
        public float orthographicSize { get; set; } = 5f;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Color backgroundColor { get; set; }

        // The viewport, as fractions of the screen.
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        // The first active camera of the loaded scene.
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.SceneObjects)
                {
                    if (g.activeInHierarchy && g.GetComponent<Camera>() is Camera c)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - CenterX) * Unit, c.y + (p.y - CenterY) * Unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / Unit + CenterX, (p.y - c.y) / Unit + CenterY, p.z - c.z);
        }

        // World units per screen pixel, and the viewport's centre in pixels.
        private float Unit => 2f * orthographicSize / (rect.height * Screen.height);

        private float CenterX => (rect.x + rect.width / 2f) * Screen.width;

        private float CenterY => (rect.y + rect.height / 2f) * Screen.height;
    }

    public static class RectTransformUtility
    {
        // Without a camera (overlay canvas) local = screen point - rect position; with one, via the world point.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 point = cam is null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            localPoint = point - rect.position;
            return true;
        }
    }
}
