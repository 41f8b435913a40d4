/*
 * Runs a two-step spell-family draft: StartDraft opens the wizard pick, ContinueDraft records the
 * wizard's family and opens the elf pick, and FinishDraft locks all choices and hides the dialog
 * after a delay. Each state change refreshes the instruction text and then the four spell group
 * controls. Groups are enabled only on the client that holds authority over the hero whose pick it
 * is. A click on a group comes back through SpellSelected, which passes the family and the picking
 * hero to the callback given to StartDraft. The UI never advances by itself, so the draft moves on
 * only when ContinueDraft and FinishDraft are called.
 */
using System.Collections;
using System.Collections.Generic;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using TMPro;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    public class HeroSpellDraftUI : MonoBehaviour
    {
        [Tooltip("Reference of all of the spell groups on this draft UI")] [SerializeField]
        private HeroSpellDraftSpellGroupUI[] spellGroups;

        [Tooltip("Instruction Text Control - Updated for player instructions")] [SerializeField]
        private TMP_Text instructionText;

        [Tooltip("Instructions to display when it is the Wizard's choice")] [SerializeField]
        private string phase1WizardPickInstructions;

        [Tooltip("Instructions to display when it is the Elf's choice")] [SerializeField]
        private string phase2ElfPickInstructions;

        [Tooltip("Instructions to display when the draft is completed")] [SerializeField]
        private string phase3draftCompleteInstructions;

        [Tooltip("Delay after final choice before dialog closes")] [SerializeField]
        private float delayBeforeCloseDialog;

        /// <summary>
        /// Callback signature for each pick, carrying the chosen family and the hero whose turn it
        /// was.
        /// </summary>
        public delegate void DraftSpellNotification(SpellFamily family, HeroActor hero);

        /// <summary>
        /// Draft steps in order; None is the value before StartDraft is first called, which
        /// UpdateInstructionsText ignores and UpdateSelectionControls treats like Finished.
        /// </summary>
        private enum DraftState
        {
            None,
            WizardPick1,
            ElfPick2,
            Finished
        }

        DraftSpellNotification draftNotification;
        
        /// <summary>
        /// Family the wizard chose, set by ContinueDraft; during the elf pick that family's group
        /// stays disabled so the two picks always differ.
        /// </summary>
        private SpellFamily selectedFamily;
        private DraftState draftState;

        /// <summary>
        /// Only the children are hidden, so this object stays active and StartDraft and the close
        /// coroutine can still run on it.
        /// </summary>
        private void Awake()
        {
            // set the contents of the control to be hidden by default. It will get activated when the draft UI begins
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Initializes the UI and start the draft from a "fresh" state
        /// </summary>
        /// <param name="draftNotification"></param>
        public void StartDraft(DraftSpellNotification draftNotification)
        {
            // save a reference to the dispatch method and state var
            this.draftNotification = draftNotification;

            // Every call resets to the wizard pick, so a draft can be started again after it
            // finished; selectedFamily is not cleared but is only read in the elf pick, after
            // ContinueDraft sets it.
            draftState = DraftState.WizardPick1;

            // initialize control state
            UpdateInstructionsText();
            // Groups are bound to their families before selection is enabled for them below.
            InitializeSpellGroupControls();
            UpdateSelectionControls();

            // show all of the controls for this dialog in case they were hidden after the draft finished
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(true);
            }
        }


        public void ContinueDraft(SpellFamily family)
        {
            // remember the first family choice
            selectedFamily = family;

            // update draft state and controls
            draftState = DraftState.ElfPick2;
            UpdateInstructionsText();
            UpdateSelectionControls();
        }

        public void FinishDraft()
        {
            // Finished falls to the default branch of UpdateSelectionControls, which disables
            // every group with a null callback so no further picks reach the notification.
            draftState = DraftState.Finished;
            UpdateInstructionsText();
            UpdateSelectionControls();

            // close down the controls after a delay 
            StartCoroutine(CloseDialogWithDelay());
        }

        /// <summary>
        /// Waits delayBeforeCloseDialog seconds of scaled game time after the final state is shown,
        /// then hides the children the same way Awake does.
        /// </summary>
        private IEnumerator CloseDialogWithDelay()
        {
            yield return new WaitForSeconds(delayBeforeCloseDialog);

            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }

        private void InitializeSpellGroupControls()
        {
            // Families are assigned by array index cast to SpellFamily, so element 0 gets family
            // value 0 and element 3 gets value 3; with any other count the error is logged and no
            // group is initialised.
            if (spellGroups.Length != 4)
            {
                Debug.LogError($"Expected spell group count of 4 in InitializeSpellGroupControls and found {spellGroups.Length}");
                return;
            }

            for (var i = 0; i < spellGroups.Length; i++)
            {
                spellGroups[i].Init((SpellFamily)i);
            }
        }

        /// <summary>
        /// There is no case for None, so before a draft starts the text is left as it was.
        /// </summary>
        private void UpdateInstructionsText()
        {
            switch (draftState)
            {
                case DraftState.WizardPick1:
                    instructionText.text = phase1WizardPickInstructions;
                    break;
                case DraftState.ElfPick2:
                    instructionText.text = phase2ElfPickInstructions;
                    break;
                case DraftState.Finished:
                    instructionText.text = phase3draftCompleteInstructions;
                    break;
            }
        }

        private void UpdateSelectionControls()
        {
            switch (draftState)
            {
                case DraftState.WizardPick1:
                {
                    var wizardActor = GetActorOfType(HeroType.Wizard);
                    // Every client runs this, so only the client with authority over the wizard
                    // gets enabled groups; a missing wizard disables them everywhere.
                    var wizardHasAuthority = wizardActor != null && wizardActor.hasAuthority;

                    // enable the controls to the wizard player or disable them
                    foreach (var group in spellGroups)
                    {
                        group.EnableSelection(wizardHasAuthority, SpellSelected);
                    }

                    break;
                }

                case DraftState.ElfPick2:
                {
                    var elfActor = GetActorOfType(HeroType.Elf);
                    var elfHasAuthority = elfActor != null && elfActor.hasAuthority;

                    // enable the controls to the elf player or disable them
                    foreach (var group in spellGroups)
                    {
                        // Example: if the wizard took family 2, the elf player's client enables
                        // groups 0, 1 and 3 while group 2 stays off.
                        group.EnableSelection(elfHasAuthority && group.SpellFamily != selectedFamily, SpellSelected);
                    }

                    break;
                }
                default:
                {
                    // disable all choices
                    foreach (var group in spellGroups)
                    {
                        group.EnableSelection(false, null);
                    }

                    break;
                }
            }

        }

        /// <summary>
        /// Scans every active HeroActor on each call; if several share the type the last one in the
        /// returned order wins, and null comes back when none match.
        /// </summary>
        private static HeroActor GetActorOfType(HeroType heroType)
        {
            HeroActor returnActor = null;
            var allHeros = FindObjectsOfType<HeroActor>();
            foreach (var hero in allHeros)
            {
                if (hero.HeroType == heroType)
                {
                    returnActor = hero;
                }
            }
            return returnActor;
        }

        /// <summary>
        /// The hero is chosen from the state at click time, the wizard during WizardPick1 and
        /// otherwise the elf; nothing is sent when no callback was given.
        /// </summary>
        private void SpellSelected(SpellFamily family)
        {
            draftNotification?.Invoke(
                family, 
                draftState == DraftState.WizardPick1 
                    ? GetActorOfType(HeroType.Wizard) 
                    : GetActorOfType(HeroType.Elf));
        }
    }
}
