// Stand-in for the Unity engine's plain components (not the engine itself): lights, camera,
// sound and animation keep their state only; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public int cullingMask = -1;
        public Color color = Color.white;
    }

    public class Camera : Behaviour { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        [SerializeField] bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) { floats[name] = value; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    /// <summary>What a press does is the scene's wiring (its onClick listeners), held by the host.</summary>
    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}
