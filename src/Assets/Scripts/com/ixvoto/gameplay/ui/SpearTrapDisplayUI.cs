/*
 * Runs the panel for a spear trap's single damage die. StartTripTrap stores the trap and hero,
 * shows the panel, and shows Roll only on the client with authority over the hero. RollClicked
 * sends the damage request through the hero's SpearTrapUiProxy and then calls the trap's
 * CmdDisableTrap. The rolled face comes back through RollDiceForDamage, which animates the die,
 * plays a hit sound if it is an Impact and then shows Close, and CloseClicked hides the panel.
 */
using com.ixvoto.gameplay.characters;
using com.ixvoto.menu.common;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.ui
{
    public class SpearTrapDisplayUI : MonoBehaviour
    {
        [Header("Dice Roller Controls")]
        [SerializeField]
        private AttackDiceRollerUI diceRoller;

        [SerializeField]
        private GameObject AttackDiceGameObject;

        [SerializeField]
        private GameObject UIGameObject;


        [Header("Button Controls")]
        [SerializeField]
        private Button rollButton;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private AudioClip[] damageAudioClips;

        private SoundEffectPlayer soundEffects;
        private HeroActor heroActor;
        private GameObject spearTrapGameObject;

        private void Awake()
        {
            soundEffects = FindObjectOfType<SoundEffectPlayer>();
            // Hidden from the start until a spear trap is tripped.
            DisableAllControls();
        }

        private void DisableAllControls()
        {
            AttackDiceGameObject.SetActive(false);
            UIGameObject.SetActive(false);
        }

        public void StartTripTrap(GameObject spearTrap, HeroActor heroActor)
        {
            spearTrapGameObject = spearTrap;
            this.heroActor = heroActor;
            // Clears any die left showing from a previous roll.
            diceRoller.DisableAllDice();
            AttackDiceGameObject.SetActive(true);
            UIGameObject.SetActive(true);
            // Only the hero's owner gets the Roll button; other clients only see the result.
            SetRollButtonState(heroActor.hasAuthority);
            SetCloseButtonState(false);
        }

        public void RollClicked()
        {
            soundEffects.PlayDefaultButtonClick();
            heroActor.GetComponent<SpearTrapUiProxy>().RequestedRollSpearTrapDamage(spearTrapGameObject);
            // Hiding the button stops a second request being sent.
            SetRollButtonState(false);
            // The trap's disable command is sent after the damage request, from the same click.
            spearTrapGameObject.GetComponent<SpearTrap>().CmdDisableTrap();
        }

        public void CloseClicked()
        {
            DisableAllControls();
        }

        public void RollDiceForDamage(CombatDie.Faces displayFace)
        {
            StartCoroutine(RunRollDiceForDamage(displayFace));
        }

        private IEnumerator RunRollDiceForDamage(CombatDie.Faces displayFace)
        {
            // The single face is wrapped in a one-element array for the shared dice roller.
            yield return diceRoller.DisplayRoll(new CombatDie.Faces[] { displayFace });
            yield return new WaitForSeconds(1);

            // At most one hit sound, played only when the face is an Impact, followed by a 0.25 s
            // pause.
            if (displayFace == CombatDie.Faces.Impact)
            {
                soundEffects.PlayAudio(damageAudioClips[UnityEngine.Random.Range(0, damageAudioClips.Length)]);
                yield return new WaitForSecondsRealtime(0.25f);
            }

            // Close appears only after the die and any sound have finished.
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
