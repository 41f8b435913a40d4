/*
 * Dialog for a spell-breaking roll, driven in order. DisplayDialog opens the panel with the spell
 * title and message and hides the close button. StartDiceRoll shows and spins the first N dice,
 * StopDiceRoll stops them on the given results and reveals the close button, and CloseClicked
 * hides the panel. The panel starts hidden.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// Shows a roll to break a spell: the spell, the dice rolled and whether the spell is broken.
    /// </summary>
    public class BreakSpellUI : MonoBehaviour
    {
        [SerializeField] private GameObject breakSpellPanel;
        [SerializeField] private TMP_Text headerText;
        [SerializeField] private TMP_Text messageText;
        [SerializeField] private TMP_Text rollResultsText;
        [SerializeField] private DieRoller6Sided[] dice;
        [SerializeField] private Button closeButton;

        /// <summary>
        /// The dice of the current roll; StopDiceRoll matches results to these by position.
        /// </summary>
        private readonly List<DieRoller6Sided> activeDice = new List<DieRoller6Sided>();

        private void Awake()
        {
            CloseClicked();
        }

        public void DisplayDialog(SpellCard spell, string message)
        {
            headerText.text = spell == null ? string.Empty : spell.GetTitleText();
            messageText.text = message;
            rollResultsText.text = string.Empty;
            closeButton.gameObject.SetActive(false);
            breakSpellPanel.SetActive(true);
        }

        public void StartDiceRoll(int diceToRoll)
        {
            activeDice.Clear();
            // Asking for more dice than exist gives all of them, so Take(5) on 3 dice yields 3;
            // zero or a negative count yields none.
            activeDice.AddRange(dice.Take(diceToRoll));
            foreach (DieRoller6Sided die in dice)
            {
                die.gameObject.SetActive(activeDice.Contains(die));
            }
            foreach (DieRoller6Sided die in activeDice)
            {
                die.StartRolling();
            }
        }

        public void StopDiceRoll(int[] results, string message)
        {
            // Stops only as many dice as there are both results and active dice: 3 results on 2
            // dice stop both dice and skip the third result.
            for (int i = 0; i < results.Length && i < activeDice.Count; i++)
            {
                activeDice[i].StopDie(results[i]);
            }
            // For example, results {4, 6} give "Rolled 4, 6: " followed by the message; every
            // result is listed, even one with no die.
            rollResultsText.text = $"Rolled {string.Join(", ", results)}: {message}";
            closeButton.gameObject.SetActive(true);
        }

        public void CloseClicked()
        {
            breakSpellPanel.SetActive(false);
        }
    }
}
