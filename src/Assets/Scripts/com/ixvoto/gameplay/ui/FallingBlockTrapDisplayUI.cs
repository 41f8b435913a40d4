/*
 * Runs the panel for a falling block trap's damage roll. StartTripTrap stores the trap and hero,
 * shows the dice and panel, and shows the Roll button only on the client with authority over the
 * hero. RollClicked sends the request through the hero's FallingRockTrapUiProxy and hides the
 * button. The rolled faces come back through RollDiceForDamage, which animates the dice, plays a
 * hit sound per Impact face and then shows Close, and CloseClicked hides everything.
 */
using com.ixvoto.gameplay.characters;
using com.ixvoto.menu.common;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.ui
{
    public class FallingBlockTrapDisplayUI : MonoBehaviour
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
        private GameObject fallingBlockTrapGameObject;

        private void Awake()
        {
            soundEffects = FindObjectOfType<SoundEffectPlayer>();
            // The panel stays hidden from the start until a trap is tripped.
            DisableAllControls();
        }

        private void DisableAllControls()
        {
            AttackDiceGameObject.SetActive(false);
            UIGameObject.SetActive(false);
        }

        public void StartTripTrap(GameObject fallingBlockTrap, HeroActor heroActor)
        {
            fallingBlockTrapGameObject = fallingBlockTrap;
            this.heroActor = heroActor;
            // Clears dice left showing from a previous roll before the panel opens.
            diceRoller.DisableAllDice();
            AttackDiceGameObject.SetActive(true);
            UIGameObject.SetActive(true);
            // Only the hero's owner can roll; every other client watches the result.
            SetRollButtonState(heroActor.hasAuthority);
            SetCloseButtonState(false);
        }

        public void RollClicked()
        {
            soundEffects.PlayDefaultButtonClick();
            heroActor.GetComponent<FallingRockTrapUiProxy>().RequestedRollFallingRockTrapDamage(fallingBlockTrapGameObject);
            // The button is hidden after one click so the request is not sent twice.
            SetRollButtonState(false);
        }

        public void CloseClicked()
        {
            DisableAllControls();
        }

        public void RollDiceForDamage(CombatDie.Faces[] displayFaces)
        {
            StartCoroutine(RunRollDiceForDamage(displayFaces));
        }

        private IEnumerator RunRollDiceForDamage(CombatDie.Faces[] displayFaces)
        {
            yield return diceRoller.DisplayRoll(displayFaces);
            yield return new WaitForSeconds(1);

            // One sound per Impact face, each followed by 0.25 s; three faces with two Impacts
            // give two sounds and 0.5 s of waiting.
            foreach (CombatDie.Faces displayFace in displayFaces)
            {
                if (displayFace == CombatDie.Faces.Impact)
                {
                    // Random.Range with ints excludes the upper bound, so the index stays within
                    // the array; an empty array would leave no valid index.
                    soundEffects.PlayAudio(damageAudioClips[UnityEngine.Random.Range(0, damageAudioClips.Length)]);
                    yield return new WaitForSecondsRealtime(0.25f);
                }
            }

            // The Roll button stays hidden and Close appears only once the dice and sounds have
            // finished.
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
