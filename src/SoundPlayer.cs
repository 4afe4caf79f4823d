/*
 * Plays sounds through one AudioSource, with a clip and priority stored per ESound value and the
 * pan taken from this object's x position. SetClip registers a clip, and PlaySound does nothing
 * when sound is disabled or no clip is set.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
	public static readonly int LayerPlayer = 50;
	public static readonly int LayerHit = 60;
	public static readonly int LayerAttack = 70;
	public static readonly int LayerDeath = 80;
	public static readonly int LayerSpawn = 90;


	public AudioSource SourceRef;
	public int[] ClipPriorities;
	public AudioClip[] Clips;

	public void SetClip( ESound sound, int prio, AudioClip clip )
	{
		// Arrays whose length does not match ESound.COUNT are replaced, which drops any clips set
		// earlier.
		if( ClipPriorities == null || ClipPriorities.Length != (int)ESound.COUNT )
		{
			ClipPriorities = new int[(int)ESound.COUNT];
		}
		if( Clips == null || Clips.Length != (int)ESound.COUNT )
		{
			Clips = new AudioClip[(int)ESound.COUNT];
		}

		Clips[(int)sound] = clip;
		ClipPriorities[(int)sound] = prio;
	}

	public void PlaySound( ESound sound )
	{
        if(!PlayerState.Instance.SoundEnabled)
        {
            return;
        }

		int i = (int)sound;

		if( Clips[i] != null )
		{
			SourceRef.pan = transform.position.x;
			SourceRef.priority = ClipPriorities[i];
			SourceRef.PlayOneShot( Clips[i] );
		}
	}
}
