// Stand-in for the NGUI UI library's NGUITools helpers: PlaySound (printed like AudioSource) and FindInParents.
using UnityEngine;

public static class NGUITools
{
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        AudioSource.Print(clip);
        return null;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null) return found;
        }
        return null;
    }
}
