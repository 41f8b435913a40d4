/*
 * A variant of the falling-block trap dialog that shows a single numeric result on its own
 * six-sided dice instead of a combat dice roller. The open, roll and close flow matches the other
 * dialog. StartTripTrap stores the trap and hero and shows the roll button only to the
 * authoritative client. RollClicked sends the Quest13 request through the hero's
 * FallingRockTrapUiProxy. RollDiceForDamage plays the dice animation and then offers the close
 * button.
 */
using System.Collections;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.combat;
using com.ixvoto.menu.common;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.traps
{
    public class FallingBlockTrapDisplayUIQuest13 : MonoBehaviour
    {
        [Tooltip("Game Object of the attack dice to be enabled when rolling")] [SerializeField]
        private GameObject AttackDiceGameObject;

        [Tooltip("Game Object of the UI to be enabled when rolling")] [SerializeField]
        private GameObject UIGameObject;

        [Header("Button Controls")] [Tooltip("Button which, when clicked, causes a dice roll")] [SerializeField]
        private Button rollButton;

        [Tooltip("Button which, when clicked, closes the UI")] [SerializeField]
        private Button closeButton;

        /// <summary>
        /// Every die in this array is given the same result when it stops.
        /// </summary>
        [SerializeField] private DieRoller6Sided[] dice;

        [SerializeField] private AudioClip diceRollAudio;
        [SerializeField] private AudioClip diceShakeAudio;
        [SerializeField] private float diceRollDelay = 1f;

        private SoundEffectPlayer soundEffects;
        private HeroActor heroActor;
        private GameObject fallingBlockTrapGameObject;

        void Awake()
        {
            soundEffects = FindObjectOfType<SoundEffectPlayer>();

            // Make sure all controls are off
            SetAllControlDisplayState(false);
        }

        private void SetAllControlDisplayState(bool newState)
        {
            AttackDiceGameObject.SetActive(newState);
            UIGameObject.SetActive(newState);
        }

        public void StartTripTrap(GameObject fallingBlockTrap, HeroActor heroActor)
        {
            fallingBlockTrapGameObject = fallingBlockTrap;
            this.heroActor = heroActor;

            SetAllControlDisplayState(true);
            SetRollButtonState(heroActor.hasAuthority);
            SetCloseButtonState(false);
        }

        public void RollClicked()
        {
            soundEffects.PlayDefaultButtonClick();
            heroActor.GetComponent<FallingRockTrapUiProxy>()
                .RequestedRollFallingRockTrapDamageQuest13(fallingBlockTrapGameObject);
            SetRollButtonState(false);
        }

        public void CloseClicked()
        {
            SetAllControlDisplayState(false);
        }

        public void RollDiceForDamage(int rollResult, bool takeDamage)
        {
            StartCoroutine(RunRollDiceForDamage(rollResult, takeDamage));
        }

        private IEnumerator RunRollDiceForDamage(int rollResult, bool takeDamage)
        {
            // Yielding the nested IEnumerator runs it as a sub-coroutine, so the one-second pause
            // starts only after the dice have been stopped.
            yield return DisplayRoll(rollResult);
            yield return new WaitForSeconds(1f);
            SetRollButtonState(false);
            SetCloseButtonState(true);
        }

        public IEnumerator DisplayRoll(int rollAmount)
        {
            SetAllDiceState(true);

            foreach (var die in dice) {
                die.gameObject.SetActive(true);
                die.StartRolling();
            }

            // With an empty dice array the sounds and the delay are skipped and the method returns
            // at once without showing anything.
            if (dice.Length > 0) {
                soundEffects.PlayAudio(diceShakeAudio);
                // The dice spin between the shake and roll sounds; with the default of 1, the
                // shake plays, the dice spin for one second, then the roll sound plays just before
                // they are stopped.
                yield return new WaitForSeconds(diceRollDelay);
                soundEffects.PlayAudio(diceRollAudio);
            }

            foreach (var die in dice) {
                // Each die is handed the same value, so a result of 4 goes to every die as 4.
                die.StopDie(rollAmount);
            }
        }

        private void SetAllDiceState(bool state)
        {
            foreach (var die in dice) {
                die.gameObject.SetActive(state);
            }
        }
        
        private void SetCloseButtonState(bool state)
        {
            closeButton.gameObject.SetActive(state);
        }

        private void SetRollButtonState(bool state)
        {
            rollButton.gameObject.SetActive(state);
        }
    }
}
