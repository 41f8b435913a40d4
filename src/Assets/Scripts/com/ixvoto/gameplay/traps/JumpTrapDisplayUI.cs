/*
 * Shows the jump-trap dice panel on each client and lets only the client that owns the hero ask
 * for the roll. StartJumpTrap opens the panel, and RollClicked forwards the request through the
 * hero's JumpTrapUiProxy. That proxy later calls RollDiceForJump with the server's face, and the
 * close button appears after the animation.
 */
using System.Collections;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.combat;
using com.ixvoto.menu.common;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.traps
{
    public class JumpTrapDisplayUI : MonoBehaviour
    {
        [Header("Dice Roller Controls")]
        [SerializeField, Tooltip("Dice Roller component to use for showing the rolling dice")]
        private AttackDiceRollerUI diceRoller;

        [SerializeField, Tooltip("Game Object of the attack dice to be enabled when rolling")]
        private GameObject AttackDiceGameObject;

        [SerializeField, Tooltip("Game Object of the UI to be enabled when rolling")]
        private GameObject UIGameObject;

        [Header("Button Controls")]
        [SerializeField, Tooltip("Button which, when clicked, causes a dice roll")]
        private Button rollButton;

        [SerializeField, Tooltip("Button which, when clicked, closes the UI")]
        private Button closeButton;

        private SoundEffectPlayer soundEffects;

        private HeroActor heroActor;

        private void Awake()
        {
            soundEffects = FindObjectOfType<SoundEffectPlayer>();
            // The panel starts hidden until a jump trap begins.
            SetAllControlDisplayState(false);
        }

        private void SetAllControlDisplayState(bool newState)
        {
            AttackDiceGameObject.SetActive(newState);
            UIGameObject.SetActive(newState);
        }

        public void StartJumpTrap(GameObject hero)
        {
            heroActor = hero.GetComponent<HeroActor>();
            // Clears dice left over from an earlier roll before the panel reappears.
            diceRoller.DisableAllDice();
            SetAllControlDisplayState(true);
            // Every client sees the panel, but only the client with authority over the hero gets a
            // roll button.
            SetRollButtonState(heroActor.hasAuthority);
            SetCloseButtonState(false);
        }

        public void RollClicked()
        {
            soundEffects.PlayDefaultButtonClick();
            heroActor.GetComponent<JumpTrapUiProxy>().RequestedRollJumpTrap(heroActor.gameObject);
            // The button is hidden at once so that the roll cannot be requested twice from this
            // panel.
            SetRollButtonState(false);
        }

        public void CloseClicked()
        {
            SetAllControlDisplayState(false);
        }

        public void RollDiceForJump(CombatDie.Faces displayFace)
        {
            StartCoroutine(RunRollDiceForJump(displayFace));
        }

        private IEnumerator RunRollDiceForJump(CombatDie.Faces displayFace)
        {
            // Waits for the single-die animation to finish, then one more second, before offering
            // the close button.
            yield return this.diceRoller.DisplayRoll(new CombatDie.Faces[] { displayFace });
            yield return new WaitForSeconds(1);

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
