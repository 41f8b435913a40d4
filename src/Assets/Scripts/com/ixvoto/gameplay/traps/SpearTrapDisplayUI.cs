/*
 * Drives the client-side panel that rolls one combat die for spear trap damage. SpearTrap opens it
 * on every client with the trap and the hero, showing the roll button only where that hero has
 * authority. Clicking roll asks the server, through the hero's SpearTrapUiProxy, to roll, and asks
 * to disable the trap. The server sends the resulting face back to every client, which plays the
 * roll, waits one second and then offers the close button. Closing hides the whole panel.
 */
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.combat;
using com.ixvoto.menu.common;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.traps
{
    public class SpearTrapDisplayUI : MonoBehaviour
    {
        //:::::::::::::::::::::::::::::::::::
        //
        //  Inspector Variables
        //
        //:::::::::::::::::::::::::::::::::::
        [Header("Dice Roller Controls")]
        [Tooltip("Dice Roller component to use for showing the rolling dice")]
        [SerializeField] private AttackDiceRollerUI diceRoller;

        [Tooltip("Game Object of the attack dice to be enabled when rolling")]
        [SerializeField] private GameObject AttackDiceGameObject;

        [Tooltip("Game Object of the UI to be enabled when rolling")]
        [SerializeField] private GameObject UIGameObject;

        [Header("Button Controls")]
        [Tooltip("Button which, when clicked, causes a dice roll")]
        [SerializeField] private Button rollButton;

        [Tooltip("Button which, when clicked, closes the UI")]
        [SerializeField] private Button closeButton;

        private SoundEffectPlayer soundEffects;
        private HeroActor heroActor;
        private GameObject spearTrapGameObject;

        //:::::::::::::::::::::::::::::::::::
        //
        //  Unity Events
        //
        //:::::::::::::::::::::::::::::::::::
        private void Awake()
        {
            // Looked up once here and used for the click sound in RollClicked.
            this.soundEffects = FindObjectOfType<SoundEffectPlayer>();
            // Starts hidden so the panel only shows once StartTripTrap is called.
            SetAllControlDisplayState(false);
        }

        private void SetAllControlDisplayState(bool newState)
        {
            AttackDiceGameObject.SetActive(newState);
            UIGameObject.SetActive(newState);
        }

        //:::::::::::::::::::::::::::::::::::
        //
        //  External Events
        //
        //:::::::::::::::::::::::::::::::::::
        public void StartTripTrap(GameObject spearTrap, GameObject hero)
        {
            // These fields must be set here before RollClicked runs, since it reads both.
            this.spearTrapGameObject = spearTrap;
            this.heroActor = hero.GetComponent<HeroActor>();
            // Clears dice from any earlier roll before the panel is shown again.
            this.diceRoller.DisableAllDice();

            SetAllControlDisplayState(true);
            // Only the client whose hero has authority may roll, which keeps a single roll request
            // per trap.
            SetRollButtonState(this.heroActor.hasAuthority);
            SetCloseButtonState(false);
        }

        //:::::::::::::::::::::::::::::::::::
        //
        //  Message Handling
        //
        //:::::::::::::::::::::::::::::::::::
        public void RollClicked()
        {
            this.soundEffects.PlayDefaultButtonClick();
            // The request goes through the hero's proxy, a NetworkBehaviour, which sends the
            // command on to the server.
            this.heroActor.GetComponent<SpearTrapUiProxy>().RequestedRollSpearTrapDamage(this.spearTrapGameObject);
            // Hidden at once so a second click cannot send another roll request.
            SetRollButtonState(false);

            this.heroActor.CmdDisableSpearTrap(this.spearTrapGameObject);
        }

        public void CloseClicked()
        {
            SetAllControlDisplayState(false);
        }

        public void RollDiceForDamage(CombatDie.Faces displayFace)
        {
            StartCoroutine(RunRollDiceForDamage(displayFace));
        }

        private IEnumerator RunRollDiceForDamage(CombatDie.Faces displayFace)
        {
            // Waits for the dice animation to finish before the pause and button changes.
            yield return diceRoller.DisplayRoll(new CombatDie.Faces[] { displayFace });

            yield return new WaitForSeconds(1f);

            // Also hides the roll button on clients that never clicked it, before offering close
            // to everyone.
            SetRollButtonState(false);
            SetCloseButtonState(true);
        }

        private void SetCloseButtonState(bool state)
        {
            this.closeButton.gameObject.SetActive(state);
        }

        private void SetRollButtonState(bool state)
        {
            this.rollButton.gameObject.SetActive(state);
        }
    }
}
