using System.Collections;
using com.ixvoto.menu.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    /// <summary>
    /// Tracks damage taken rather than current health, so Health follows any change in the computed
    /// maximum.
    /// </summary>
    public class CharacterHealth : NetworkBehaviour
    {
        [Tooltip("The maximum health this character can have [Unused if character has a HeroBodyPoints or EnemyBodyPoints component]")]
        [SerializeField] private int maximumHealth;

        [Tooltip("Collection of audio clips to play when taking damage (randomly 1 played per hit point of damage)")]
        [SerializeField] private AudioClip[] damageTakenAudioClips;

        // How much health the character has lost (start at 0 lost; mirrors syncs this value to all client instances)
        [SyncVar]
        private int healthLost;

        private HeroBodyPoints heroBodyPointsComp;
        private EnemyBodyPoints enemyBodyPointsComp;

        private void Awake()
        {
            // HeroBodyPoints is only available for hero characters
            heroBodyPointsComp = GetComponent<HeroBodyPoints>();

            // EnemyBodyPoints is only available for enemy characters
            enemyBodyPointsComp = GetComponent<EnemyBodyPoints>();
        }

        /// <summary>
        /// Example: max 10 and healthLost 3 give 7; if modifiers raise max to 12, Health reads 9
        /// with no resync.
        /// </summary>
        public int Health => GetMaximumHealth() - healthLost;

        /// <summary>
        /// Sets health with no sound or notification. With max 10: 7 gives healthLost 3, 12 clamps
        /// to 0, -3 clamps to 10.
        /// </summary>
        [Server]
        public void ServerSetHealthInstant(int health)
        {
            int maxHealth = GetMaximumHealth();
            int newHealthLost = maxHealth - health;
            healthLost = Mathf.Clamp(newHealthLost, 0, maxHealth);
        }

        /// <summary>
        /// Negative healthChange is damage. Run this as a coroutine: each IHealthUpdateAware
        /// handler is awaited before the next one starts.
        /// </summary>
        [Server]
        public IEnumerator AdjustHealth(int healthChange)
        {
            var maxHealth = GetMaximumHealth();
            var prevHealthLost = healthLost;

            // Clamped to 0..max, so overkill and overhealing are cut off, and handlers get the
            // clamped change.
            var newHealthLost = prevHealthLost - healthChange;
            healthLost = Mathf.Clamp(newHealthLost, 0, maxHealth);

            // Notify all clients of the change
            NotifyUserHealthChanged(prevHealthLost - healthLost);

            // Notify this player's components of change if other than initial spawn with no damage
            if (healthLost != prevHealthLost)
            {
                // Get list of components to notify
                var notifyList = GetComponents<IHealthUpdateAware>();

                // Notify components that health changed
                foreach (var notifyItem in notifyList)
                {
                    yield return notifyItem.HealthUpdated(prevHealthLost - healthLost, Health);
                }
            }
        }

        [Server]
        private void NotifyUserHealthChanged(int healthChange)
        {
            RpcNotifyUserHealthChanged(healthChange);
        }

        [ClientRpc]
        private void RpcNotifyUserHealthChanged(int healthChange)
        {
            StartCoroutine(RunClientHealthChanged(healthChange));
        }

        [Client]
        private IEnumerator RunClientHealthChanged(int healthChange)
        {
            var soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();
            if (soundEffectPlayer == null)
            {
                yield break;
            }
            // Only damage plays clips, one per point lost, 0.25 s apart in real time; healing or
            // no change plays none.
            for (int i = 0; i < -healthChange; ++i)
            {
                soundEffectPlayer.PlayAudio(damageTakenAudioClips[Random.Range(0, damageTakenAudioClips.Length)]);
                yield return new WaitForSecondsRealtime(0.25f);
            }
        }

        private int GetMaximumHealth()
        {
            // HeroBodyPoints is only available for hero characters
            if (heroBodyPointsComp != null)
            {
                return heroBodyPointsComp.CalculateBodyPoints();
            }
            // EnemyBodyPoints is only available for enemy characters
            if (enemyBodyPointsComp != null)
            {
                return enemyBodyPointsComp.CalculateBodyPoints();
            }

            // Fallback to keep existing behavior unchanged if component not present (should not happen)
            return maximumHealth;
        }

    }
}
