/*
 * Plays game audio through two sets of players: BypassAudioSource objects from the
 * AndroidAudioBypass library for files named in LoadName, and Unity AudioSource components for
 * clips found under Resources/Audio. Start builds them in order, LoadName before LoadResource
 * because the latter reads the name table, and LoadMusicRes ends by requesting bgm_yxfm. Play,
 * Stop, Pause and SetVolume act on the bypass set, while PlayMusic and StopMusic act on the
 * AudioSource set. The on/off flags live in DataRecord storage and are reread on each access. Each
 * AudioType falls into Sound, Music or None by its position between marker values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AndroidAudioBypass;
using UnityEngine;
/// <summary>
/// Audio controll class
/// </summary>
/// 
public class AudioController: MonoBehaviour {
    /// <summary>
    /// Broad category of an AudioType, worked out by GetAudioGeneralType from enum ranges rather
    /// than stored anywhere.
    /// </summary>
    public enum AudioGeneralType {
        [Description("空")]
        None=0,
        [Description("音乐")]
        Music,
        [Description("声音")]
        Sound,
    }
    /// <summary>
    /// Position decides category: SoundStart=1 and SoundEnd=38 bracket sounds, MusicStart=39 and
    /// MusicEnd=43 bracket music, and Max=44 bounds loading. Inserting a value shifts every later
    /// number and the brackets with it, so a new entry must go between the right markers.
    /// </summary>
    public enum AudioType {
        [Description("空")]
        None,

        
        [Description("声音开始")]//SoundStart 1
        SoundStart,
        [Description("点击放大")]//2
        yx_gzf,
        [Description("点击恢复")]//3
        yx_gzs,
        [Description("物品滚动")]//4
        yx_wpgz,
        [Description("垃圾音效")]//5
        yx_laji,
        [Description("获胜，增加")]//6
        yx_win,
        [Description("爆炸")]//7
        yx_boom,
        [Description("获得金币")]//8
        yx_hdjf,
        [Description("炸傀儡")]//9
        yx_zhakuang,
        [Description("按钮")]//10
        yx_anniu,
        [Description("门")]//11
        shop1,
		[Description("装箱")]//12
        shop2,
        [Description("闪烁")]//13
        shop3,
        [Description("开箱")]//14
        shop4,
		[Description("摆正")]//15
		shop5,
        [Description("广播电波站")]//16
        yx_gzdbz,
        [Description("购买成功")]//17
        yx_gmcg,
        [Description("获得buff")]//18
        yx_buff,
        [Description("游戏结束音效")]//19
        yx_over,
		[Description("设备站音效")]//20
		yx_shebz,
        [Description("旁白-结算界面")]//21
        yx_pwq,
        [Description("灯光效果")]//22
        yx_deng,
        [Description("探头十声音")]//23
        tx_xitieshi,
        [Description("主播-据惜衣概率提升")]//24
        yx_juchi,
        [Description("电线切换")]//25
        yx_dianxian,
        [Description("计时器")]//26
        yx_daojishi,
        [Description("金币落地")]//27
        yx_gold,
        [Description("升级")]//28
        yx_levelup,
        [Description("烟花")]//29
        yx_yanhua,
        
        /// <summary>
        /// SoundRoleStart (30) and SoundRoleEnd (37) lie inside the sound range, so they and the
        /// entries between them count as Sound.
        /// </summary>
        [Description("主播声音")]//30
        SoundRoleStart,
        [Description("角色-鹅")]
        xr_xe,
        [Description("角色-小斗犬")]
        xr_xdl,
        [Description("角色-探客心")]
        xr_tkx,
        [Description("角色-狂怪晴")]
        xr_kgq,
        [Description("角色-改天琪")]
        xr_gtq,
        [Description("角色-小迪")]
        xr_xd,
        [Description("主播声音结束")]//37
        SoundRoleEnd,
        [Description("声音结束")]//38
        SoundEnd,
        [Description("音乐开始")]//39
        MusicStart,
        [Description("游戏封面")]//40
        bgm_yxfm,
        [Description("宣传入卧")]//41
        bgm_xzrw,
        [Description("bgm01")]//42
        bgm_01,
        [Description("音乐结束")]//43
        MusicEnd,

        /// <summary>
        /// Exclusive upper bound of the loop in LoadResource.
        /// </summary>
        Max,
    }

    /// <summary>
    /// Set in Awake; LoadMusicRes calls through it, so it must point at this object by the time
    /// Start runs.
    /// </summary>
    public static AudioController Instance = null;

    /// <summary>
    /// Storage keys passed to DataRecord for the on/off flags.
    /// </summary>
    public const string PREF_MUSIC_KEY = "MusicEnable";
    public const string PREF_SOUND_KEY = "SoundEnable";
    public GameObject CacheGameObject;
    /// <summary>
    /// Last AudioSource returned by the three-argument PlayMusic, null when that call played
    /// nothing; only read for isStopAll.
    /// </summary>
    private AudioSource curMusic;
    private bool musicEnable = true;
    public bool MusicEnable
    {
        get
        {
            // Rereads storage on every access, so the stored flag wins over this cached field.
            musicEnable = DataRecord.GetBool(PREF_MUSIC_KEY, true);
            return musicEnable;
        }
        set
        {
            if(musicEnable != value)
            {
                musicEnable = value;
                // Saved before the play call below, because that call checks MusicEnable, whose
                // getter rereads storage.
                DataRecord.SetBool(PREF_MUSIC_KEY, value);
                if(musicEnable == true)
                {     //开启
                    // Re-enabling requests bgm_yxfm at volume 0.5, whatever track was playing
                    // before.
                    PlayMusic(AudioController.AudioType.bgm_yxfm,0.5f,1f);
                }
                else
                {   //关闭
                    // Stops every music-range AudioSource in musicDic; sound AudioSources keep
                    // playing.
                    StopMusic(AudioGeneralType.Music);
                }

            }
        }
    }

	private bool soundEnable = true;
	public bool SoundEnable {
		get {
            // Assigns through the setter, not the field, so a stored value that differs from the
            // cached one runs the setter's side effects, such as stopping sounds, during a plain
            // read.
            SoundEnable = DataRecord.GetBool(PREF_SOUND_KEY, true);
			return soundEnable;
		}
		set {
			if (soundEnable != value) {
                DataRecord.SetBool(PREF_SOUND_KEY, value);
				soundEnable = value;
				if (soundEnable == false) {
					//如果声音未开启
                    Stop(AudioController.AudioGeneralType.Sound);//停止播放

				}
                // Runs on either change direction and uses the indexer, so musicDic must hold an
                // entry for yx_gzs (a clip at Resources/Audio/yx_gzs) or this throws
                // KeyNotFoundException.
                if(musicDic[AudioController.AudioType.yx_gzs].isPlaying)
                {
                    StopMusic(AudioController.AudioType.yx_gzs);
                }
			}

		}
	}
	/// <summary>
	/// Read only by DefaultVolume, so a change affects later Play and PlayMusic calls, not players
	/// already sounding.
	/// </summary>
	private float musicVolume = 1;
	public float MusicVolume {
		get {
			return musicVolume;
		}
		set {
			if (value != musicVolume) {
				musicVolume = value;
			}
		}
	}

	/// <summary>
	/// Same pattern as MusicVolume; used unscaled for every non-music type.
	/// </summary>
	private float soundVolume = 1;
	public float SoundVolume {
		get {
			return soundVolume;
		}
		set {
			if (soundVolume != value) {
				soundVolume = value;
			}
		}
	}


	/// <summary>
	/// File name per AudioType; only types added here get a bypass player in LoadResource.
	/// </summary>
	private Dictionary<AudioType,string> audioName=new Dictionary<AudioType,string>();
	/// <summary>
	/// Bypass players keyed by AudioType, filled once by LoadResource.
	/// </summary>
	private Dictionary<AudioType,BypassAudioSource> audioDic=new Dictionary<AudioType,BypassAudioSource> ();
	/// <summary>
	/// Unity AudioSources keyed by AudioType, holding only types whose clip loaded in LoadMusicRes.
	/// </summary>
	private Dictionary<AudioType,AudioSource> musicDic=new Dictionary<AudioType,AudioSource> ();
	/// <summary>
	/// 初始化Awake
	/// </summary>
	void Awake () 
	{
		Instance = this;
        CacheGameObject = gameObject;
	}
	void Start()
	{
		// Each loader uses Dictionary.Add, so running them a second time throws ArgumentException
		// on duplicate keys.
		LoadName ();
		LoadResource ();
		LoadMusicRes ();
	}
	/// <summary>
	/// 加载声音名字
	/// </summary>
	public void LoadName()	{
		// Types not listed here, including yx_gzs and all music types, get no bypass player, so
		// Play on them returns null.
		audioName.Add (AudioType.yx_gzf	,	"yx_gzf.ogg");
		audioName.Add (AudioType.yx_wpgz	,	"yx_wpgz.ogg");
		audioName.Add (AudioType.yx_laji	,	"yx_laji.mp3");
		audioName.Add (AudioType.yx_win	,	"yx_win.mp3");
		audioName.Add (AudioType.yx_boom	,	"yx_boom.mp3");
		audioName.Add (AudioType.yx_hdjf	,	"yx_hdjf.mp3");

		audioName.Add (AudioType.yx_zhakuang	,	"yx_zhakuang.mp3");
		audioName.Add (AudioType.yx_anniu	,	"yx_anniu.ogg");
		audioName.Add (AudioType.shop1	,	"shop1.mp3");

		audioName.Add (AudioType.shop2	,	"shop2.mp3");
		audioName.Add (AudioType.shop3	,	"shop3.mp3");
		audioName.Add (AudioType.shop4	,	"shop4.mp3");
		audioName.Add (AudioType.shop5	,	"shop5.mp3");

		audioName.Add (AudioType.yx_gzdbz	,	"yx_gzdbz.mp3");
		audioName.Add (AudioType.yx_gmcg	,	"yx_gmcg.ogg");
		audioName.Add (AudioType.yx_buff	,	"yx_buff.mp3");
		audioName.Add (AudioType.yx_over	,	"yx_over.mp3");
		audioName.Add (AudioType.yx_shebz	,	"yx_shebz.ogg");
		audioName.Add (AudioType.yx_pwq	,	"yx_pwq.mp3");

		audioName.Add (AudioType.yx_deng	,	"yx_deng.mp3");
		audioName.Add (AudioType.yx_juchi	,	"yx_juchi.mp3");
		audioName.Add (AudioType.yx_dianxian	,	"yx_dianxian.ogg");
		audioName.Add (AudioType.yx_daojishi	,	"yx_daojishi.ogg");
		audioName.Add (AudioType.yx_gold	,	"yx_gold.mp3");
		audioName.Add (AudioType.yx_levelup	,	"yx_levelup.mp3");

		audioName.Add (AudioType.tx_xitieshi	,	"tx_xitieshi.mp3");
		audioName.Add (AudioType.yx_yanhua	,	"yx_yanhua.mp3");


		audioName.Add (AudioType.xr_xe	,	"xr_xe.mp3");
		audioName.Add (AudioType.xr_xd	,	"xr_xd.mp3");
		audioName.Add (AudioType.xr_gtq	,	"xr_gtq.mp3");
		audioName.Add (AudioType.xr_kgq	,	"xr_kgq.mp3");
		audioName.Add (AudioType.xr_tkx	,	"xr_tkx.mp3");
		audioName.Add (AudioType.xr_xdl	,	"xr_xdl.mp3");




	}
	/// <summary>
	/// 加载释源
	/// </summary>
	public void LoadResource () {
		// Walks every value from None (0) to 43, logging and skipping any type without a file
		// name.
		for (int i = 0 ; i< (int)AudioType.Max ; i++ ){
			if (!audioName.ContainsKey ((AudioType)i)) {
				
				DortanorLog.Log (((AudioType)i)+"不存在");
				continue;
			}
			string name=audioName [(AudioType)i];
			BypassAudioSource newBypassAudio = new BypassAudioSource ();
			newBypassAudio.m_audioFile = name;

			bool isLoop = false;
			// Music types and yx_gzs are set to loop with priority 1; all others play once with
			// priority 0.
			if(GetAudioGeneralType((AudioType)i)==AudioGeneralType.Music || (AudioType)i == AudioType.yx_gzs)
			{
				isLoop=true;
			}
			newBypassAudio.m_priority = isLoop ? 1 : 0;
			newBypassAudio.m_loop = isLoop;
			newBypassAudio.Register ();
			audioDic.Add ((AudioType)i,newBypassAudio);
		}


	}
    /// <summary>
    /// 加载释源
    /// </summary>
    public void LoadMusicRes()
    {
        // Covers values 0 through 42, everything below MusicEnd; each value becomes a Resources
        // path from its enum name, e.g. 40 gives Audio/bgm_yxfm.
        for (int i = 0, cnt=(int)AudioType.MusicEnd; i< cnt ; i++ )
        {
            // A component is added on each pass before knowing whether a clip exists, so the
            // GameObject gets one AudioSource per value checked.
            AudioSource newmusic = gameObject.AddComponent<AudioSource>();
            string path = "Audio/" + Enum.GetName(typeof(AudioType), i);
            AudioClip clip = Resources.Load(path) as AudioClip;
            if (clip != null && newmusic != null&&!musicDic.ContainsValue(newmusic))
            {
                
                newmusic.clip = clip;
                newmusic.playOnAwake = false;
                // Every loaded clip loops, sounds included, so a sound started through PlayMusic
                // repeats until StopMusic.
                newmusic.loop = true;
                musicDic.Add((AudioType)i, newmusic);
                Debug.Log(((AudioType)i).ToString());
            }
        }
        // Plays only if MusicEnable is on and the bgm_yxfm clip was found.
        Instance.PlayMusic(AudioController.AudioType.bgm_yxfm);
     
    }
    /// <summary>
    /// 持有该类型声音
    /// </summary>
    /// <returns><c>true</c>, if playing was ised, <c>false</c> otherwise.</returns>
    /// <param name="audioType">Audio type.</param>
    public bool IsPlaying(AudioType audioType)
	{
        return false;
	}
    /// <summary>
    /// 停止全部播放音频
    /// </summary>
    public void StopAll()
    {
        if (audioDic == null)
        {
            return;
        }

        // Stops bypass players only; AudioSources in musicDic are untouched.
        foreach(BypassAudioSource newstopAudio in audioDic.Values)
        {
            if (newstopAudio != null)
            {
                newstopAudio.Stop();
            }
        }
    }
    /// <summary>
    /// 停止指定类型的音频
    /// </summary>
    /// <param name="audioGeneralType">音频类型</param>
    public void Stop(AudioGeneralType audioGeneralType)
    {
        // None, or an empty table, does nothing.
        if (audioGeneralType == AudioGeneralType.None ||audioDic==null || audioDic.Count == 0)
        {
            return;
        }
        // Stop(key) only reads audioDic, so the enumeration here is not disturbed.
        foreach (AudioType key in audioDic.Keys)
        {
            if (audioGeneralType == GetAudioGeneralType(key))
            {
                Stop(key);
            }
        }

    }
	/// <summary>
	/// 停止播放
	/// </summary>
	/// <param name="audioType">Audio type.</param>
	public void Stop (AudioType audioType)
	{
		BypassAudioSource newBypassAudio = null;
		// TryGetValue leaves the out value null for unknown types, so unregistered types are
		// ignored.
		audioDic.TryGetValue (audioType, out newBypassAudio);
		if (newBypassAudio!=null) {
			newBypassAudio.Stop ();
		}
	}
    /// <summary>
    /// 声音大小
    /// </summary>
    /// <param name="audioType"></param>
    /// <returns></returns>
    public float DefaultVolume(AudioType audioType)
    {
        // Music gets 65% of musicVolume, e.g. 1 becomes 0.65; Sound and None types get soundVolume
        // unchanged.
        float newVolume = 1;
        if (GetAudioGeneralType(audioType) == AudioGeneralType.Music)
        {
            newVolume=musicVolume * 0.65f;
        }
        else
        {
            newVolume=soundVolume;
        }
        return newVolume;
    }
    /// <summary>
    /// 开始播放短音频
    /// </summary>
    /// <param name="audioType"></param>
    /// <param name="isRestart"></param>
    /// <param name="isStopAll"></param>
    public void Play(AudioType audioType,bool isRestart=true,bool isStopAll=false)
    {
        // The computed volume is passed as both volume and goalVolume, and the returned player is
        // discarded.
        float newVolume = DefaultVolume(audioType);
 
        if (isStopAll==true)
        {
            // Stops every bypass player, one of the same type included, before the new play.
            StopAll();
        }
        Play(audioType, newVolume, newVolume, 1);
    }
    /// <summary>
    /// Returns null for None-category types (markers such as SoundStart or MusicEnd), when the
    /// category's flag is off, or when the type has no bypass player.
    /// </summary>
    public BypassAudioSource Play(AudioType audioType,float volume, float goalVolume, float pitch=1)
	{
		AudioGeneralType audioGeneralType = GetAudioGeneralType (audioType);
	
		if (audioGeneralType == AudioGeneralType.None) {
			return null;
		}
		bool isMusic = (audioGeneralType == AudioGeneralType.Music);
        // Reading the flag rereads storage and, for sounds, may run SoundEnable's setter.
        bool isPlay = isMusic ? MusicEnable : SoundEnable;
		if (!isPlay) {
			return null;
		}
		BypassAudioSource newBypassAudio = null;
		audioDic.TryGetValue (audioType, out newBypassAudio);
		if (newBypassAudio != null) {
			newBypassAudio.m_volume = volume;
			newBypassAudio.m_rate = pitch;
			if (audioType==AudioType.MusicEnd) {
				newBypassAudio.Stop ();
			} else {
				newBypassAudio.Play ();
			}
		}
		return newBypassAudio;
	}
    public void Pause(AudioType audioType)
    {
        BypassAudioSource newBypassAudio = null;
        audioDic.TryGetValue(audioType, out newBypassAudio);
        if (newBypassAudio != null)
        {
            newBypassAudio.Pause();
            // A repeated pause is recorded once, so ResumeAll resumes each player once.
            if (!pauseAudio_List.Contains(newBypassAudio))
            {
                pauseAudio_List.Add(newBypassAudio);
            }
        }
    }
    /// <summary>
    /// Players paused through Pause or PauseAll, waiting for ResumeAll; emptied after each resume.
    /// </summary>
    List<BypassAudioSource> pauseAudio_List = new List<BypassAudioSource>();
    public void ResumeAll()
    {
        if (pauseAudio_List == null || pauseAudio_List.Count == 0)
        {
            return;
        }
        foreach (BypassAudioSource item in pauseAudio_List)
        {
            item.Resume();          
        }
        // A later ResumeAll with no new pause in between does nothing.
        pauseAudio_List.Clear();
    }
	public void PauseAll(){
       
            if (audioDic == null)
            {
                return;
            }
            foreach (BypassAudioSource newPauseAudio in audioDic.Values)
            {
                if (newPauseAudio != null)
                {
                    newPauseAudio.Pause();
                    if (!pauseAudio_List.Contains(newPauseAudio))
                    {
                        pauseAudio_List.Add(newPauseAudio);
                    }
                }
            }
            // The yx_gzs AudioSource is stopped rather than paused and is not listed, so ResumeAll
            // does not bring it back; the indexer needs that entry to exist.
            if (musicDic[AudioType.yx_gzs].isPlaying)
            {
                StopMusic(AudioType.yx_gzs);
            }
	}
    /// <summary>
    /// 获得声音的大类型
    /// </summary>
    /// <returns></returns>
    public static AudioGeneralType GetAudioGeneralType(AudioType audioType)
    {
        AudioGeneralType audioGeneralType = AudioGeneralType.None;
        // Bounds are exclusive: Sound is 2..37 (yx_gzf through SoundRoleEnd), Music is 40..42; 0,
        // 1, 38, 39, 43 and 44 give None. For example yx_win (6) is Sound and bgm_01 (42) is
        // Music.
        if ((int)audioType>(int)AudioType.SoundStart&&(int)audioType<(int)AudioType.SoundEnd)
        {
            audioGeneralType = AudioGeneralType.Sound;
        }
        else if((int)audioType >(int)AudioType.MusicStart  && (int)audioType < (int)AudioType.MusicEnd)
        {
            audioGeneralType = AudioGeneralType.Music;
        }
        return audioGeneralType;
    }
    /// <summary>
    /// 设置声音
    /// </summary>
    /// <param name="audioType"></param>
    /// <param name="newVolume"></param>
    public void SetVolume(AudioType audioType, float newVolume)
    {
        BypassAudioSource newVolumeAudio = null;
        audioDic.TryGetValue(audioType, out newVolumeAudio);
        if (newVolumeAudio != null)
        {
            // Affects only the bypass player; the AudioSource for the same type keeps its volume.
            newVolumeAudio.m_volume = newVolume;
        }
    }
    /// <summary>
    /// 开始播放爆频
    /// </summary>
    /// <param name="audioType"></param>
    /// <param name="isRestart"></param>
    public AudioSource PlayMusic(AudioType audioType,bool isRestart=false, bool isStopAll = false)
    {
        float newVolume = DefaultVolume(audioType);
        if (GetAudioGeneralType(audioType)==AudioGeneralType.Music)
        {
            // Stops every other music track in musicDic, so a newly requested track replaces the
            // one playing.
            for (AudioType at = AudioType.MusicStart+1; at < AudioType.MusicEnd; at++)
            {
                if (at != audioType)
                {
                    AudioSource source = null;
                    musicDic.TryGetValue(at, out source);
                    if (source != null)
                    {
                        source.Stop();
                    }
                }
            }
        }
        else if (isStopAll && curMusic != null)//不停止音乐  停止音乐是Stop(audiotype)
        {
            curMusic.Stop();
        }

        // curMusic takes the result even when null, so a disabled or missing type clears the
        // remembered track.
        return curMusic = PlayMusic(audioType, newVolume, newVolume, 1, isRestart);
    }

    public AudioSource PlayMusic(AudioType audioType, float volume, float goalVolume, float pitch = 1, bool isRestart = false)
    {
        AudioGeneralType audioGeneralType = GetAudioGeneralType(audioType);
        if (audioGeneralType == AudioGeneralType.None)
        {
            return null;
        }
        bool isMusic = (audioGeneralType == AudioGeneralType.Music);
        bool isPlay = isMusic ? MusicEnable : SoundEnable;
        if (!isPlay)
        {
            return null;
        }
        AudioSource newMusic = null;
        musicDic.TryGetValue(audioType, out newMusic);
        if (newMusic != null)
        {
            if (isRestart == true)
            {
                newMusic.Stop();
            }
            newMusic.volume = volume;
            newMusic.pitch = pitch;
            // Unity treats lower numbers as higher priority (0 highest, 256 lowest), so music
            // outranks sounds at 128 when voices run short.
            newMusic.priority = isMusic ? 0 : 128;
            if (audioType == AudioType.MusicEnd)
            {
                newMusic.PlayOneShot(newMusic.clip);
            }
            else if (!newMusic.isPlaying || isRestart == true)
            {
                newMusic.Play();

            }
            else
            {
                // An already playing source keeps running from its position; the volume and pitch
                // set above still apply.
                Debug.Log("audioSource.isPlaying" + newMusic.isPlaying + "___________isRestart" + isRestart);
            }
        }
        return newMusic;
    }
    /// <summary>
    /// 停止指定类型的音频
    /// </summary>
    /// <param name="audioGeneralType">音频类型</param>
    public void StopMusic(AudioGeneralType audioGeneralType)
    {
        // Same filtering as Stop(AudioGeneralType), but over musicDic.
        if (audioGeneralType == AudioGeneralType.None || musicDic == null || musicDic.Count == 0)
        {
            return;
        }
        foreach (AudioType key in musicDic.Keys)
        {
            if (audioGeneralType == GetAudioGeneralType(key))
            {
                StopMusic(key);
            }
        }
    }
    public void StopMusic(AudioType audioType)
    {
        AudioSource source = null;
        musicDic.TryGetValue(audioType, out source);
        if (source != null)
        {
            source.Stop();
        }
    }

}
