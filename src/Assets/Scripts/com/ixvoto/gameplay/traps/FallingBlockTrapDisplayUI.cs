/*
 * Drives the falling-block trap dialog on each client. StartTripTrap opens the dice and UI panels
 * and shows the roll button only to the client with authority over the hero. RollClicked forwards
 * the roll request through the hero's FallingRockTrapUiProxy. RollDiceForDamage receives the
 * rolled faces and animates them, then swaps the roll button for the close button. The trap and
 * hero are stored at start, so StartTripTrap must run before RollClicked.
 */
using System.Collections;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.combat;
using com.ixvoto.menu.common;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.traps
{
    public class FallingBlockTrapDisplayUI : MonoBehaviour
    {
        [Header("Dice Roller Controls")] [Tooltip("Dice Roller component to use for showing the rolling dice")] [SerializeField]
        private AttackDiceRollerUI diceRoller;

        [Tooltip("Game Object of the attack dice to be enabled when rolling")] [SerializeField]
        private GameObject AttackDiceGameObject;

        [Tooltip("Game Object of the UI to be enabled when rolling")] [SerializeField]
        private GameObject UIGameObject;

        [Header("Button Controls")] [Tooltip("Button which, when clicked, causes a dice roll")] [SerializeField]
        private Button rollButton;

        [Tooltip("Button which, when clicked, closes the UI")] [SerializeField]
        private Button closeButton;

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

            // Clears dice left over from an earlier roll before the panel is shown again.
            diceRoller.DisableAllDice();
            SetAllControlDisplayState(true);
            // Only the client with authority over the triggering hero can request the roll; every
            // other client just watches the result.
            SetRollButtonState(heroActor.hasAuthority);
            SetCloseButtonState(false);
        }

        public void RollClicked()
        {
            soundEffects.PlayDefaultButtonClick();
            heroActor.GetComponent<FallingRockTrapUiProxy>().RequestedRollFallingRockTrapDamage(fallingBlockTrapGameObject);
            // Hiding the button at once prevents a second request while the server's result is
            // pending.
            SetRollButtonState(false);
        }

        public void CloseClicked()
        {
            SetAllControlDisplayState(false);
        }

        public void RollDiceForDamage(CombatDie.Faces[] displayFaces)
        {
            StartCoroutine(RunRollDiceForDamage(displayFaces));
        }

        private IEnumerator RunRollDiceForDamage(CombatDie.Faces[] displayFaces)
        {
            // Waits for the roller's animation to finish, then one more second so the result stays
            // readable before the close button appears.
            yield return diceRoller.DisplayRoll(displayFaces);
            yield return new WaitForSeconds(1f);
            SetRollButtonState(false);
            SetCloseButtonState(true);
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
