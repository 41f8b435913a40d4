using UnityEngine;

namespace com.ixvoto.menu.common
{
    /// <summary>
    /// The background music, played at the music volume the player chose.
    /// </summary>
    public class BackgroundMusicVolumeControlled : MonoBehaviour
    {
        [SerializeField] private AudioSource musicSource;

        private void Start()
        {
            SetVolume(HQPlayerPrefs.GetMusicVolume());
        }

        public void SetVolume(float volume)
        {
            musicSource.volume = volume;
        }
    }
}
