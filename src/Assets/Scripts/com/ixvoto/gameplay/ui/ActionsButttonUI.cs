using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.ui
{
    /// <summary>
    /// This class is responsible for controlling the primary action buttons on the UI.
    /// The Actions are, Move, Attack, Cast Spell, Search for Treasure, Disarm a Trap, and End Turn.
    /// </summary>
    public class ActionsButttonUI : MonoBehaviour
    {
        [Header("Buttons")]
        [SerializeField] private Button movementButton;
        [SerializeField] private Button attackButton;
        [SerializeField] private Button castSpellButton;
        [SerializeField] private Button searchForTreasureButton;
        [SerializeField] private Button searchForTrapsButton;
        [SerializeField] private Button searchForSecretDoorsButton;
        [SerializeField] private Button disarmTrapButton;
        [SerializeField] private Button endTurnButton;

        [Header("Colors")]
        [SerializeField] private Color selectedActionColor;

        [Header("Text Fields")]
        [SerializeField] private TMP_Text movementButtonTextNormal;
        [SerializeField] private TMP_Text movementButtonTextRemaining;

        /// <summary>
        /// True only between the start and end of a turn whose hero this client has authority over.
        /// </summary>
        private bool localPlayerTurn = false;
        private GameObject currentTurnHero = null;
        /// <summary>
        /// Only read when localPlayerTurn is true, by which time HandleTurnStarted has set it.
        /// </summary>
        private HeroController heroController = null;

        private bool movementSelected = false;
        private bool attackSelected = false;

        /// <summary>
        /// Also used as the attack button's unselected color.
        /// </summary>
        Color originalMovementButtonColor;

        private void Awake()
        {
            // Captured in Awake before any selection recolors the button, so it holds the color
            // set in the editor.
            originalMovementButtonColor = movementButton.GetComponent<Image>().color;
        }

        private void OnEnable()
        {
            // Buttons start disabled until a turn for a local hero starts.
            DisableAllControls();

            // These static events are unsubscribed in OnDisable, so a disabled or destroyed UI is
            // never called back.
            TurnManager.ClientTurnStarted += HandleTurnStarted;
            TurnManager.ClientTurnEnded += HandleTurnEnded;

            HeroTurnEvents.ClientEventsUpdated += HeroTurnEvents_ClientEventsUpdated;
            HeroController.ClientBusyChanged += HandleBusyUpdated;
        }

        private void OnDisable()
        {
            TurnManager.ClientTurnStarted -= HandleTurnStarted;
            TurnManager.ClientTurnEnded -= HandleTurnEnded;

            HeroTurnEvents.ClientEventsUpdated -= HeroTurnEvents_ClientEventsUpdated;
            HeroController.ClientBusyChanged -= HandleBusyUpdated;
        }

        public void MovementButtonClicked()
        {
            // this is an extra sanity check, the button should ignore clicks when it is disabled
            if (!movementButton.interactable)
            {
                return;
            }

            // make sure we have the hero stats
            if (currentTurnHero == null)
            {
                return;
            }
            
            if (heroController == null)
            {
                return;
            }

            if (heroController.Busy)
            {
                return;
            }

            // The first click rolls and selects movement. Once rolled, further clicks toggle
            // movement mode.
            if (CanRollMovementTurnValidator.CanRollMovement(currentTurnHero))
            {
                heroController.RollMovement();
                SetMovementSelected(true);
            }
            else
            {
                SetMovementSelected(!movementSelected);
            }
        }

        public void AttackButtonClicked()
        {
            // this is an extra sanity check, the button should ignore clicks when it is disabled
            if (!attackButton.interactable)
            {
                return;
            }

            // make sure we have the hero stats
            if (currentTurnHero == null)
            {
                return;
            }

            if (heroController == null)
            {
                return;
            }

            if (heroController.Busy)
            {
                return;
            }

            // Selecting attack deselects movement inside SetAttackSelected.
            SetAttackSelected(!attackSelected);
        }

        public void SearchForSecretDoorsButtonClicked()
        {
            // this is an extra sanity check, the button should ignore clicks when it is disabled
            if (!searchForSecretDoorsButton.interactable)
            {
                return;
            }

            // make sure we have the hero stats
            if (currentTurnHero == null)
            {
                return;
            }

            if (heroController == null)
            {
                return;
            }

            if (heroController.Busy)
            {
                return;
            }

            heroController.SearchForSecretDoors();
        }

        public void SearchForTrapsButtonClicked()
        {
            // this is an extra sanity check, the button should ignore clicks when it is disabled
            if (!searchForTrapsButton.interactable)
            {
                return;
            }

            // make sure we have the hero stats
            if (currentTurnHero == null)
            {
                return;
            }

            if (heroController == null)
            {
                return;
            }

            if (heroController.Busy)
            {
                return;
            }

            heroController.SearchForTrap();
        }

        public void SearchForTreasureButtonClicked()
        {
            // this is an extra sanity check, the button should ignore clicks when it is disabled
            if (!searchForTreasureButton.interactable)
            {
                return;
            }

            // make sure we have the hero stats
            if (currentTurnHero == null)
            {
                return;
            }

            if (heroController == null)
            {
                return;
            }

            if (heroController.Busy)
            {
                return;
            }

            heroController.SearchForTreasure();
        }

        /// <summary>
        /// This function is called when the user clicks the end turn button
        /// </summary>
        public void EndTurnButtonClicked()
        {
            // this is an extra sanity check, the button should ignore clicks when it is disabled
            if (!endTurnButton.interactable)
            {
                return;
            }

            // make sure we have the hero stats
            if (currentTurnHero == null)
            {
                return;
            }

            if (heroController == null)
            {
                return;
            }

            if (heroController.Busy)
            {
                return;
            }


            // Both modes are cleared, and the server told, before the turn ends, so no mode
            // carries into the next turn.
            SetMovementSelected(false);
            SetAttackSelected(false);

            // end the turn
            heroController.EndTurn();
        }

        // used for setting the current movement mode and triggering the change
        private void SetMovementSelected(bool isMovementSelected)
        {
            movementSelected = isMovementSelected;

            // Movement and attack are mutually exclusive. The call with false does not call back
            // here, so the recursion stops after one level.
            if (movementSelected)
            {
                SetAttackSelected(false);
            }

            // send the current state to the server
            heroController.SetMovementActive(isMovementSelected);

            // RefreshUI can call SetMovementSelected(false) again when steps run out. That
            // re-entry ends because the flag is already false.
            RefreshUI();
        }

        // used for setting the current attack mode and triggering the change
        private void SetAttackSelected(bool isAttackSelected)
        {
            attackSelected = isAttackSelected;

            // Mirror of SetMovementSelected: the modes exclude each other and recursion stops at
            // the false call.
            if (attackSelected)
            {
                SetMovementSelected(false);
            }

            // send the current state to the server
            heroController.SetAttackActive(isAttackSelected);

            RefreshUI();
        }

        // this delegate function is called whenever a turn starts to indicate that has occured
        private void HandleTurnStarted(TurnManager.GameTurn turn)
        {
            // check if this event is for a hero (player) turn, if not don't do anything
            if (!turn.IsPlayerTurn
               || turn.HeroGameObject == null
               || turn.HeroGameObject.GetComponent<HeroActor>() == null
               || !turn.HeroGameObject.GetComponent<HeroActor>().hasAuthority) // we dont have authority, ignore this game turn completely
            {
                // NPC turns and heroes owned by other clients clear local state, so RefreshUI
                // disables every button.
                localPlayerTurn = false;
                currentTurnHero = null;
                return;
            }


            localPlayerTurn = true;
            currentTurnHero = turn.HeroGameObject;
            heroController = turn.HeroGameObject.GetComponent<HeroController>();


            // Movement mode starts off on every local turn.
            movementSelected = false; // default to no movement selected for each players turn (its easily resetable)
            RefreshUI();
        }

        /// <summary>
        /// This function is called whenever a game turn ends, indicating that has occured
        /// </summary>
        /// <param name="turn"></param>
        private void HandleTurnEnded(TurnManager.GameTurn turn)
        {
            localPlayerTurn = false;
            currentTurnHero = null;
            movementSelected = false;

            // update the UI as needed
            RefreshUI();
        }

        /// <summary>
        /// Refresh the UI depending on the current context...
        /// </summary>
        private void RefreshUI()
        {
            // if it isnt one of our turns, disable the controls
            if (!localPlayerTurn)
            {
                DisableAllControls();
                return;
            }

            // Each update may deselect a mode, which sends state to the server and refreshes again
            // before returning here.
            UpdateButtonStateMovement();
            UpdateButtonStateAttack();
            UpdateButtonStateCastSpell();
            UpdateButtonStateSearchForTreasure();
            UpdateButtonStateSearchForTraps();
            UpdateButtonStateSearchForSecretDoors();
            UpdateButtonStateDisarmATrap();
            UpdateButtonStateEndTurn();
        }

        // validate the movement button
        private void UpdateButtonStateMovement()
        {
            // no player game object, so leave the button as it is
            if (currentTurnHero == null)
            {
                return;
            }

            bool canRollMovement = CanRollMovementTurnValidator.CanRollMovement(currentTurnHero);
            int movementRemaining = GetMovementRemainingTurnValidator.GetMovementStepsRemaining(currentTurnHero);

            // While busy the button is locked, but after a roll the remaining count still updates.
            if (heroController.Busy)
            {
                movementButton.interactable = false;

                // set the remaining step UI refresh every time, but it could be protected to just update when relevant as necessary
                if (!canRollMovement)
                {
                    movementButtonTextRemaining.text = $"Movement Remaining: {movementRemaining}";
                }

                return;
            }

            // if movement had been selected but is no longer an option
            if (movementSelected && movementRemaining <= 0)
            {
                // Drop movement mode once steps run out. This also tells the server.
                SetMovementSelected(false);
            }

            // Enabled either to roll or to keep moving.
            movementButton.interactable = canRollMovement || movementRemaining > 0;


            // this is the case if the user hasnt rolled for this turn yet
            if (canRollMovement)
            {
                movementButtonTextNormal.gameObject.SetActive(true);
                movementButtonTextRemaining.gameObject.SetActive(false);
                movementButton.GetComponent<Image>().color = originalMovementButtonColor;
            }
            else
            {
                // this is the case if the user has already rolled for the turn
                if (movementSelected)
                {
                    movementButtonTextNormal.gameObject.SetActive(false);
                    movementButtonTextRemaining.gameObject.SetActive(true);

                    movementButtonTextRemaining.text = $"Movement Remaining: {movementRemaining}";

                    movementButton.GetComponent<Image>().color = selectedActionColor;
                }
                else
                {
                    movementButtonTextNormal.gameObject.SetActive(false);
                    movementButtonTextRemaining.gameObject.SetActive(true);

                    movementButtonTextRemaining.text = $"Movement Remaining: {movementRemaining}";

                    movementButton.GetComponent<Image>().color = originalMovementButtonColor;
                }
            }
        }

        /// <summary>
        /// Valdiate the state of the Attack Button
        /// </summary>
        private void UpdateButtonStateAttack()
        {
            if (heroController.Busy)
            {
                attackButton.interactable = false;
                return;
            }

            // if the player gameobject is disabled, do not enable the button, or some other anomaly exists
            if (currentTurnHero == null)
            {
                return;
            }

            // Any mode other than None enables the attack button.
            bool canAttack = CanAttackTurnValidator.CanAttack(currentTurnHero) != CanAttackTurnValidator.HeroAttackAllowedMode.None;

            if (attackSelected && !canAttack)
            {
                SetAttackSelected(false);
            }

            attackButton.interactable = canAttack;

            if (attackSelected)
            {
                attackButton.GetComponent<Image>().color = selectedActionColor;
            }
            else
            {
                // The unselected attack button shares the movement button's original color.
                attackButton.GetComponent<Image>().color = originalMovementButtonColor;
            }
        }

        /// <summary>
        /// Valdiate the state of the Cast Spells button
        /// </summary>
        private void UpdateButtonStateCastSpell()
        {
            // no actions possible, so leave this as disabled
            castSpellButton.interactable = false;
        }

        /// <summary>
        /// Valdiate the state of the Search for Treasure button
        /// </summary>
        private void UpdateButtonStateSearchForTreasure()
        {
            if (heroController.Busy)
            {
                searchForTreasureButton.interactable = false;
                return;
            }

            // if the player gameobject is disabled, do not enable the button, or some other anomaly exists
            if (currentTurnHero == null)
            {
                return;
            }

            bool canSearch = CanSearchForTreasureTurnValidator.CanSearchForTreasure(currentTurnHero);

            searchForTreasureButton.interactable = canSearch;
        }

        /// <summary>
        /// Valdiate the state of the Search for Traps button
        /// </summary>
        private void UpdateButtonStateSearchForTraps()
        {

            if (heroController.Busy)
            {
                searchForTrapsButton.interactable = false;
                return;
            }

            // if the player gameobject is disabled, do not enable the button, or some other anomaly exists
            if (currentTurnHero == null)
            {
                return;
            }

            bool canSearch = CanSearchForTrapsTurnValidator.CanSearchForTraps(currentTurnHero);

            searchForTrapsButton.interactable = canSearch;
        }

        /// <summary>
        /// Valdiate the state of the Search for Secret Doors button
        /// </summary>
        private void UpdateButtonStateSearchForSecretDoors()
        {

            if (heroController.Busy)
            {
                searchForSecretDoorsButton.interactable = false;
                return;
            }

            // if the player gameobject is disabled, do not enable the button, or some other anomaly exists
            if (currentTurnHero == null)
            {
                return;
            }

            bool canSearch = CanSearchForSecretDoorsTurnValidator.CanSearchForDoors(currentTurnHero);

            searchForSecretDoorsButton.interactable = canSearch;
        }

        /// <summary>
        /// Valdiate the state of the Disarm A Trap button
        /// </summary>
        private void UpdateButtonStateDisarmATrap()
        {
            // this action is always disabled
            disarmTrapButton.interactable = false;
        }

        /// <summary>
        /// Valdiate the state of the End Turn button
        /// </summary>
        private void UpdateButtonStateEndTurn()
        {
            if (heroController.Busy)
            {
                endTurnButton.interactable = false;
                return;
            }

            // if the player gameobject is disabled, do not enable the button, or some other anomaly exists
            if (currentTurnHero == null)
            {
                return;
            }

            bool canEndTurn = CanEndTurnValidator.CanEndTurn(currentTurnHero);

            endTurnButton.interactable = canEndTurn;
        }

        /// <summary>
        /// prevent the UI actions from being taken
        /// </summary>
        private void DisableAllControls()
        {
            // Every action button is disabled, and the movement label returns to its pre-roll
            // text.
            movementButton.interactable = false;
            attackButton.interactable = false;
            castSpellButton.interactable = false;
            searchForTreasureButton.interactable = false;
            searchForTrapsButton.interactable = false;
            searchForSecretDoorsButton.interactable = false;
            disarmTrapButton.interactable = false;
            endTurnButton.interactable = false;

            movementButtonTextNormal.gameObject.SetActive(true);
            movementButtonTextRemaining.gameObject.SetActive(false);
        }

        // delegate function to server events
        private void HeroTurnEvents_ClientEventsUpdated(HeroTurnEvents sender)
        {
            // update the UI as needed
            RefreshUI();
        }

        /// <summary>
        /// newBusy is not read. Each update reads heroController.Busy directly.
        /// </summary>
        private void HandleBusyUpdated(HeroController sender, bool newBusy)
        {
            // update the UI as needed
            RefreshUI();
        }
    }
}
