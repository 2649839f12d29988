using System.Collections.Generic;
using PelviRio;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Background music and sound effects, each on its own AudioSource. The music and sound
    /// switches are the player's settings in UserInfoData and are saved with it.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        private AudioSource m_MusicSource;
        private AudioSource m_SoundSource;
        private AudioType m_BackgroundMusic = AudioType.None;
        private Dictionary<string, AudioClip> m_Clips = new Dictionary<string, AudioClip>();

        public bool IsMusicOpen
        {
            get { return Singleton<UserDataManager>.Instance.UserInfoData.IsMusicOpen; }
        }

        public bool IsAudioOpen
        {
            get { return Singleton<UserDataManager>.Instance.UserInfoData.IsAudioOpen; }
        }

        /// <summary>
        /// Sets up both sources (the user data is loaded by now), then hands on to the next step
        /// of the start-up.
        /// </summary>
        public void Init()
        {
            if (m_MusicSource == null)
            {
                m_MusicSource = gameObject.AddComponent<AudioSource>();
                m_MusicSource.loop = true;
            }
            if (m_SoundSource == null)
            {
                m_SoundSource = gameObject.AddComponent<AudioSource>();
            }
            m_MusicSource.mute = !IsMusicOpen;
            m_SoundSource.mute = !IsAudioOpen;
            Singleton<GameManager>.Instance.InitAudioManagerCallBack();
        }

        #region 音效
        public void Play(AudioType type)
        {
            Play(type.ToString());
        }

        /// <summary>
        /// Plays a sound once, unless sounds are off; callback runs when it has played.
        /// </summary>
        public void Play(string clipName, Callback callback = null)
        {
            AudioClip clip = IsAudioOpen ? GetClip(clipName) : null;
            if (clip != null)
            {
                m_SoundSource.PlayOneShot(clip);
                if (callback != null)
                {
                    Singleton<UnityTimer>.Instance.StartTimer(this, clip.length, callback);
                }
            }
            else if (callback != null)
            {
                callback();
            }
        }

        public void PlayButtonClick()
        {
            Play(AudioType.Audio_ButtonClick);
        }

        public void PlayCharSound(string soundName)
        {
            Play(soundName);
        }
        #endregion

        #region 背景音乐
        public void ChangeBackgroundMusic(AudioType type)
        {
            if (m_BackgroundMusic != type || m_MusicSource.clip == null)
            {
                m_BackgroundMusic = type;
                m_MusicSource.Stop();
                m_MusicSource.clip = GetClip(type.ToString());
            }
            if (IsMusicOpen && !m_MusicSource.isPlaying)
            {
                m_MusicSource.Play();
            }
        }

        /// <summary>
        /// Turns the music off (the setting is saved).
        /// </summary>
        public void PauseBackgroundMusic()
        {
            SetMusicOpen(false);
            m_MusicSource.Pause();
        }

        /// <summary>
        /// Turns the music back on (the setting is saved) and resumes the current piece.
        /// </summary>
        public void Resume()
        {
            SetMusicOpen(true);
            if (m_MusicSource.clip != null)
            {
                m_MusicSource.Play();
            }
        }

        public void CloseAudio()
        {
            SetAudioOpen(false);
        }

        public void OpenAudio()
        {
            SetAudioOpen(true);
        }
        #endregion

        private void SetMusicOpen(bool open)
        {
            Singleton<UserDataManager>.Instance.UserInfoData.IsMusicOpen = open;
            m_MusicSource.mute = !open;
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
        }

        private void SetAudioOpen(bool open)
        {
            Singleton<UserDataManager>.Instance.UserInfoData.IsAudioOpen = open;
            m_SoundSource.mute = !open;
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
        }

        /// <summary>
        /// Clips are loaded once by name and kept; no name (a line without a voice) is no clip.
        /// </summary>
        private AudioClip GetClip(string clipName)
        {
            AudioClip clip = null;
            if (!string.IsNullOrEmpty(clipName) && !m_Clips.TryGetValue(clipName, out clip))
            {
                clip = Singleton<AssetManager>.Instance.LoadAudioClip(clipName);
                if (clip != null)
                {
                    m_Clips[clipName] = clip;
                }
            }
            return clip;
        }
    }
}
