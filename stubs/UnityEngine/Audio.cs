// Stand-in for the Unity engine's AudioClip and AudioSource: plays nothing, prints what it would play.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float pan;
        public int priority = 128;

        public void Play() { PlayOneShot(clip); }

        public void PlayOneShot(AudioClip clip) { if (!mute) Print(clip); }

        internal static void Print(AudioClip clip) { if (clip != null) Console.Out.WriteLine("[Sound] " + clip.name); }
    }
}
