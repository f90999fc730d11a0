/*
 * The game's sound service, registered in SC. This build has no audio output, so nothing is
 * played: it keeps the music track last asked for, the two volumes and whether sound is paused
 * (for an ad), and the button and effect calls do nothing. The volumes start from the ones the
 * settings panel kept in PlayerPrefs.
 */
using UnityEngine;

namespace QUARENEX.Managers
{
    public class SoundManager
    {
        public SoundManager()
        {
            MusicVolume = PlayerPrefs.GetFloat("music_volume");
            SoundVolume = PlayerPrefs.GetFloat("sound_volume");
        }

        public string CurrentMusic { get; private set; }
        public float MusicVolume { get; set; }
        public float SoundVolume { get; set; }
        public bool IsPaused { get; private set; }

        public void PlayMusic(string musicName)
        {
            CurrentMusic = musicName;
        }

        public void Play(string soundName)
        {
        }

        public void PlayButtonGeneral()
        {
        }

        public void PlayButtonClose()
        {
        }

        public void PlayButtonCollect()
        {
        }

        public void Pause()
        {
            IsPaused = true;
        }

        public void Resume()
        {
            IsPaused = false;
        }
    }
}
