// Stand-in for the Unity engine: camera, sound, renderers, particles and GUI textures. None of them
// draws or sounds; each sound played is written as a line, and kept for a host to read.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A plain orthographic view of a fixed pixel size, centred on the camera.</summary>
    public class Camera : Behaviour
    {
        public const float PixelWidth = 800, PixelHeight = 600, PixelsPerUnit = 50;

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.objects)
                {
                    var camera = go.GetComponent<Camera>();
                    if (go.active && go.CompareTag("MainCamera") && camera) return camera;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.TransformPoint(new Vector3((position.x - PixelWidth / 2) / PixelsPerUnit,
                                                        (position.y - PixelHeight / 2) / PixelsPerUnit, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        /// <summary>
        /// Here isPlaying stays true after Play until Stop is called; in Unity it turns false once
        /// the clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        /// <summary>Every clip this source has sounded, in order.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play() { isPlaying = true; Sound(clip); }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Here volumeScale is ignored, unlike Unity, which scales the one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { Sound(clip); }

        void Sound(AudioClip c)
        {
            if (!c || mute) return;
            played.Add(c);
            Engine.Print(gameObject.name + " plays " + c.name);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Here any name gives a new shader, while Unity's Shader.Find returns null for a name it
        /// does not know.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = { new Material() };
        public Material material { get { return materials[0]; } set { materials[0] = value; } }
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public Color startColor, endColor;
        public float startWidth, endWidth;
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        /// <summary>Where each Emit() burst was made.</summary>
        public readonly List<Vector3> bursts = new List<Vector3>();
        public float simulated;
        public void Emit() { bursts.Add(transform.position); }
        public void Simulate(float seconds) { simulated += seconds; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = Color.white;
    }
}
