/*
 * Shows a movement roll. StartDiceRoll shows and spins as many dice as asked for. StopDiceRoll
 * sets each die to its result, shows the sum and hides the panel after displayTimeAfterRoll
 * seconds.
 */
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;

namespace com.ixvoto.gameplay.ui
{
    /// <summary>
    /// Shows the movement dice rolling, then what they rolled.
    /// </summary>
    public class MovementDiceRollUI : MonoBehaviour
    {
        [SerializeField] private GameObject diceRollPanel;
        [SerializeField] private DieRoller6Sided[] dice;
        [SerializeField] private TMP_Text rollResultText;
        [SerializeField] private float displayTimeAfterRoll = 2f;

        private void Awake()
        {
            diceRollPanel.SetActive(false);
        }

        public void StartDiceRoll(int diceCount)
        {
            // Stops a pending close from an earlier roll, so it cannot hide this one early.
            StopAllCoroutines();
            rollResultText.text = string.Empty;
            diceRollPanel.SetActive(true);
            for (int i = 0; i < dice.Length; i++)
            {
                dice[i].gameObject.SetActive(i < diceCount);
                if (i < diceCount)
                {
                    dice[i].StartRolling();
                }
            }
        }

        public void StopDiceRoll(int[] diceOutcome)
        {
            // Results beyond the number of dice objects still count toward the sum. With results 3
            // and 5, the text reads Rolled 8.
            for (int i = 0; i < diceOutcome.Length && i < dice.Length; i++)
            {
                dice[i].StopDie(diceOutcome[i]);
            }
            rollResultText.text = $"Rolled {diceOutcome.Sum()}";
            StartCoroutine(CloseAfterDelay());
        }

        private IEnumerator CloseAfterDelay()
        {
            yield return new WaitForSeconds(displayTimeAfterRoll);
            diceRollPanel.SetActive(false);
        }
    }
}
