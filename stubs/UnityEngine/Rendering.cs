// Stand-in for the engine's rendering and physics parts: nothing is drawn or simulated here. Cameras,
// renderers, meshes, sprites, textures, particles, animators and GUI labels are plain data the host prints;
// rigidbodies and colliders are data that the host's world step moves and reports.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float fieldOfView = 60;

        public static Camera main
        {
            get { return Engine.Objects.Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    // Art that is missing here: a blank placeholder with a name.
    public class Mesh : Object { public Mesh(string name) : base(name) { } }
    public class Sprite : Object { public Sprite(string name) : base(name) { } }
    public class Texture : Object { public Texture(string name) : base(name) { } }
    public class Material : Object { public Texture mainTexture; }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string property, Color color) { colors[property] = color; }
    }

    public class Renderer : Component
    {
        Material ownMaterial;
        // The colours set through property blocks, for the host's screen print.
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } }

        public void GetPropertyBlock(MaterialPropertyBlock block) { block.colors = new Dictionary<string, Color>(colors); }
        public void SetPropertyBlock(MaterialPropertyBlock block) { colors = new Dictionary<string, Color>(block.colors); }
    }

    public class SpriteRenderer : Renderer { public Sprite sprite; }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public class ParticleSystem : Component
    {
        public int plays;
        public void Play() { plays++; }
    }

    public class Animator : Behaviour
    {
        public string lastTrigger;
        public void SetTrigger(string trigger) { lastTrigger = trigger; }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        // The labels drawn in the last frame, kept for the host's screen print.
        public static List<string> labels = new List<string>();
        public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionY = 4, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        // An impulse on a body of mass 1 adds to its velocity.
        public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force; }
        public void MovePosition(Vector3 position) { transform.position = position; }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        public Vector3 center;
    }

    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
        public Rigidbody rigidbody { get { return gameObject.GetComponent<Rigidbody>(); } }
    }
}
