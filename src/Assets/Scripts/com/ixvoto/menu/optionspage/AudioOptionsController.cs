/*
 * Keeps two volume sliders in step with the saved music and effects volumes. Start loads the
 * stored values into the sliders. Each frame after that, any slider change is written back to
 * HQPlayerPrefs, and music changes also go to a background music object found in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.menu.optionspage
{
    public class AudioOptionsController : MonoBehaviour
    {
        [SerializeField] private Slider musicVolumeSlider;
        [SerializeField] private Slider effectsVolumeSlider;

        /// <summary>
        /// A slider's value never equals infinity, so the first Update saves both values and
        /// applies the music volume once.
        /// </summary>
        private float lastBackgroundMusicValue = Mathf.Infinity;
        private float lastEffectsValue = Mathf.Infinity;

        private com.ixvoto.menu.common.BackgroundMusicVolumeControlled backgroundMusic;

        private void Awake()
        {
            // If the scene has no such object, this stays null and music changes are only saved.
            backgroundMusic = FindObjectOfType<com.ixvoto.menu.common.BackgroundMusicVolumeControlled>();
        }
        private void Start()
        {
            musicVolumeSlider.value = com.ixvoto.menu.common.HQPlayerPrefs.GetMusicVolume();
            effectsVolumeSlider.value = com.ixvoto.menu.common.HQPlayerPrefs.GetEffectsVolume();
        }

        private void Update()
        {
            CheckMusicVolumeSlider();
            CheckEffectsVolumeSlider();
        }

        private void CheckEffectsVolumeSlider()
        {
            // This is an exact float comparison, so even a tiny slider change triggers a save.
            if (effectsVolumeSlider.value != lastEffectsValue)
            {
                lastEffectsValue = effectsVolumeSlider.value;
                com.ixvoto.menu.common.HQPlayerPrefs.SetEffectsVolume(lastEffectsValue);
            }
        }

        private void CheckMusicVolumeSlider()
        {
            if (musicVolumeSlider.value != lastBackgroundMusicValue)
            {
                lastBackgroundMusicValue = musicVolumeSlider.value;
                com.ixvoto.menu.common.HQPlayerPrefs.SetMusicVolume(lastBackgroundMusicValue);

                if (backgroundMusic != null)
                {
                    backgroundMusic.SetVolume(lastBackgroundMusicValue);
                }
            }
        }
    }
}
