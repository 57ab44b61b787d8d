// Stand-in of Unity's audio: AudioSource, AudioClip, AudioListener, and AudioMixer and
// AudioMixerGroup (namespace UnityEngine.Audio). No sound is made: a source plays from Play
// until Stop, or until its clip's length has passed (a blank clip has no length); a mixer keeps
// the values set on it.
using System.Collections.Generic;
using StandIn;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		[SerializeField] float m_Length;

		internal AudioClip() { }

		public float length { get { return m_Length; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, m_Length = (float)lengthSamples / frequency };
		}
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] bool m_Mute;
		[SerializeField] AudioMixerGroup m_OutputAudioMixerGroup;
		bool playing;
		float startedAt;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public AudioMixerGroup outputAudioMixerGroup { get { return m_OutputAudioMixerGroup; } set { m_OutputAudioMixerGroup = value; } }

		/// <summary>Sound plays in real time, so the clip's end is measured in unscaled time.</summary>
		public bool isPlaying
		{
			get
			{
				if (!playing || !isActiveAndEnabled) return false;
				if (m_Loop || m_Clip == null || m_Clip.length <= 0f) return true;
				return Engine.unscaledTime - startedAt < m_Clip.length / Mathf.Abs(m_Pitch);
			}
		}

		public void Play()
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			playing = true;
			startedAt = Engine.unscaledTime;
		}

		public void Stop() { playing = false; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		Dictionary<string, float> values = new Dictionary<string, float>();

		internal AudioMixer() { }

		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}

	public class AudioMixerGroup : Object
	{
		static AudioMixer blankMixer;
		[SerializeField] AudioMixer m_AudioMixer;

		internal AudioMixerGroup() { }

		/// <summary>A blank group (missing asset) belongs to the one blank mixer, as the game's
		/// groups all belong to its one mixer.</summary>
		public AudioMixer audioMixer
		{
			get
			{
				if (m_AudioMixer == null) m_AudioMixer = blankMixer != null ? blankMixer : blankMixer = new AudioMixer { name = "Mixer" };
				return m_AudioMixer;
			}
		}
	}
}
