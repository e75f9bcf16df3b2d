using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Two BGM sources are needed so one can fade out while the other fades in.
	/// </summary>
	private const byte BGM_MAX = 2;
	private const byte SE_MAX = 6;

	public const string PARAM_MASTER_VOLUME			= "MasterVolume";
	public const string PARAM_BGM_VOLUME			= "BGMVolume";
	private const string PARAM_BGM_CROSSFADE_VOLUME	= "BGMCrossFadeVolume";
	public const string PARAM_SE_VOLUME				= "SEVolume";
	public const string PARAM_VOICE_VOLUME			= "VOICEVolume";
	private const float BGM_FADE_DEFAULT_TIME		= 1.0f;

	/** 最大音量[db] */
	public const float MAX_MASTER_VOLUME	= 0.0f;
	/// <summary>
	/// These maxima equal MIN_VOLUME plus the range in ConvertLinearValueToDecibel, for example -80
	/// + 98 = 18.
	/// </summary>
	public const float MAX_BGM_VOLUME		= 18.0f;
	public const float MAX_SE_VOLUME		= 18.0f;
	public const float MAX_VOICE_VOLUME		= 25.0f;

	public const float MIN_VOLUME	= -80.0f;

	// コンテンツ別パラメータ
	public AudioMixer m_Mixer;				//	共通受け皿

	// 最終出力系
	private AudioMixerGroup m_AmgMaster;
	private AudioMixerGroup m_AmgBGM;
	private AudioMixerGroup m_AmgBGMCrossFade;
	private AudioMixerGroup m_AmgSE;
	private AudioMixerGroup m_AmgVOICE;

	private AudioSource[]	m_AudioBGM;
	private AudioSource[]	m_AudioSE;

	private int		m_BGMCurrentChannel;		//	BGM側
	private	int		m_SECurrentChannel;			//	SE 側
	private float	m_CrossFadeCounter;
	private float	m_BGMFadeVolume;

	/** 現在鳴っているBGMのID */
	public ushort CurrentBGMId{get; private set;}

	private static AudioManager	Instance;

	private Coroutine fadeCoroutine;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	public static AudioManager GetInstance()
	{
		// Only logs when Awake has not yet run; callers still receive null and must check.
		if(Instance == null)
		{
			TriLogger.LogE("AudioManager.GetInstance() : premature" );
		}
		return Instance;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		Instance		= this;	// シングルトン

		m_AudioBGM		= new AudioSource[BGM_MAX];
		m_AudioSE		= new AudioSource[SE_MAX];

		// Groups are matched by name; a missing group leaves its field null and the calls that use
		// it will throw.
		AudioMixerGroup[] amg = m_Mixer.FindMatchingGroups("Master" );
		foreach(AudioMixerGroup mixer in amg)
		{
			switch(mixer.name)
			{
				case "Master":			m_AmgMaster				= mixer;	break;
				case "BGM":				m_AmgBGM				= mixer;	break;
				case "BGMCrossFade":	m_AmgBGMCrossFade		= mixer;	break;
				case "SE":				m_AmgSE					= mixer;	break;
				case "VOICE":			m_AmgVOICE				= mixer;	break;
				default:
					break;
			}
		}
		for (int i = 0; i < BGM_MAX; ++i )
		{
			m_AudioBGM[i]			= gameObject.AddComponent<AudioSource>() as AudioSource;
			m_AudioBGM[i].loop		= true;
			m_AudioBGM[i].priority	= 0;
		}
		for (int i = 0; i < SE_MAX; ++i )
		{
			m_AudioSE[i]			= gameObject.AddComponent<AudioSource>() as AudioSource;
			m_AudioSE[i].loop		= false;
		}

		m_BGMCurrentChannel				= 0;
		m_SECurrentChannel				= 0;
	}

	/// <summary>
	/// Gets the name of the file.
	/// </summary>
	/// <returns>The file name.</returns>
	/// <param name="id">Identifier.</param>
	private string GetFileName(ushort id )
	{
		// The id is zero-padded to four digits, for example 7 gives "sn0007".
		return "sn" + id.ToString("D4");
	}

	/// <summary>
	/// Gets the name of the sound file.
	/// </summary>
	/// <returns>The sound file name.</returns>
	/// <param name="id">Identifier.</param>
	private string GetSoundFileName(ushort id)
	{
		// Ids below 1000 are looked up as BGM and the rest as SE, so PlaySE with a small id loads
		// from the BGM folder.
		if(id < 1000)
		{
			return "Sounds/BGM/" + GetFileName(id);
		}
		return "Sounds/SE/" + GetFileName(id);
	}

	/// <summary>
	/// Gets the name of the voice file.
	/// </summary>
	/// <returns>The voice file name.</returns>
	/// <param name="id">Identifier.</param>
	private string GetVoiceFileName(ushort id)
	{
		return "vo" + id.ToString("D4");
	}

	/// <summary>
	/// Gets the name of the voice file path.
	/// </summary>
	/// <returns>The voice file path.</returns>
	/// <param name="id">Identifier.</param>
	private string GetVoiceFilePath(ushort id)
	{
		return "Sounds/VOICE/" + GetVoiceFileName(id);
	}

	/// <summary>
	/// クロスフェードする.
	/// </summary>
	/// <returns>The fade routine.</returns>
	/// <param name="FadeTime">Fade time.</param>
	IEnumerator CrossFadeRoutine(float FadeTime)//	2chのボリュームをゼロに。
	{
		float maxvolume = 0.0f;
		// The current BGM level is read first so both groups can be brought back to it after the
		// fade.
		m_AmgBGM.audioMixer.GetFloat(PARAM_BGM_VOLUME, out maxvolume);
		m_BGMFadeVolume = maxvolume;
		if (m_AudioBGM[m_BGMCurrentChannel].isPlaying)
		{//	再生中
			// The outgoing track is moved to the cross-fade group so the two tracks can be faded
			// apart.
			m_AudioBGM[m_BGMCurrentChannel].outputAudioMixerGroup = m_AmgBGMCrossFade;

			int NextBGMChannel = (m_BGMCurrentChannel + 1) % BGM_MAX;
			m_AudioBGM[NextBGMChannel].outputAudioMixerGroup = m_AmgBGM;
			m_AudioBGM[NextBGMChannel].Play();

			if (FadeTime <= 0.0f)
			{
				m_AmgBGM.audioMixer.SetFloat(PARAM_BGM_VOLUME, maxvolume);
			}
			else
			{
				m_AmgBGM.audioMixer.SetFloat(PARAM_BGM_VOLUME, MIN_VOLUME);

				while (m_CrossFadeCounter < FadeTime)
				{
					m_CrossFadeCounter	+= Time.deltaTime;

					// Over the fade time the old track falls from 0 toward -80 dB; at half of one
					// second it is at -40 dB.
					float fade		= Mathf.Max(MIN_VOLUME, Mathf.Min(maxvolume, MIN_VOLUME * (m_CrossFadeCounter / FadeTime)));
					// The new track rises linearly from -80 dB to the saved level, for example
					// reaching -31 dB halfway when the level is 18 dB.
					float volume	= Mathf.Min(maxvolume, MIN_VOLUME - (MIN_VOLUME - maxvolume) * (m_CrossFadeCounter / FadeTime));

					m_AmgBGMCrossFade.audioMixer.SetFloat(PARAM_BGM_CROSSFADE_VOLUME, fade);
					m_AmgBGM.audioMixer.SetFloat(PARAM_BGM_VOLUME, volume);
					// Steps are paced by fixed updates while the counter uses Time.deltaTime, so
					// the real fade length can differ from FadeTime.
					yield return new WaitForFixedUpdate();
				}
			}

			m_AudioBGM[m_BGMCurrentChannel].Stop();

		   	m_BGMCurrentChannel = NextBGMChannel;
			// The cross-fade group is put back to the BGM level so it is ready for the next
			// switch.
			m_AmgBGMCrossFade.audioMixer.SetFloat(PARAM_BGM_CROSSFADE_VOLUME, maxvolume);
		}
		else
		{
			int NextBGMChannel = (m_BGMCurrentChannel + 1) % BGM_MAX;
			// With nothing playing, the next track starts at once without a fade, and only if it
			// has a clip.
			if(m_AudioBGM[NextBGMChannel].clip != null)
			{
				m_AudioBGM[NextBGMChannel].outputAudioMixerGroup = m_AmgBGM;
				m_AudioBGM[NextBGMChannel].Play();
				m_BGMCurrentChannel = NextBGMChannel;
			}
		}

		// The counter is shared across calls, so it is reset here after every run.
		m_CrossFadeCounter = 0.0f;
	}

	/// <summary>
	/// Plaies the BG.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="crossfade">Crossfade.</param>
	public void PlayBGM( ushort id, float crossfade = BGM_FADE_DEFAULT_TIME )
	{
		// Asking for the track already playing is ignored, so the same track never restarts.
		if(id == CurrentBGMId)
		{
			return;
		}

		float Volume;

		// フェード中ならキャンセルする
		if(fadeCoroutine != null)
		{
			StopCoroutine(fadeCoroutine);
			fadeCoroutine = null;

			m_CrossFadeCounter = 0.0f;
			Volume = m_BGMFadeVolume;
			// After a fade is cut off, both groups are set to the level saved when the fade began
			// so neither stays part-way faded.
			m_AmgBGM.audioMixer.SetFloat(AudioManager.PARAM_BGM_VOLUME, Volume);
			m_AmgBGMCrossFade.audioMixer.SetFloat(AudioManager.PARAM_BGM_CROSSFADE_VOLUME, Volume);
		}

		AudioClip clip	= Resources.Load(GetSoundFileName(id)) as AudioClip;
		if(clip == null)
		{
			TriLogger.Log( "BGM Resource Load Error:" + GetSoundFileName(id));
			return;
		}

		// The id is recorded only after a successful load, so a failed load keeps the old track
		// and id.
		CurrentBGMId = id;

		// The clip goes to the idle channel; CrossFadeRoutine then swaps which channel is current.
		int NextBGMChannel				= (m_BGMCurrentChannel + 1) % BGM_MAX;	// イレギュラー表現
		m_AudioBGM[NextBGMChannel].clip	= clip;
		fadeCoroutine = StartCoroutine(CrossFadeRoutine(crossfade));
		TriLogger.Log("PlayBGM:" + GetSoundFileName(CurrentBGMId) + "," +m_BGMCurrentChannel + "," + crossfade);
	}

	/// <summary>
	/// Stops the BG.
	/// </summary>
	public void StopBGM()
	{
		for(int i = 0 ; i < BGM_MAX; ++i)
		{
			if(m_AudioBGM[i].isPlaying)
			{
				// The clip is cleared before the fade starts, so the routine finds no clip on the
				// other channel and only stops this one.
				m_AudioBGM[i].clip = null;
				StartCoroutine(CrossFadeRoutine(BGM_FADE_DEFAULT_TIME));
			}
			m_AudioBGM[i].clip = null;
		}

		// Zero marks no BGM, so a later PlayBGM(0) is ignored.
		CurrentBGMId = 0;
	}

	/// <summary>
	/// オーディオクリップをバリデートして再生 .
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="priority">Priority.</param>
	/// <param name="amg">Amg.</param>
	private void PlayAudioClip(AudioClip clip, eSOUNDPRIORITY priority, AudioMixerGroup amg )
	{
		// A busy channel is cut off whatever its priority, so the seventh sound in a row stops the
		// oldest.
		if(m_AudioSE[m_SECurrentChannel].isPlaying == true)
		{//	再生中の音源
			m_AudioSE[m_SECurrentChannel].Stop();						//	最優先で再生する
		}
		m_AudioSE[m_SECurrentChannel].clip				= clip;
		m_AudioSE[m_SECurrentChannel].priority 			= (int)priority;
		m_AudioSE[m_SECurrentChannel].outputAudioMixerGroup	= amg;
		m_AudioSE[m_SECurrentChannel].Play();

		++m_SECurrentChannel;
		// The six channels are used in turn, wrapping from 5 back to 0.
		if (m_SECurrentChannel >= SE_MAX) m_SECurrentChannel = 0;	//	ラウンドロビンでｃｈを変える
	}

	/// <summary>
	/// Plaies the SE.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="priority">Priority.</param>
	public void PlaySE(ushort id, eSOUNDPRIORITY priority = eSOUNDPRIORITY.JINGLE_SE)
	{
		AudioClip clip	= Resources.Load(GetSoundFileName(id)) as AudioClip;
		if(clip == null)
		{
			TriLogger.Log( "SE Resource Load Error:" + GetSoundFileName(id));
			return;
		}

		TriLogger.Log("PlaySE:" + GetSoundFileName(id) + "," +m_SECurrentChannel);

		PlayAudioClip(clip, priority, m_AmgSE);
	}

	/// <summary>
	/// Plaies the scenario voice.
	/// スエノCueから取り出したclipを引数にすること.
	/// </summary>
	/// <param name="voiceClip">Voice clip.</param>
	/// <param name="priority">Priority.</param>
	public void PlayScenarioVoice(AudioClip voiceClip, eSOUNDPRIORITY priority = eSOUNDPRIORITY.JINGLE_SE)
	{
		if (voiceClip == null)
		{
			TriLogger.Log("PlayScenarioVoice: voice is null");
			return;
		}

		TriLogger.Log("PlayScenarioVoice:" + voiceClip.name + "," + m_SECurrentChannel);

		// The priority argument is not used here; scenario voices always use SCENARIO_VOICE.
		PlayAudioClip(voiceClip, eSOUNDPRIORITY.SCENARIO_VOICE, m_AmgVOICE);
	}

	/// <summary>
	/// Plaies the battle voice.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void PlayBattleVoice(ushort id)
	{
		AudioClip clip = Resources.Load(GetVoiceFilePath(id)) as AudioClip;
		if (clip == null)
		{
			TriLogger.Log("BattleVoice Resource Load Error:" + GetVoiceFilePath(id));
			return;
		}

		TriLogger.Log("PlayBattleVoice:" + clip.name + "," + m_SECurrentChannel);

		PlayAudioClip(clip, eSOUNDPRIORITY.BATTLE_VOICE, m_AmgVOICE);
	}

	/// <summary>
	/// Sets the volume.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="volume">Volume.</param>
	public void SetVolume( eVOLUME type, float volume )
	{
		switch ( type )
		{
			case eVOLUME.MASTER:	m_AmgMaster.audioMixer.SetFloat(PARAM_MASTER_VOLUME,				volume);								break;
			case eVOLUME.BGM:		m_AmgBGM.audioMixer.SetFloat(PARAM_BGM_VOLUME,						volume);
									// The cross-fade group is set with the BGM level so both
									// tracks stay at the same loudness.
									m_AmgBGMCrossFade.audioMixer.SetFloat(PARAM_BGM_CROSSFADE_VOLUME, 	volume);								break;
			case eVOLUME.SE:		m_AmgSE.audioMixer.SetFloat(PARAM_SE_VOLUME,						volume);								break;
			case eVOLUME.VOICE:		m_AmgVOICE.audioMixer.SetFloat(PARAM_VOICE_VOLUME,					volume);								break;
			default:
				break;
		}
	}

	/// <summary>
	/// Gets the volume.
	/// </summary>
	/// <returns>The volume.</returns>
	/// <param name="type">Type.</param>
	public float GetVolume( eVOLUME type )
	{
		float volume	= 0;
		switch(type)
		{
			case eVOLUME.MASTER:	m_AmgMaster.audioMixer.GetFloat(PARAM_MASTER_VOLUME,	out volume);	break;
			case eVOLUME.BGM:		m_AmgBGM.audioMixer.GetFloat(PARAM_BGM_VOLUME,			out volume);	break;
			case eVOLUME.SE:		m_AmgSE.audioMixer.GetFloat(PARAM_SE_VOLUME,			out volume);	break;
			case eVOLUME.VOICE:		m_AmgVOICE.audioMixer.GetFloat(PARAM_VOICE_VOLUME,		out volume);	break;
			default:
				break;
		}
		return volume;
	}

	/// <summary>
	/// リニア値からデシベル値に変換.
	/// </summary>
	/// <returns>The linear value to decibel.</returns>
	/// <param name="type">Type.</param>
	/// <param name="sliderValue">Slider value.</param>
	public float ConvertLinearValueToDecibel( eVOLUME type, float sliderValue )
	{
		// 設定パラメータを取得する
		float maxValue = 0.0f;
		switch ( type )
		{
			case eVOLUME.MASTER:	maxValue = 80.0f;	break;
			case eVOLUME.BGM:		maxValue = 98.0f;	break;
			case eVOLUME.SE:		maxValue = 98.0f;	break;
			case eVOLUME.VOICE:		maxValue = 105.0f;	break;
			default:
				break;
		}

		// Maps a slider value 0 to 1 onto dB, for example BGM at 0.5 gives -80 + 49 = -31 dB. An
		// unknown type keeps a range of 0 and always gives -80.
		return MIN_VOLUME + maxValue * sliderValue;
	}

	/// <summary>
	/// デシベル値をリニア値に変換する.
	/// </summary>
	/// <returns>The decibel to linear value.</returns>
	/// <param name="type">Type.</param>
	public float ConvertDecibelToLinearValue( eVOLUME type )
	{
		// 設定パラメータを取得する
		float maxValue = 0.0f;
		switch ( type )
		{
			case eVOLUME.MASTER:	maxValue = 80.0f;	break;
			case eVOLUME.BGM:		maxValue = 98.0f;	break;
			case eVOLUME.SE:		maxValue = 98.0f;	break;
			case eVOLUME.VOICE:		maxValue = 105.0f;	break;
			default:
				break;
		}

		// This reverses ConvertLinearValueToDecibel; with an unknown type the range is zero and
		// the result divides by zero.
		return ( GetVolume( type ) - MIN_VOLUME ) / maxValue;
	}

	/// <summary>
	/// Determines whether this instance is play SE the specified id.
	/// </summary>
	/// <returns><c>true</c> if this instance is play SE the specified id; otherwise, <c>false</c>.</returns>
	/// <param name="id">Identifier.</param>
	public bool IsPlaySE(ushort id)
	{
		string fileName = GetFileName( id );
		foreach (AudioSource ava in m_AudioSE)
		{
			if (ava == null) continue;
			if (ava.clip == null) continue;

			// Matches on clip name, so only clips loaded by id through the "sn" naming are found.
			if ((ava.clip.name == fileName) && ava.isPlaying)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Stops the SE.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void StopSE(ushort id)
	{
		string fileName = GetFileName(id);
		foreach (AudioSource ava in m_AudioSE)
		{
			if (ava == null) continue;
			if (ava.clip == null) continue;

			if ((ava.clip.name == fileName) && ava.isPlaying)
			{
				ava.Stop();
			}
		}
	}
}
