/*
 * Fear spell on a hero: while the server-set, network-synced spellActive flag is on, the hero's
 * attack dice are forced to 1 in the final modifier phase. At the start of each of this hero's
 * player turns the server runs a break attempt. It rolls dice equal to the hero's mind points and
 * uses RPCs to have every client show the break-spell dialog, animate the roll and show the
 * result. Any 6 clears the flag and raises a break-spell event for this hero.
 */
using System.Collections;
using System.Collections.Generic;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    public class HeroSpellEffectFear : NetworkBehaviour, IHeroAttackDiceModifier
    {
        /// <summary>
        /// Written on the server and replicated by Mirror, so clients read the server's value
        /// through SpellActive and the dice modifier.
        /// </summary>
        [SyncVar] private bool spellActive;

        private HeroMindPoints heroMindPointsComp;

        private void Awake()
        {
            // May be null; AttemptBreakSpell then falls back to a single die.
            heroMindPointsComp = GetComponent<HeroMindPoints>();
        }

        public bool SpellActive => spellActive;

        [Server]
        public void SetSpellActive(bool state)
        {
            spellActive = state;
        }

        /// <summary>
        /// Adding the handler here and removing it in OnDisable stops the static event from calling
        /// this component once it is disabled or destroyed.
        /// </summary>
        private void OnEnable()
        {
            TurnManager.ServerTurnStarted += TurnManager_ServerTurnStarted;
        }

        private void OnDisable()
        {
            TurnManager.ServerTurnStarted -= TurnManager_ServerTurnStarted;
        }

        [Server]
        private void TurnManager_ServerTurnStarted(TurnManager.GameTurn obj)
        {
            if(!spellActive) {
                return;
            }

            // The event fires for every turn, so the attempt starts only on a player turn that
            // belongs to this exact hero object.
            if (obj.IsPlayerTurn && obj.HeroGameObject == gameObject) 
            {
                StartCoroutine(AttemptBreakSpell());
            }
        }

        [Server]
        private IEnumerator AttemptBreakSpell()
        {
            RpcDisplayBreakSpellDialog(SpellCard.FearSpellCardId);

            // add some delay
            yield return new WaitForSeconds(3);

            // Dice count is the hero's mind points capped at HeroActor.MaxAttackDice, or 1 without
            // HeroMindPoints; for example 4 mind points under a cap of 3 give 3 dice.
            var mindDice = 1;
            if (heroMindPointsComp != null)
            {
                mindDice = heroMindPointsComp.CalculateMindPoints();
                mindDice = Mathf.Min(mindDice, HeroActor.MaxAttackDice);
            }

            RpcStartDiceRoll(mindDice);
        
            // add some delay
            yield return new WaitForSeconds(1);

            var results = new List<int>();
            for(int i=0; i < mindDice; i++)
            {
                // Random.Range with int arguments excludes its upper bound, so each die is 1 to 6.
                results.Add(GetDieRoll());
            }

            // Clients get every roll plus the outcome; for example rolls 2, 6 and 4 break the
            // spell because one die shows 6.
            RpcRollResults(results.ToArray(), results.Contains(6));
        
            // add some delay
            if(results.Contains(6))
            {
                // Cleared before the wait so the flag is already off when the break event is
                // raised.
                spellActive = false;

                yield return new WaitForSeconds(1);

                BreakSpellEventCreator.BreakSpell(gameObject);
            }

            yield return new WaitForSecondsRealtime(2);
        }

        [ClientRpc]
        private void RpcRollResults(int[] results, bool spellBroken)
        {
            // Each RPC looks up the BreakSpellUI in the client's scene and does nothing when there
            // is none.
            var breakSpellController = FindObjectOfType<BreakSpellUI>();
            if (breakSpellController == null)
            {
                return;
            }

            breakSpellController.StopDiceRoll(results, spellBroken? "Spell Broken" : "Spell NOT Broken");
        }

        private static int GetDieRoll()
        {
            return Random.Range(1, 7);
        }

        [ClientRpc]
        private void RpcStartDiceRoll(int diceToRoll)
        {
            var breakSpellController = FindObjectOfType<BreakSpellUI>();
            if (breakSpellController == null)
            {
                return;
            }

            breakSpellController.StartDiceRoll(diceToRoll);
        }

        [ClientRpc]
        private void RpcDisplayBreakSpellDialog(string spellId)
        {
            var breakSpellController = FindObjectOfType<BreakSpellUI>();
            if (breakSpellController == null)
            {
                return;
            }

            breakSpellController.DisplayDialog(SpellCard.GetFromID(spellId), "Roll to break fear spell");
        }
        
        /// <summary>
        /// Only the final modifier phase is changed: while the spell is active any dice count there
        /// becomes 1, so 4 dice become 1; other phases and an inactive spell pass currentDice
        /// through, and both out flags are always false.
        /// </summary>
        int IHeroAttackDiceModifier.GetModifiedAttackDice(int updatePhase, int currentDice, GameObject hero, GameObject enemy, out bool isBuffed, out bool isDebuffed)
        {
            isBuffed = false;
            isDebuffed = false;

            if (!spellActive)
            {
                return currentDice;
            }

            if (updatePhase == HeroAttackDice.ATTACK_DICE_MODIFIER_PHASE_FINAL)
            {
                currentDice = 1;
            }

            return currentDice;
        }
    }
}
