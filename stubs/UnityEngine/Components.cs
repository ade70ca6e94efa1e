// Stand-in for the game engine's built-in components and UI (not the engine itself): only the
// members the game's scripts call. Nothing is drawn or played; the host prints what would show.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The stand-in's screen, in pixels.</summary>
        public const float ScreenWidth = 1920, ScreenHeight = 1080;
        public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }
        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / ScreenWidth, position.y / ScreenHeight, position.z); }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Animator : Behaviour
    {
        public bool applyRootMotion;
        /// <summary>The state last played.</summary>
        public string state = "";
        public void Play(string stateName) { state = stateName; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>A sphere around the object's position; triggers are found by overlap.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public float radius = 0.5f;
    }

    /// <summary>Moves its object; the ground is the plane y = 0.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded;
        public void Move(Vector3 motion)
        {
            var p = transform.position + motion;
            isGrounded = p.y <= 0;
            if (isGrounded) p.y = 0;
            transform.position = p;
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

namespace UnityEngine.UI
{
    public class RectTransform
    {
        public Rect rect;
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get; } = new RectTransform();
    }

    public class Text : Graphic
    {
        string value = "";
        public virtual string text { get { return value; } set { this.value = value ?? ""; } }
        public TextGenerator cachedTextGenerator { get; } = new TextGenerator();
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) { return new TextGenerationSettings(); }
    }

    public class TextGenerationSettings { }

    public struct UILineInfo
    {
        public int startCharIdx;
    }

    /// <summary>Lays a text out one line for each '\n'.</summary>
    public class TextGenerator
    {
        public IList<UILineInfo> lines { get; } = new List<UILineInfo>();
        public bool Populate(string str, TextGenerationSettings settings)
        {
            lines.Clear();
            lines.Add(new UILineInfo());
            for (int i = 0; i < str.Length; i++)
                if (str[i] == '\n') lines.Add(new UILineInfo { startCharIdx = i + 1 });
            return true;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn = true;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}
