// Stand-in for Unity's rendering and audio components (Renderer, Material, Animation, Camera,
// Canvas, AudioSource, AudioClip, Texture, Texture2D): nothing is drawn or heard; playing a sound
// prints a line so a run shows it.
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material ownMaterial = new Material();

        public Material material { get { return ownMaterial; } set { ownMaterial = value; } }
    }

    public class Animation : Behaviour
    {
        string playing;

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public bool IsPlaying(string animation) { return playing == animation; }
    }

    public class Camera : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("[sound] play " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("[sound] stop " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot) { Console.WriteLine("[sound] " + oneShot.name); }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }
}
