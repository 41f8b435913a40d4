/*
 * Animates a combat dice roll. DisplayRoll runs as a coroutine: it hides every die, then picks one
 * distinct die object at random for each result. It starts those dice spinning with a shake sound,
 * waits diceRollDelay seconds and plays the roll sound. Finally it stops each die on the side
 * matching its result. The sound player is looked up once in Awake, so DisplayRoll relies on Awake
 * having run and on a SoundEffectPlayer being in the scene.
 */
using com.ixvoto.menu.common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.ixvoto.gameplay.combat
{
    public class AttackDiceRollerUI : MonoBehaviour
    {
        /// <summary>
        /// Pool the roll draws from without reuse, so it needs at least as many dice as there are
        /// results.
        /// </summary>
        [SerializeField] private DieRoller6Sided[] dice;
        [SerializeField] private AudioClip diceRollAudio;
        [SerializeField] private AudioClip diceShakeAudio;
        [SerializeField] private float diceRollDelay = 1f;
        /// <summary>
        /// Dice chosen for the current roll, in result order: activeDice[i] shows results[i] when
        /// the dice are stopped below.
        /// </summary>
        private List<DieRoller6Sided> activeDice = new List<DieRoller6Sided>();
        private SoundEffectPlayer soundEffects;

        private void Awake()
        {
            soundEffects = FindObjectOfType<SoundEffectPlayer>();
        }

        public void DisableAllDice()
        {
            foreach (DieRoller6Sided die in dice)
            {
                die.gameObject.SetActive(false);
            }
        }

        public IEnumerator DisplayRoll(CombatDie.Faces[] results)
        {
            SetAllDiceState(false);
            // Choose which dice to show
            List<int> diceToChoose = new List<int>();
            // Holds the die indices not yet drawn. Removing each pick keeps every result on a
            // different die; with 5 dice and 3 results, the draws come from 5, then 4, then 3
            // remaining indices.
            for (int i = 0; i < dice.Length; i++)
            {
                diceToChoose.Add(i);
            }
            activeDice.Clear();
            for (int i = 0; i < results.Length; i++)
            {
                // The integer overload of Random.Range excludes its upper bound, so choice is
                // always a valid index into diceToChoose.
                int choice = UnityEngine.Random.Range(0, diceToChoose.Count);
                activeDice.Add(dice[diceToChoose[choice]]);
                diceToChoose.RemoveAt(choice);
            }
            // Start die rolling
            foreach (DieRoller6Sided die in activeDice)
            {
                die.gameObject.SetActive(true);
                die.StartRolling();
            }
            // With an empty results array no die is active, so there is no sound and no wait, and
            // the coroutine ends at once.
            if (activeDice.Count > 0)
            {
                soundEffects.PlayAudio(diceShakeAudio);
                yield return new WaitForSeconds(diceRollDelay);
                soundEffects.PlayAudio(diceRollAudio);
            }
            if (activeDice.Count == results.Length)
            {
                // Stop dice
                for (int i = 0; i < activeDice.Count; i++)
                {
                    DieRoller6Sided roller = activeDice[i];
                    // StopDie receives the side number of the die model that shows each face;
                    // results with any other face get no StopDie call here.
                    switch (results[i])
                    {
                        case CombatDie.Faces.BlackShield:
                            roller.StopDie(1);
                            break;
                        case CombatDie.Faces.WhiteShield:
                            roller.StopDie(2);
                            break;
                        case CombatDie.Faces.Skull:
                            roller.StopDie(4);
                            break;
                    }
                }
            }
        }

        private void SetAllDiceState(bool state)
        {
            foreach (DieRoller6Sided die in dice)
            {
                die.gameObject.SetActive(state);
            }
        }
    }
}
