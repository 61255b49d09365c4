/*
 * Maps each sound-effect and music type to clips set in the inspector, and plays a random one of
 * them on an AudioSource the caller supplies. The three-argument overloads take over the source's
 * clip, volume and loop and start it after the clip's delay. The two-argument overloads fire a
 * one-shot only while the source is silent, so callers stop the source first.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

	[System.Serializable]
	public class ClipData
	{
		public AudioClip m_clip;
		[Range(0.0f,1.0f)]
		public float m_volume = 1.0f;
		/// <summary>
		/// Delay passed to AudioSource.Play, whose ulong overload counts samples, not seconds;
		/// one-shot playback ignores it.
		/// </summary>
		public ulong m_delay;
	}
	[System.Serializable]
	public class SoundData
	{
		public SoundType m_type;
		public List<ClipData> m_clips = new List<ClipData>();
	}
	[System.Serializable]
	public class MusicData
	{
		public MusicType m_type;
		public List<ClipData> m_clips = new List<ClipData>();
	}

	public enum MusicType
	{
		MAIN_MENU,
		GAME,
		FINISH
	}

	public enum SoundType
	{
		UI_CONFIRM,
		UI_JOIN,
		UI_LEAVE,
		UI_START,
		BLOWER_IDLE,
		BLOWER_STARTP1,
		BLOWER_STARTP2,
		BLOWER_STARTP3,
		BLOWER_STARTP4,
		BLOWER_FULLP1,
		BLOWER_FULLP2,
		BLOWER_FULLP3,
		BLOWER_FULLP4,
		BLOWER_ENDP1,
		BLOWER_ENDP2,
		BLOWER_ENDP3,
		BLOWER_ENDP4,
		PLAYER_STEPS,
		PLAYER_SHOUTS,
		PICKUP_BUFF,
		PICKUP_DEBUFF,
		LEAF_DROP,
		TIME_ALMOST,
		TIME_DONE
	}

	public List<MusicData> m_soundTracks;
	public List<SoundData> m_soundEffects;


	/// <summary>
	/// Set to the last AudioManager whose Start ran, and null until one has.
	/// </summary>
	public static AudioManager m_main;

	// Use this for initialization
	void Start () {
		m_main = this;

	}
	//----Sound Functions----//

    public void PlaySound(SoundType a_type, AudioSource a_source, bool a_loop)
	{
		// Find takes the first entry of this type and gives null when none matches. Random.Range
		// with int bounds excludes the top, so 3 clips yield index 0, 1 or 2.
		SoundData soundEffect = m_soundEffects.Find(x => x.m_type == a_type);
		int index = Random.Range(0, soundEffect.m_clips.Count);
		a_source.clip = soundEffect.m_clips[index].m_clip;
		a_source.volume = soundEffect.m_clips[index].m_volume;
		a_source.loop = a_loop;
		a_source.Play(soundEffect.m_clips[index].m_delay);
	}

	public void PlaySound(SoundType a_type, AudioSource a_source)
	{
		SoundData soundEffect = m_soundEffects.Find(x => x.m_type == a_type);
		int index = Random.Range(0, soundEffect.m_clips.Count);
		// The one-shot changes neither the source's clip nor its loop flag, and a busy source
		// skips the sound entirely.
		if ( !a_source.isPlaying)
		{
			a_source.PlayOneShot(soundEffect.m_clips[index].m_clip, soundEffect.m_clips[index].m_volume);
		}
	}

	public void PlayMusic(MusicType a_type, AudioSource a_source, bool a_loop)
	{
		MusicData soundTrack = m_soundTracks.Find(x => x.m_type == a_type);
		int index = Random.Range(0, soundTrack.m_clips.Count);
		a_source.clip = soundTrack.m_clips[index].m_clip;
		a_source.volume = soundTrack.m_clips[index].m_volume;
		a_source.loop = a_loop;
		a_source.Play(soundTrack.m_clips[index].m_delay);
	}
    public void PlayMusic(MusicType a_type, AudioSource a_source)
	{
		MusicData soundTrack = m_soundTracks.Find(x => x.m_type == a_type);
		int index = Random.Range(0, soundTrack.m_clips.Count);
		if ( !a_source.isPlaying)
		{
			a_source.PlayOneShot(soundTrack.m_clips[index].m_clip, soundTrack.m_clips[index].m_volume);
		}

	}
	//----source control----//
	public void StopSource(AudioSource a_source)
	{
		a_source.Stop();
		// Clearing loop after Stop leaves the source idle and non-looping for the next PlayMusic
		// or PlaySound.
		a_source.loop = false;
	}
}
