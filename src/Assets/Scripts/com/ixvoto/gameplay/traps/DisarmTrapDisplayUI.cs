/*
 * Drives the on-screen trap-disarm dialog: StartDisarmTrap fills in the prompt for the given hero
 * and reveals the dice and panel, RollClicked forwards the roll request through the hero's
 * DisarmTrapUiProxy, and RollDiceForDisarm animates the face it is given before offering the close
 * button. StartDisarmTrap must run first, because the other handlers rely on the heroActor it
 * stores.
 */
using com.ixvoto.gameplay.characters;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.traps
{
    public class DisarmTrapDisplayUI : MonoBehaviour
    {
        [Header("Dice Roller Controls")]
        [Tooltip("Dice Roller component to use for showing the rolling dice")]
        [SerializeField] private com.ixvoto.gameplay.combat.AttackDiceRollerUI diceRoller;

        [Tooltip("Game Object of the attack dice to be enabled when rolling")]
        [SerializeField] private GameObject AttackDiceGameObject;

        [Tooltip("Game Object of the UI to be enabled when rolling")]
        [SerializeField] private GameObject UIGameObject;

        [Header("Button Controls")]
        [Tooltip("Button which, when clicked, causes a dice roll")]
        [SerializeField] private Button rollButton;

        [Tooltip("Button which, when clicked, closes the UI")]
        [SerializeField] private Button closeButton;

        [Header("Disarm Trap Text")]
        [SerializeField] private TMP_Text statusText;

        [Tooltip("Text to display when a dwarf is attempting to disarm a trap")]
        [SerializeField][Multiline] private string dwarfDisarmText;

        [Tooltip("Text to display when a dwarf is attempting to disarm a trap")]
        [SerializeField][Multiline] private string toolkitDisarmText;

        private com.ixvoto.menu.common.SoundEffectPlayer soundEffects;
        private HeroActor heroActor;

        private void Awake()
        {
            soundEffects = FindObjectOfType<com.ixvoto.menu.common.SoundEffectPlayer>();

            // Starts hidden so the dialog only appears once StartDisarmTrap is called.
            SetAllControlDisplayState(false);
        }

        private void SetAllControlDisplayState(bool newState)
        {
            AttackDiceGameObject.SetActive(newState);
            UIGameObject.SetActive(newState);
        }

        public void StartDisarmTrap(GameObject hero)
        {
            heroActor = hero.GetComponent<HeroActor>();

            // Dwarves get their own prompt; every other hero type gets the toolkit prompt.
            if (heroActor.HeroType == com.ixvoto.common.types.HeroType.Dwarf)
            {
                statusText.text = dwarfDisarmText;
            }
            else
            {
                statusText.text = toolkitDisarmText;
            }

            // Clears any dice left over from an earlier roll before the panel becomes visible.
            diceRoller.DisableAllDice();
            SetAllControlDisplayState(true);
            // Only the copy where heroActor.hasAuthority is true can roll; other viewers see the
            // panel without a roll button.
            SetRollButtonState(heroActor.hasAuthority);
            SetCloseButtonState(false);
        }

        public void RollClicked()
        {
            soundEffects.PlayDefaultButtonClick();

            // Delegates the roll to the hero's DisarmTrapUiProxy and passes the hero's own
            // GameObject. Hiding the roll button right after this keeps a second click from
            // sending another request.
            heroActor.GetComponent<DisarmTrapUiProxy>().RequestedRollDisarmTrap(heroActor.gameObject);

            SetRollButtonState(false);
        }

        public void CloseClicked()
        {
            SetAllControlDisplayState(false);
        }

        public void RollDiceForDisarm(CombatDie.Faces displayFace)
        {
            StartCoroutine(RunRollDiceForDisarm(displayFace));
        }

        /// <summary>
        /// Waits for the dice animation to finish, then pauses one second of scaled game time so
        /// the face can be read, then swaps the roll button for the close button.
        /// </summary>
        private IEnumerator RunRollDiceForDisarm(CombatDie.Faces displayFace)
        {
            yield return diceRoller.DisplayRoll(new CombatDie.Faces[] { displayFace });

            yield return new WaitForSeconds(1.0f);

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
