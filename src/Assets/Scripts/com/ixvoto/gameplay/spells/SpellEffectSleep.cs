/*
 * Holds a monster's sleep state and runs its attempt to wake. The server sets the state together
 * with the spell's ID. AttemptBreakSleep later shows a dialog and rolls one die per mind point. It
 * ends the sleep if any die shows 6, then shows the result to every client. Its three one-second
 * pauses make a waiting caller wait about three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using com.ixvoto.gameplay.characters;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// A monster put to sleep: it loses its turns and cannot defend until it rolls a 6 on one of its mind dice.
    /// </summary>
    public class SpellEffectSleep : NetworkBehaviour
    {
        [SyncVar]
        private bool spellActive;

        /// <summary>
        /// Not a SyncVar, so only the server holds it; it reaches clients only through the dialog
        /// RPC.
        /// </summary>
        private string spellId;

        public bool SpellActive => spellActive;

        [Server]
        public void SetSpellActive(bool active, string spellId)
        {
            spellActive = active;
            this.spellId = spellId;
        }

        [Server]
        public IEnumerator AttemptBreakSleep()
        {
            RpcDisplayBreakSpellDialog(spellId);
            yield return new WaitForSeconds(1.0f);

            EnemyMindPoints mindPoints = GetComponent<EnemyMindPoints>();
            // Without EnemyMindPoints, no dice are rolled and the monster cannot wake this way.
            // With 2 mind points, two dice are rolled.
            int diceToRoll = mindPoints == null ? 0 : mindPoints.CalculateMindPoints();
            RpcStartDiceRoll(diceToRoll);
            yield return new WaitForSeconds(1.0f);

            List<int> results = new List<int>();
            for (int i = 0; i < diceToRoll; i++)
            {
                results.Add(Random.Range(1, 7));
            }
            if (results.Contains(6))
            {
                spellActive = false;
            }
            RpcRollResults(results.ToArray(), !spellActive);
            yield return new WaitForSeconds(1.0f);
        }

        [ClientRpc]
        private void RpcDisplayBreakSpellDialog(string spell)
        {
            FindObjectOfType<BreakSpellUI>()?.DisplayDialog(SpellCard.GetFromID(spell), $"{GetComponent<EnemyActor>().EnemyName} rolls to break the sleep spell");
        }

        [ClientRpc]
        private void RpcStartDiceRoll(int diceToRoll)
        {
            FindObjectOfType<BreakSpellUI>()?.StartDiceRoll(diceToRoll);
        }

        [ClientRpc]
        private void RpcRollResults(int[] results, bool spellBroken)
        {
            FindObjectOfType<BreakSpellUI>()?.StopDiceRoll(results, spellBroken ? "Spell Broken" : "Spell NOT Broken");
        }
    }
}
