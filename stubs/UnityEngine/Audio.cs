// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): audio sources, clips and the mixer.
// No sound is made: a source plays on Time for its clip's length (a looping one until stopped), and
// the mixer keeps the values its exposed parameters are set to; a mixer asset shipped as its group
// paths (Resources.Load) has those groups.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		AudioClip() { }
		public float length { get; private set; }
	}

	public sealed class AudioSource : Behaviour
	{
		float m_startTime = float.NegativeInfinity;
		bool m_playing;
		public AudioClip clip;
		public bool loop;
		public int priority = 128;
		public AudioMixerGroup outputAudioMixerGroup;
		public bool isPlaying { get { return m_playing && (loop || Time.time - m_startTime < (clip == null ? 0f : clip.length)); } }
		public void Play() { m_playing = clip != null; m_startTime = Time.time; }
		public void Stop() { m_playing = false; }
	}
}

namespace UnityEngine.Audio
{
	public sealed class AudioMixer : Object
	{
		readonly Dictionary<string, float> m_values = new Dictionary<string, float>();
		internal readonly List<AudioMixerGroup> m_groups = new List<AudioMixerGroup>();
		// Every mixer has its Master group; a blank placeholder mixer has only that.
		AudioMixer() { m_groups.Add(new AudioMixerGroup { name = "Master", m_path = "Master", audioMixer = this }); }
		internal static AudioMixer FromGroupPaths(string name, string[] paths)
		{
			var mixer = new AudioMixer { name = name };
			foreach (string path in paths.Select(p => p.Trim()).Where(p => p.Length > 0 && p != "Master"))
				mixer.m_groups.Add(new AudioMixerGroup { name = path.Substring(path.LastIndexOf('/') + 1), m_path = path, audioMixer = mixer });
			return mixer;
		}
		public bool SetFloat(string name, float value) { m_values[name] = value; return true; }
		/// <summary>An exposed parameter never set reads as 0 dB, its usual default.</summary>
		public bool GetFloat(string name, out float value) { value = m_values.TryGetValue(name, out value) ? value : 0f; return true; }
		/// <summary>The groups whose path holds the sub path, as Unity matches them.</summary>
		public AudioMixerGroup[] FindMatchingGroups(string subPath) { return m_groups.Where(g => g.m_path.Contains(subPath)).ToArray(); }
	}

	public class AudioMixerGroup : Object
	{
		internal string m_path;
		internal AudioMixerGroup() { }
		public AudioMixer audioMixer { get; internal set; }
	}
}
