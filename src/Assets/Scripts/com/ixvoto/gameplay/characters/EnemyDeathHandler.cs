/*
 * Reacts to health updates from CharacterHealth. Once final health is zero or below, it plays a
 * death sound on all clients and destroys the networked enemy on the server one second later.
 */
using System.Collections;
using com.ixvoto.menu.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class EnemyDeathHandler : NetworkBehaviour, IHealthUpdateAware
    {
        [SerializeField]
        private AudioClip enemyDeath;

        IEnumerator IHealthUpdateAware.HealthUpdated(int healthChange, int healthFinal)
        {
            // We effectively died
            if (healthFinal <= 0)
            {
                // Play a death
                RpcPlayDeathAudio();

                // Wait before actually deleting even though we're dead
                Invoke("Die", 1.0f);
            } 

            // Returns without yielding, so the caller's notification loop moves straight on.
            yield break;
        }

        [ClientRpc]
        private void RpcPlayDeathAudio()
        {
            var soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();
            if (soundEffectPlayer != null && enemyDeath != null)
            {
                soundEffectPlayer.PlayAudio(enemyDeath);
            }
        }

        /// <summary>
        /// Runs through Invoke, which finds the method by its name string, so renaming Die breaks
        /// the delayed call.
        /// </summary>
        [Server]
        private void Die()
        {
            NetworkServer.Destroy(gameObject);
        }
    }
}
