using System.Collections;
using System.Collections.Generic;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using Mirror;
using UnityEngine;
using Random = UnityEngine.Random;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// This behaviour represents the current Sleep spell effect on a Hero, and is used to stop calculate the effects
    /// of the sleep spell on different player turn actions.
    ///
    /// This component will be added / removed from the hero game object at runtime when the sleep spell is cast.
    /// </summary>
    public class HeroSpellEffectSleep : NetworkBehaviour, IHeroAttackDiceModifier,
        IHeroDefendDiceModifier, IHeroMovementDiceModifier
    {
        /// <summary>
        /// Synced so clients read the same state through SpellActive; only the server writes it.
        /// </summary>
        [SyncVar] private bool spellActive;

        private HeroMindPoints heroMindPointsComp;

        private void Awake()
        {
            heroMindPointsComp = GetComponent<HeroMindPoints>();
        }

        public bool SpellActive => spellActive;

        [Server]
        public void SetSpellActive(bool state)
        {
            spellActive = state;
        }

        private void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable so the static event holds no stale handler.
            TurnManager.ServerTurnStarted += TurnManager_ServerTurnStarted;
        }

        private void OnDisable()
        {
            TurnManager.ServerTurnStarted -= TurnManager_ServerTurnStarted;
        }

        [Server]
        private void TurnManager_ServerTurnStarted(TurnManager.GameTurn obj)
        {
            if (!spellActive)
            {
                return;
            }

            // Only this hero's own player turn starts a break attempt.
            if (obj.IsPlayerTurn && obj.HeroGameObject == gameObject)
            {
                StartCoroutine(AttemptBreakSpell(true));
            }
        }

        /// <summary>
        /// Attempts to break spell via a dice roll. On failure the hero's turn is ended.
        /// Note: server only
        /// </summary>
        [Server]
        public IEnumerator AttemptBreakSpell(bool endTurnOnFail = false)
        {
            // Clients look the card up by this ID to fill in the dialog.
            RpcDisplayBreakSpellDialog("9336f938-8116-412e-ad1e-ad2b90490021");
            yield return new WaitForSeconds(3.0f);

            // Start dice roll
            int diceToRoll = 1;
            // Without HeroMindPoints one die is rolled. Otherwise mind points are used, capped at
            // 9; 12 mind points roll 9 dice. Zero or fewer roll nothing, which counts as a
            // failure.
            if (heroMindPointsComp != null)
            {
                diceToRoll = heroMindPointsComp.CalculateMindPoints();
                diceToRoll = Mathf.Min(diceToRoll, 9);
            }
            
            RpcStartDiceRoll(diceToRoll);
            yield return new WaitForSeconds(1.0f);
            
            // calculate dice rolls, and send results to client to display, and complete dice roll
            var results = new List<int>();
            for (int i = 0; i < diceToRoll; ++i)
            {
                results.Add(GetDieRoll());
            }
            // The dice are rolled on the server and only the faces are sent, so every client shows
            // the same result.
            RpcRollResults(results.ToArray(), results.Contains(6));

            // A single 6 among the dice is enough.
            if (results.Contains(6))
            {
                // If 6 was rolled, then remove spell and continue to the rest of the turn.
                spellActive = false;
                // The flag is cleared before this wait, so the zeroed dice modifiers stop applying
                // at once.
                yield return new WaitForSeconds(1.0f);
               BreakSpellEventCreator.BreakSpell(gameObject);
            }
            else
            {
                // If 6 was NOT rolled, then break out of the turn without doing anything
                var turnManager = FindObjectOfType<TurnManager>();
                // If no TurnManager is found, a failed roll leaves the turn running.
                if (turnManager != null)
                {
                    turnManager.EndHeroTurn(gameObject);
                }
            }

            // Realtime wait, so it is unaffected by Time.timeScale.
            yield return new WaitForSecondsRealtime(2.0f);
        }
        
        [ClientRpc]
        private void RpcRollResults(int[] results, bool spellBroken)
        {
            var breakSpellUI = FindObjectOfType<BreakSpellUI>();
            if (breakSpellUI == null)
            {
                return;
            }

            breakSpellUI.StopDiceRoll(results, spellBroken ? "Spell Broken" : "Spell NOT Broken");
        }

        private static int GetDieRoll()
        {
            // The int overload of Random.Range excludes the upper bound, so this returns 1 to 6.
            return Random.Range(1, 7);
        }

        [ClientRpc]
        private void RpcStartDiceRoll(int diceToRoll)
        {
            var breakSpellUI = FindObjectOfType<BreakSpellUI>();
            if (breakSpellUI == null)
            {
                return;
            }
            
            breakSpellUI.StartDiceRoll(diceToRoll);
        }

        [ClientRpc]
        private void RpcDisplayBreakSpellDialog(string spellId)
        {
            var breakSpellUI = FindObjectOfType<BreakSpellUI>();
            if (breakSpellUI == null)
            {
                return;
            }
            
            breakSpellUI.DisplayDialog(SpellCard.GetFromID(spellId), "Roll to break sleep spell");
        }

        #region IHeroAttackDiceModifier Interface Functions

        /// <summary>
        /// Only the final phase is changed, so a sleeping hero ends with zero attack dice whatever
        /// earlier buffs gave. These modifiers never report a buff or debuff.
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
                // Reduce the dice to 0
                currentDice = 0;
            }            
            return currentDice;
        }

        #endregion

        #region IHeroMovementDiceModifier Interface Functions

        /// <summary>
        /// Same rule for movement: the final phase leaves zero dice.
        /// </summary>
        int IHeroMovementDiceModifier.GetModifiedMovementDice(int updatePhase, int currentDice, GameObject hero)
        {
            if (!spellActive)
            {
                return currentDice;
            }
            
            if (updatePhase == HeroMovementDice.MOVEMENT_DICE_MODIFIER_PHASE_FINAL)
            {
                // Reduce the dice to 0
                currentDice = 0;
            }

            return currentDice;
        }

        #endregion

        #region IHeroDefendDiceModifier Interface Functions

        /// <summary>
        /// Same rule for defence: the final phase leaves zero dice.
        /// </summary>
        int IHeroDefendDiceModifier.GetModifiedDefendDice(int updatePhase, int currentDice, GameObject hero,
            GameObject enemy, out bool isBuffed, out bool isDebuffed)
        {
            isBuffed = false;
            isDebuffed = false;
            
            if (!spellActive)
            {
                return currentDice;
            }
            
            if (updatePhase == HeroDefendDice.DEFEND_DICE_MODIFIER_PHASE_FINAL)
            {
                // Reduce the dice to 0
                currentDice = 0;
            }
            return currentDice;
        }

        #endregion
    }
}
