using System.Collections;
using System.Collections.Generic;
using com.ixvoto.menu.common;
using UnityEngine;

namespace com.ixvoto.gameplay.ui
{
    /// <summary>
    /// Shows combat dice results by picking dice at random from the pool and stopping each on the
    /// face for its result.
    /// </summary>
    public class AttackDiceRollerUI : MonoBehaviour
    {

        /// <summary>
        /// references to the dice used to display a roll
        /// </summary>
        [SerializeField] private DieRoller6Sided[] dice;

        
        [SerializeField] private float diceRollDelay = 1f;

        [SerializeField] private AudioClip diceRollAudio;
        [SerializeField] private AudioClip diceShakeAudio;

        /// <summary>
        /// Dice used by the current roll, in the same order as the results array.
        /// </summary>
        private List<DieRoller6Sided> activeDice = new List<DieRoller6Sided>();

        SoundEffectPlayer soundEffects;

        private void Awake()
        {
            soundEffects = FindObjectOfType<SoundEffectPlayer>();
        }
        

        public void DisableAllDice()
        {
            // disable the dice so we can run the animations when needed
            foreach (DieRoller6Sided die in dice)
            {
                die.gameObject.SetActive(false);
            }
        }

        public IEnumerator DisplayRoll(CombatDie.Faces[] results)
        {
            // hide all of the dice
            SetAllDiceState(false);

            // A pool of indexes, so each die is drawn at most once per roll.
            List<int> diceIndexes = new List<int>();

            for (int i = 0; i < dice.Length; i++)
            {
                diceIndexes.Add(i);
            }

            activeDice.Clear();


            // select dice random to display the results
            for (int i = 0; i < results.Length; i++)
            {
                // Random.Range with ints excludes the upper bound, so the index is always inside
                // the remaining pool.
                int randomIndex = Random.Range(0, diceIndexes.Count);
                activeDice.Add(dice[diceIndexes[randomIndex]]);
                diceIndexes.RemoveAt(randomIndex);
            }


            // activate the dice
            foreach (DieRoller6Sided die in activeDice)
            {
                die.gameObject.SetActive(true);
                die.StartRolling();
            }

            soundEffects.PlayAudio(diceShakeAudio);

            // The dice spin for diceRollDelay seconds before landing, between the shake and roll
            // sounds.
            yield return new WaitForSeconds(diceRollDelay);

            soundEffects.PlayAudio(diceRollAudio);


            // only show the results if there is a die for every result
            if (activeDice.Count == results.Length)
            {
                for (int i = 0; i < activeDice.Count; i++)
                {
                    DieRoller6Sided die = activeDice[i];

                    // results[i] pairs with activeDice[i]. Skull lands on 4, BlackShield on 1 and
                    // WhiteShield on 2. Any other face value gets no StopDie call.
                    switch (results[i])
                    {
                        case CombatDie.Faces.Skull:
                            die.StopDie(4);
                            break;
                        case CombatDie.Faces.BlackShield:
                            die.StopDie(1);
                            break;
                        case CombatDie.Faces.WhiteShield:
                            die.StopDie(2);
                            break;
                    }

                }
            }           
        }

        // used internally for the dty state of the sprites
        // this prevents us accidentally appearing to show the wrong roll while the animation is playing -- as the roll results are computed, but we dont want to show them until all
        //  animations have been performed
        private void SetAllDiceState(bool state)
        {
            // disable the dice so we can run the animations when needed
            foreach (DieRoller6Sided die in dice)
            {
                die.gameObject.SetActive(state);
            }
        }
    }
}
