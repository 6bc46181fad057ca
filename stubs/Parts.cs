// Stand-in of Unity's renderers, particles, audio, light and UI parts, for running the game's scripts
// outside the engine; not Unity itself. Sounds are written to standard output in place of the speaker.
using System;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Material material;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        Vector3 shapeRotation, shapePosition;
        float shapeRadius;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public ShapeModule shape => new ShapeModule { system = this };

        public struct ShapeModule
        {
            internal ParticleSystem system;
            public Vector3 rotation { get => system.shapeRotation; set => system.shapeRotation = value; }
            public float radius { get => system.shapeRadius; set => system.shapeRadius = value; }
            public Vector3 position { get => system.shapePosition; set => system.shapePosition = value; }
        }
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        /// <summary>
        /// The printed level is volumeScale alone; Unity also scales a one shot by the source's
        /// volume field, which is ignored here.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) =>
            Console.WriteLine(FormattableString.Invariant($"sound {clip.name} {volumeScale}"));
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Component
    {
        public float pointLightOuterRadius;
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        float current;
        public Action<float> onValueChanged;
        public float value
        {
            get => current;
            set
            {
                // Unlike Unity's Slider, the value is not clamped to a minimum and maximum.
                if (current == value) return;
                current = value;
                onValueChanged?.Invoke(value);
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
