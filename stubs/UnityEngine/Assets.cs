// Stand-in for the Unity engine's assets and rendering and audio components. There is no renderer
// and no sound device: textures, sprites, fonts and clips are blank placeholders with a name, and an
// AudioSource says on the screen output what it plays or stops.
namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object { }

    public class Font : Object
    {
        public Font() { }

        public Font(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake;
        public bool loop;
        public bool isPlaying;

        public void PlayOneShot(AudioClip clip)
        {
            Engine.Say("Sound: " + clip.name);
        }

        public void PlayDelayed(float delay)
        {
            isPlaying = true;
            Engine.Say("Music plays: " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            isPlaying = false;
            Engine.Say("Music stops: " + clip.name);
        }
    }
}
