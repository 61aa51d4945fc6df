/*
 * Plays game audio through one looping music source, a pool of one-shot sound sources, and
 * positional sources placed under given objects. SetRoot must run first, because it creates the
 * music source that every music method uses. PlaySound either takes a freed source from the queue
 * or makes a new one, and records a handle with a remaining time in the in-use list. Update counts
 * that time down each frame and hands expired handles to StopSound, which returns them to the
 * queue. Every source made by PlaySound or NewAudioSource also goes into one list, which
 * SetSoundActive and SetSoundVolume walk to change mute and volume.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MMO.Framework {
    /// <summary>
    /// 声音数据[用于记录管理声音播放]
    /// </summary>
    public class AudioData {
        public AudioSource source;
        /// <summary>
        /// Seconds left before Update stops this sound; for looping sounds it is float.MaxValue, so
        /// they in practice end only through StopSound.
        /// </summary>
        public float remainTime;
    }

    /// <summary>
    /// unity中声音基本信息：声音大小在（0～1）[0为没声音，1为最响亮] ，最后两个是立体声参数,调的越大距离越远越听不见
    /// 尽量独立使用AudioSource（包括它的组件），而不是被多个文件共享，因为在WEB播放器这样做会出问题
    /// 关键方法：
    /// AudioClip.GetData()、AudioClip.SetData() and PCMReaderCallback/PCMSetPositionCallback callback functions , 可用来处理声音
    /// 其它：
    /// StereoPan  指的左右声道的声音大小来办的（大于0的值在右边发声，小于0的在左边发声，也可以离物体远近来实现）
    /// ignoreListenerVolume: 不受AudioListener.volume的影响(在其它模式下就收到影响)
    /// bypassReverbZones:回响声变动受声音作用区域的影响
    /// </summary>
    public class GTAudioManager : GTMonoSingleton<GTAudioManager> {
        // 默认没静音
        public static bool MusicAudioActive = true;
        /// <summary>
        /// These statics are read only when a source is created or a sound starts; changing them
        /// later does not touch sources that already exist.
        /// </summary>
        public static float MusicAudioVolume = 1f;

        public static bool SoundAudioActive = true;
        public static float SoundAudioVolume = 1f;

        private AudioSource m_MusicAudioSource;

        /// <summary>
        /// Holds each source made by PlaySound or NewAudioSource so the mute and volume setters can
        /// reach them; entries whose objects were destroyed are dropped by those setters.
        /// </summary>
        private List<AudioSource> m_ObjectAudioSourceList = new List<AudioSource>();
        // 声音播放队列 
        private Queue<AudioData> m_SoundAudioSourceQueue = new Queue<AudioData>();
        /// <summary>
        /// Handles of pooled sounds now playing; Update ticks these, and StopSound acts only on a
        /// handle still in this list.
        /// </summary>
        private List<AudioData> m_UsingAudioSources = new List<AudioData>();

        /// <summary>
        /// Creates the music source as a child of this object, looping and not auto-playing, and
        /// takes its mute and volume from the static music settings as they are at this moment.
        /// </summary>
        public override void SetRoot(Transform parent) {
            base.SetRoot(parent);
            m_MusicAudioSource = new GameObject("MusicSource").AddComponent<AudioSource>();
            m_MusicAudioSource.transform.parent = transform;
            m_MusicAudioSource.loop = true;
            m_MusicAudioSource.playOnAwake = false;
            m_MusicAudioSource.mute = !MusicAudioActive;
            m_MusicAudioSource.volume = MusicAudioVolume;
        }

        public void SetMusicActive(bool active) {
            m_MusicAudioSource.mute = !active;
        }

        public void SetMusicVolume(float volume) {
            m_MusicAudioSource.volume = volume;
        }

        public void SetSoundActive(bool active) {
            // Walks backwards so that removing an entry does not skip the next one; a destroyed
            // source compares equal to null in Unity, so it is removed instead of muted.
            for (int i = m_ObjectAudioSourceList.Count - 1; i >= 0; --i) {
                AudioSource item = m_ObjectAudioSourceList[i];
                if (item == null)
                    m_ObjectAudioSourceList.Remove(item);
                else {
                    item.mute = !active;
                }
            }
        }

        public void SetSoundVolume(float volume) {
            // Replaces each source's volume outright, so the factor given at play time is not
            // kept: a sound started at 0.5 with SoundAudioVolume 1 plays at 1 after
            // SetSoundVolume(1).
            for (int i = m_ObjectAudioSourceList.Count - 1; i >= 0; --i) {
                AudioSource item = m_ObjectAudioSourceList[i];
                if (item == null)
                    m_ObjectAudioSourceList.Remove(item);
                else {
                    item.volume = volume;
                }
            }
        }

        public AudioSource MusicAudioSource {
            get { return m_MusicAudioSource; }
        }

        /// <summary>
        /// 在某个位置播放声音
        /// </summary>
        /// <param name="soundPath"></param>
        /// <param name="pos"></param>
        public void PlayClipAtPoint(string soundPath, Vector3 pos) {
            // Plays through Unity's temporary one-shot object at pos. It skips an empty path, a
            // disabled sound setting or a clip that fails to load, and it does not apply
            // SoundAudioVolume.
            if (string.IsNullOrEmpty(soundPath))
                return;
            if (!SoundAudioActive)
                return;
            AudioClip clip = GTResourceManager.Instance.Load<AudioClip>(soundPath, false);
            if (clip == null)
                return;
            AudioSource.PlayClipAtPoint(clip, pos);
        }

        /// <summary>
        /// 背景音播放
        /// </summary>
        /// <param name="soundPath"></param>
        public void PlayMusic(string soundPath) {
            AudioClip clip = GTResourceManager.Instance.Load<AudioClip>(soundPath, false);
            if (clip == null) return;
            //防止反复创建同一声音
            if (m_MusicAudioSource.isPlaying && m_MusicAudioSource.clip.name == clip.name)
                return;
            // Reached when the music is stopped or a clip with a different name is requested; the
            // new clip replaces the old one and plays from the start.
            m_MusicAudioSource.clip = clip;
            m_MusicAudioSource.loop = true;
            m_MusicAudioSource.Play();
        }

        /// <summary>
        /// 一次性声音播放
        /// </summary>
        /// <param name="soundPath"></param>
        public void PlaySound(string soundPath) {
            PlaySound(soundPath, 1f, 1f, false);
        }

        /// <summary>
        /// 播放指定声音
        /// </summary>
        /// <param name="soundPath"></param>
        /// <param name="volume"></param>
        /// <param name="pitch"></param>
        public AudioData PlaySound(string soundPath, float volume, float pitch = 1f, bool loop = false) {
            // Returns null without playing when the clip does not load; otherwise the returned
            // handle is the only way to stop a looping sound.
            AudioClip clip = GTResourceManager.Instance.Load<AudioClip>(soundPath, false);
            if (clip == null) return null;
            AudioData audioData = null;
            // An empty queue means every pooled source is busy, so a new child source is made and
            // registered once in the mute/volume list; reused sources are already in that list.
            if (m_SoundAudioSourceQueue.Count == 0) {
                // 生成新AudioSource
                AudioSource audioSource = new GameObject("AudioSource").AddComponent<AudioSource>();
                audioSource.transform.parent = transform;
                audioData = new AudioData();
                audioData.source = audioSource;
                audioData.source.mute = !SoundAudioActive;
                m_ObjectAudioSourceList.Add(audioData.source);
            } else {
                // A new handle on the freed source, so a handle kept from its last sound stops
                // nothing.
                audioData = new AudioData();
                audioData.source = m_SoundAudioSourceQueue.Dequeue().source;
            }

            audioData.source.clip = clip;
            // The caller's volume is scaled by the global sound volume: 0.5 with SoundAudioVolume
            // 0.8 gives 0.4.
            audioData.source.volume = volume * SoundAudioVolume;
            audioData.source.pitch = pitch;
            audioData.source.loop = loop;
            audioData.source.Play();
            // The extra 0.1 s lets the clip finish before Update stops it, so a 2 s clip is
            // stopped about 2.1 s later.
            audioData.remainTime = loop ? float.MaxValue : clip.length + 0.1f;
            m_UsingAudioSources.Add(audioData);
            // Keep this handle to stop the sound early; once the sound has stopped, StopSound
            // ignores it.
            return audioData;
        }

        public void StopSound(AudioData audioData) {
            // Membership in the in-use list is the only check, so any handle is acted on at most
            // once.
            if (audioData == null || !m_UsingAudioSources.Contains(audioData)) return;
            // Clearing the volume and clip before queueing keeps the freed source silent until
            // PlaySound sets them again.
            audioData.source.volume = 0;
            audioData.source.clip = null;
            audioData.source.Stop();
            m_UsingAudioSources.Remove(audioData);
            m_SoundAudioSourceQueue.Enqueue(audioData);
        }

        /// <summary>
        /// 指定位置播放某个声音
        /// </summary>
        /// <param name="go"></param>
        /// <param name="audioName"></param>
        /// <param name="minDistance"></param>
        /// <param name="maxDistance"></param>
        /// <param name="volume"></param>
        /// <param name="audioClip"></param>
        /// <param name="loop"></param>
        /// <param name="playNow"></param>
        /// <param name="destroyAfterFinished"></param>
        /// <returns></returns>
        public AudioSource NewAudioSource(GameObject go, string audioName, float minDistance, float maxDistance, float volume,
            AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished) {
            // Sources live under a child of go named Sounds, with one grandchild per audioName; an
            // existing grandchild with that name is found and set up again instead of being
            // duplicated.
            var soundsGo = go.transform.Find("Sounds");
            if (soundsGo == null) {
                // 查找不到 则生成一个新的
                soundsGo = new GameObject("Sounds").transform;
                soundsGo.SetParent(go.transform, false);
            }

            Transform transform = soundsGo.transform.Find(audioName);
            if (transform == null) {
                // 查找不到 则生成一个新的
                transform = new GameObject(audioName).transform;
                transform.SetParent(soundsGo, false);
            }
            AudioSource audioSource = GTTools.GET<AudioSource>(transform.gameObject);
            // Position and rotation are copied once from go; after that the source follows go as
            // part of its hierarchy.
            audioSource.transform.position = go.transform.position;
            audioSource.transform.rotation = go.transform.rotation;
            audioSource.minDistance = minDistance;
            audioSource.maxDistance = maxDistance;
            audioSource.volume = volume * SoundAudioVolume;
            audioSource.clip = audioClip;
            audioSource.loop = loop;
            audioSource.dopplerLevel = 0.5f;
            audioSource.mute = !SoundAudioActive;
            // When both distances are zero the source plays as 2D sound (spatialBlend 0); any
            // other pair makes it fully 3D, fading between minDistance and maxDistance.
            if (minDistance == 0 && maxDistance == 0) {
                //立体声设置
                audioSource.spatialBlend = 0;
            } else {
                audioSource.spatialBlend = 1;
            }
            // Without playNow the source is only set up, and the caller starts it later.
            if (playNow) {
                audioSource.playOnAwake = true;
                audioSource.Play();
            } else {
                audioSource.playOnAwake = false;
            }
            // Destruction is scheduled after the clip's length, or at the end of this frame when
            // there is no clip; the list entry left behind is removed by the sound setters once
            // the object is gone.
            if (destroyAfterFinished) {
                if (audioClip) Destroy(transform.gameObject, audioClip.length);
                else Destroy(transform.gameObject);
            }
            m_ObjectAudioSourceList.Add(audioSource);
            return audioSource;
        }

        /// <summary>
        /// 释放某个音源
        /// audioSource.Stop();一般用这个会更好点
        /// </summary>
        /// <param name="audioSource"></param>
        public void DelAudioSource(AudioSource audioSource) {
            // Only unregisters the source from the mute/volume list; the source keeps playing and
            // its object is not destroyed.
            if (audioSource == null) {
                return;
            }
            m_ObjectAudioSourceList.Remove(audioSource);
        }

        /// <summary>
        /// 高通过滤，滤掉低频率部分
        /// </summary>
        /// <param name="source"></param>
        /// <param name="freq"></param>
        /// <param name="level"></param>
        public void NewHighPassFilter(AudioSource source, float freq, int level) {
            if (source == null)
                return;
            // Adds a new filter on every call, so repeated calls stack filters; level is used as
            // the resonance Q.
            var highPassFilter = source.gameObject.AddComponent<AudioHighPassFilter>();
            highPassFilter.cutoffFrequency = freq;
            highPassFilter.highpassResonanceQ = level;
        }

        void Update() {
            // Iterates backwards so indices stay valid while StopSound removes expired entries
            // from this list.
            for (int i = m_UsingAudioSources.Count - 1; i >= 0; --i) {
                AudioData audioData = m_UsingAudioSources[i];
                audioData.remainTime -= Time.deltaTime;
                if (audioData.remainTime <= 0) {
                    StopSound(audioData);
                }
            }
        }
    }
}
