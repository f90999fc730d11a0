/*
 * The game's sound service, registered in SC. This build has no audio output, so nothing is
 * played: it keeps only the two volumes, which start from the ones the settings panel kept in
 * PlayerPrefs, both 1 on a first run; the music, effect, button, pause and resume calls do nothing.
 */
using UnityEngine;

namespace QUARENEX.Managers
{
    public class SoundManager
    {
        public SoundManager()
        {
            if (!PlayerPrefs.HasKey("music_volume"))
            {
                PlayerPrefs.SetFloat("music_volume", 1);
                PlayerPrefs.SetFloat("sound_volume", 1);
            }
            MusicVolume = PlayerPrefs.GetFloat("music_volume");
            SoundVolume = PlayerPrefs.GetFloat("sound_volume");
        }

        public float MusicVolume { get; set; }
        public float SoundVolume { get; set; }

        public void PlayMusic(string musicName)
        {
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
        }

        public void Resume()
        {
        }
    }
}
