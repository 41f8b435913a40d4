/*
 * A spell-card dialog that also animates a roll of six-sided dice. It starts hidden. DisplayDialog
 * fills in the card, shows the panel with every die hidden and locks the close button.
 * StartDiceRoll then picks a random set of distinct dice from the serialized pool and starts them
 * spinning, and StopDiceRoll lands each chosen die on its given face, unlocks the button and shows
 * the outcome text. The activeDice list links the two roll calls, so StartDiceRoll must come
 * first.
 */
using System.Collections.Generic;
using com.ixvoto.menu.common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace com.ixvoto.gameplay.spells
{
    public class SpellAttackWithMovementDiceDefenseUI : MonoBehaviour
    {
        [SerializeField] private TMP_Text headerText;
        [SerializeField] private Image spellImage;
        [SerializeField] private TMP_Text descriptionText;
        [SerializeField] private Button closeButton;

        [SerializeField] private TMP_Text rollResultsText;
        [SerializeField] private DieRoller6Sided[] dice;

        [SerializeField] private AudioClip diceShaking;
        [SerializeField] private AudioClip diceRoll;
        
        private SoundEffectPlayer soundEffectPlayer;
        private List<DieRoller6Sided> activeDice = new List<DieRoller6Sided>();

        private void Awake()
        {
            soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();

            rollResultsText.text = string.Empty;
            
            CloseDialog();
        }

        public void CloseDialog()
        {
            rollResultsText.text = string.Empty;
            // Only the direct children are hidden or shown, so this component's own object keeps
            // its active state.
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }

        public void DisplayDialog(SpellCard spell)
        {
            headerText.text = spell.GetTitleText();
            spellImage.sprite = spell.GetSpellImage();
            descriptionText.text = spell.GetDescription();
            
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(true);
            }
            
            // Every die stays hidden until StartDiceRoll chooses which ones to show.
            SetAllDiceState(false);
            // The close button stays non-interactable until StopDiceRoll delivers the results.
            closeButton.interactable = false;
            rollResultsText.text = string.Empty;
        }

        public void StartDiceRoll(int diceCount)
        {
            soundEffectPlayer.PlayAudio(diceShaking);

            SetAllDiceState(false);
            // This is a pool of indices into dice, and each pick is removed so no die is chosen
            // twice. With 4 dice and diceCount 2, Random.Range(0, 4) might give 2, which leaves
            // [0, 1, 3] for the next Range(0, 3). diceCount must not exceed dice.Length: once the
            // pool is empty, indexing it throws.
            var availableDice = new List<int>();
            for (int i = 0; i < dice.Length; ++i)
            {
                availableDice.Add(i);
            }

            // Clearing drops the dice from any previous roll, so activeDice holds only this roll's
            // dice.
            activeDice.Clear();
            for (int i = 0; i < diceCount; ++i)
            {
                int diceIndex = Random.Range(0, availableDice.Count);
                activeDice.Add(dice[availableDice[diceIndex]]);
                availableDice.RemoveAt(diceIndex);
            }
            
            foreach (var die in activeDice)
            {
                die.gameObject.SetActive(true);
                die.StartRolling();
            }
        }

        public void StopDiceRoll(int[] diceOutcome, string outcomeText)
        {
            // The number of results must match the number of dice started. On a mismatch,
            // including a call with no prior StartDiceRoll, nothing changes and the close button
            // stays locked.
            if (diceOutcome.Length != activeDice.Count)
            {
                return;
            }

            soundEffectPlayer.PlayAudio(diceRoll);
            for (int i = 0; i < diceOutcome.Length; ++i)
            {
                var outcome = diceOutcome[i];
                // Result i goes to the i-th randomly chosen die, so the results land on random
                // positions in the pool.
                activeDice[i].StopDie(outcome);
            }

            closeButton.interactable = true;
            rollResultsText.text = outcomeText;
        }

        private void SetAllDiceState(bool state)
        {
            foreach (var die in dice)
            {
                die.gameObject.SetActive(state);
            }
        }
    }
}
