// Stand-in for the Unity engine (written for this project, not Unity's code): render, light,
// camera, particle and sound placeholders. They keep the values set on them and draw or play
// nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            _vectors = new Dictionary<string, Vector4>(source._vectors);
            _colors = new Dictionary<string, Color>(source._colors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetVector(string propertyName, Vector4 value)
        {
            _vectors[propertyName] = value;
        }

        public Vector4 GetVector(string propertyName)
        {
            return _vectors.TryGetValue(propertyName, out Vector4 value) ? value : Vector4.zero;
        }

        public void SetColor(string propertyName, Color value)
        {
            _colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            return _colors.TryGetValue(propertyName, out Color value) ? value : Color.clear;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        Material[] _instances;

        /// <summary>The renderer's own copies of its materials, made on first use.</summary>
        public Material[] materials
        {
            // Unlike Unity, which hands back a new copy of the array on each call and picks up
            // sharedMaterials set later, this returns one cached array, so writing an element
            // changes the renderer and later sharedMaterials are not seen.
            get
            {
                if (_instances == null)
                {
                    _instances = new Material[sharedMaterials.Length];
                    for (int i = 0; i < sharedMaterials.Length; i++)
                    {
                        _instances[i] = new Material(sharedMaterials[i]) { name = sharedMaterials[i].name + " (Instance)" };
                    }
                }
                return _instances;
            }
        }

        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
        }

        internal override void OnCloned()
        {
            _instances = null;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    public static class RenderSettings
    {
        public static Material skybox = new Material("Skybox");
        public static Color fogColor = Color.gray;
    }

    public class ParticleSystem : Component
    {
        public bool emissionEnabled = true;
        public Color startColor = Color.white;
        public int particleCount;
        public bool isPlaying;

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }

        public struct MainModule
        {
            internal ParticleSystem system;

            public Color startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule { system = this }; }
        }

        public MainModule main
        {
            get { return new MainModule { system = this }; }
        }

        public void Emit(int count)
        {
            particleCount += count;
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool isPlaying;
        public float delay;

        public void Play()
        {
            isPlaying = true;
            delay = 0f;
        }

        public void PlayDelayed(float seconds)
        {
            isPlaying = true;
            delay = seconds;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Canvas : Behaviour
    {
    }
}
