// Stand-in for Unity's rendering and sound components (UnityEngine), written for this project:
// they hold state only, and sounds print what plays.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name }; }
    }

    public class Material
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
    }

    public class Renderer : Component
    {
        public Material[] materials = { new Material() };
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public string state;

        public void Play(string stateName) { state = stateName; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() { isPlaying = true; }
    }

    public class AudioClip : Object { }

    /// <summary>Play and PlayOneShot print "sound CLIP VOLUME"; a volume change on playing music prints "volume CLIP VOLUME".</summary>
    public class AudioSource : Behaviour
    {
        float level = 1;
        bool playing;

        public AudioClip clip;
        public bool loop;

        public float volume
        {
            get { return level; }
            set
            {
                if (playing && value != level) { Host.Out("volume " + Name(clip) + " " + Format(value)); }
                level = value;
            }
        }

        public void Play() { playing = true; Host.Out("sound " + Name(clip) + " " + Format(level)); }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip oneShot) { Host.Out("sound " + Name(oneShot) + " " + Format(level)); }

        static string Name(AudioClip c) { return c == null ? "none" : c.name; }
        static string Format(float v) { return v.ToString(CultureInfo.InvariantCulture); }
    }
}
