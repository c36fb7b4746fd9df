// Stands in for UnityEngine.AudioSource and AudioClip: nothing is heard. A clip has a length; a source that
// plays one is playing until Stop, or, when it does not loop, until the clip's length of real time (frames
// at 1/60 s) has passed; time is the position in the clip.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float m_Length;

		AudioClip() { }

		/// <summary>A clip of lengthSamples samples at frequency Hz (for the host's placeholders).</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.m_Length = frequency > 0 ? lengthSamples / (float)frequency : 0f;
			return c;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_StartedAt;

		public AudioClip clip { get; set; }

		public bool loop { get; set; }

		public float volume { get; set; } = 1f;

		public bool ignoreListenerPause { get; set; }

		public void Play()
		{
			m_Playing = (object)clip != null;
			m_StartedAt = Time.realtimeSinceStartup;
		}

		public void Stop() { m_Playing = false; }

		float Elapsed { get { return Time.realtimeSinceStartup - m_StartedAt; } }

		public bool isPlaying
		{
			get
			{
				if (m_Playing && !loop && ((object)clip == null || Elapsed >= clip.m_Length))
					m_Playing = false;
				return m_Playing;
			}
		}

		public float time
		{
			get
			{
				if (!isPlaying || clip.m_Length <= 0f)
					return 0f;
				return loop ? Elapsed % clip.m_Length : Elapsed;
			}
		}
	}
}
