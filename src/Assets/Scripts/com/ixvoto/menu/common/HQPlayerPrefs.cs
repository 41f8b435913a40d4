/*
 * Reads and writes the music and effects volumes in Unity's PlayerPrefs, returning 1 until a value
 * has been saved. Each setter writes to disk at once.
 */
using UnityEngine;

namespace com.ixvoto.menu.common
{
    /// <summary>
    /// The player's saved preferences: the music and sound effects volumes.
    /// </summary>
    public static class HQPlayerPrefs
    {
        private const string MusicVolumeKey = "MusicVolume";
        private const string EffectsVolumeKey = "EffectsVolume";

        public static float GetMusicVolume()
        {
            // 1 is the loudest AudioSource volume, so a new player starts at full volume.
            return PlayerPrefs.GetFloat(MusicVolumeKey, 1f);
        }

        public static void SetMusicVolume(float volume)
        {
            PlayerPrefs.SetFloat(MusicVolumeKey, volume);
            PlayerPrefs.Save();
        }

        public static float GetEffectsVolume()
        {
            return PlayerPrefs.GetFloat(EffectsVolumeKey, 1f);
        }

        public static void SetEffectsVolume(float volume)
        {
            PlayerPrefs.SetFloat(EffectsVolumeKey, volume);
            PlayerPrefs.Save();
        }
    }
}
