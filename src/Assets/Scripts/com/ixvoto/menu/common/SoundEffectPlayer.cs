using UnityEngine;

namespace com.ixvoto.menu.common
{
    /// <summary>
    /// Plays the game's sound effects at the effects volume the player chose.
    /// </summary>
    public class SoundEffectPlayer : MonoBehaviour
    {
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private AudioClip defaultButtonClick;

        public void PlayAudio(AudioClip clip)
        {
            if (clip == null || audioSource == null)
            {
                return;
            }
            audioSource.PlayOneShot(clip, HQPlayerPrefs.GetEffectsVolume());
        }

        public void PlayDefaultButtonClick()
        {
            PlayAudio(defaultButtonClick);
        }
    }
}
