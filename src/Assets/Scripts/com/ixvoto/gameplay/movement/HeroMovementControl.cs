/*
 * Drives the movement picker on the client that has authority over this hero. Static turn, busy
 * and turn-event notifications, filtered to this hero, keep turnActive, controllerBusy and
 * movementRemaining current, and Update uses them each frame to either tear the picker down or
 * refresh it. A refresh spawns one MovementSelector per reachable cell. Hovering a selector
 * highlights its path, and selecting one runs the quest's pre-movement check before passing the
 * path to HeroController.Move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.doors;
using com.ixvoto.gameplay.spells;
using com.ixvoto.gameplay.traps;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using com.ixvoto.gameplay.ui;
using com.ixvoto.quest.common;
using Mirror;

namespace com.ixvoto.gameplay.movement
{   
    public class HeroMovementControl : NetworkBehaviour
    {
        [Tooltip("MovementSelector based Game Object which will be instantiated for each tile.")]
        [SerializeField] private MovementSelector movementTriggerTile = default;


        private HeroController heroController;
        private HeroMovement heroMovement;

        /// <summary>
        /// Kept in step with the tiles under movementTriggerTilesParent: both are cleared together
        /// in ClearMovementTriggerTiles and filled together in CreateNewMovementTriggerTiles.
        /// </summary>
        private readonly Dictionary<Vector3Int, MovementSelector> movementSelectorMap = new Dictionary<Vector3Int, MovementSelector>();

        private bool turnActive;
        private int movementRemaining;
        private bool controllerBusy;

        /// <summary>
        /// Set when the UI is torn down or a door opens, so the next active frame rebuilds the
        /// tiles even if no tracked value changed.
        /// </summary>
        private bool forceRefresh = false;

        private GameObject movementTriggerTilesParent;

        /// <summary>
        /// (-1, -1, -1) stands for no hovered cell. When the last drawn selection differs from the
        /// last hovered one, UpdateMovementTiles redraws the path highlight.
        /// </summary>
        private Vector3Int lastSelectedMovementSelector = new Vector3Int { x = -1, y = -1, z = -1 };
        private Vector3Int selectedMovementSelector = new Vector3Int { x = -1, y = -1, z = -1 };

        private int lastMovementRemaining;
        private bool lastControllerBusy;
        private bool lastMovementActive;
        private Vector3Int lastCheckedPosition;

        /// <summary>
        /// Path to the most recently hovered cell. MoverSelected moves along this path rather than
        /// computing a new one.
        /// </summary>
        private Queue<Vector3Int> lastPath = new Queue<Vector3Int>();


        /// <summary>
        /// With [ClientCallback], these references are cached only on clients. The server-only door
        /// handler does not use them.
        /// </summary>
        [ClientCallback]
        void Awake()
        {
            heroController = this.GetComponent<HeroController>();
            heroMovement = this.GetComponent<HeroMovement>();
        }

        /// <summary>
        /// These events are static and fire for every hero, so each handler checks that the sender
        /// is this hero. Unsubscribing in OnDisable keeps a disabled or destroyed object from
        /// receiving them.
        /// </summary>
        void OnEnable()
        {
            HeroTurnManager.ClientTurnStarted += HandleClientTurnStarted;
            HeroTurnManager.ClientTurnEnded += HandleClientTurnEnded;
            HeroController.ClientBusyChanged += HandleClientControllerBusyChanged;
            HeroTurnEvents.ClientEventsUpdated += HeroTurnEvents_ClientEventsUpdated;
            HeroDoorOpener.ServerDoorOpened += HandleServerHeroOpenedDoor;
        }

        void OnDisable()
        {
            HeroTurnManager.ClientTurnStarted -= HandleClientTurnStarted;
            HeroTurnManager.ClientTurnEnded -= HandleClientTurnEnded;
            HeroController.ClientBusyChanged -= HandleClientControllerBusyChanged;
            HeroTurnEvents.ClientEventsUpdated -= HeroTurnEvents_ClientEventsUpdated;
            HeroDoorOpener.ServerDoorOpened -= HandleServerHeroOpenedDoor;
        }

        /// <summary>
        /// Runs on the owning client. The flag refreshes the tiles on the next active frame, and
        /// the delayed ForceRefresh call refreshes them again one second later.
        /// </summary>
        [TargetRpc]
        void RpcHandleClientHeroOpenedDoor(Door door)
        {
            forceRefresh = true;
            Invoke(nameof(ForceRefresh), 1f);
        }

        [ClientCallback]
        void Update()
        {
            if (!hasAuthority)
            {
                return;
            }

            // Any of these conditions hides the tiles. CleanupUI also sets forceRefresh, so the
            // tiles are rebuilt as soon as movement is possible again.
            if (!turnActive || movementRemaining == 0 || controllerBusy || !heroController.MovementActive)
            {
                lastControllerBusy = controllerBusy;
                lastMovementActive = heroController.MovementActive;
                CleanupUI();
                return;
            }

            UpdateMovementTiles();

            lastControllerBusy = controllerBusy;
            lastMovementActive = heroController.MovementActive;
        }

        [ClientCallback]
        public override void OnStartAuthority()
        {
            base.OnStartAuthority();

            // Create a container object to store our instantiated selectors
            movementTriggerTilesParent = new GameObject("Movement Triggers - " + gameObject.name);
        }

        /// <summary>
        /// The container was created as a separate root object rather than a child of the hero, so
        /// it has to be destroyed here explicitly.
        /// </summary>
        void OnDestroy()
        {
            if (movementTriggerTilesParent != null)
            {
                Destroy(movementTriggerTilesParent);
            }
        }

        public void MoverHovered(Vector3Int pos)
        {
            selectedMovementSelector = pos;
        }

        [Client]
        public void MoverSelected(Vector3Int pos)
        {
            if (lastPath == null)
            {
                return;
            }
            
            // A triggered pit trap cannot be disarmed, so in DisarmTrap mode this selection is
            // refused with a message and no movement starts.
            if(
                heroController.MoveToTrapMode == MoveToTrapMode.DisarmTrap && 
                CellContainsTriggeredPitTrap(pos))
            {
                MessageBoxUI messageBox = FindObjectOfType<MessageBoxUI>();
                messageBox.ShowMessage("Invalid Selection", "This trap has already been triggered and can not be disarmed." +
                                                        "\nYou may attempt to avoid this trap by jumping it, however.",
                                                        MessageBoxUI.MessageBoxType.Close,
                                                        delegate { });
                return;
            }

            StartCoroutine(ProcessMovement(pos));

            // CLEANUP UI HANDLED IN UPDATE.
        }

        /// <summary>
        /// Looks for a triggerable-trap collider in the cell and reports whether its parent PitTrap
        /// has fired. Another kind of trap, or no trap, gives false.
        /// </summary>
        [Client]
        bool CellContainsTriggeredPitTrap(Vector3Int pos)
        {
            if(CollisionTest.CellContains(pos, CollisionTest.TRIGGERABLE_TRAP_ARRAY, out Collider collider))
            {
                PitTrap pitTrap = collider.GetComponentInParent<PitTrap>();
                if(pitTrap == null)
                {
                    return false;
                }

                return pitTrap.GetIsTriggered();
            }
            return false;
        }

        [Client]
        IEnumerator ProcessMovement(Vector3Int pos)
        {
            // Reset for each move, so a cancel from an earlier dialog does not block this one.
            _cancelMovement = false;

            QuestBase quest = FindObjectOfType<QuestBase>();
            QuestBase.PremovementHeroCheckResults movementCheck = quest.PremovementHeroCheck(this.GetComponent<HeroActor>(), Vector3Int.RoundToInt(this.transform.position), pos);

            // Leaving the dungeon waits for the yes/no dialog; any answer other than yes sets
            // _cancelMovement.
            if (movementCheck.Type == QuestBase.PremovementHeroCheckResultsType.ExitDungeon)
            {
                yield return StartCoroutine(DisplayExitDungeonMessageBox());
            }

            if (!_cancelMovement && movementCheck.Type != QuestBase.PremovementHeroCheckResultsType.DisallowMovement)
            {
                // Copies lastPath in order, and Move is called when pos is reached. For example,
                // with lastPath A, B, C and pos B, the queue holds A, B at the call. If pos is not
                // on lastPath, Move is never called.
                Queue<Vector3Int> queue = new Queue<Vector3Int>();
                foreach (Vector3Int movementPosition in lastPath)
                {
                    queue.Enqueue(movementPosition);
                    if (movementPosition == pos)
                    {
                        heroController.Move(queue);
                    }
                }
            }
        }

        bool _cancelMovement = false;

        IEnumerator DisplayExitDungeonMessageBox()
        {
            MessageBoxUI messageBox = FindObjectOfType<MessageBoxUI>();
            bool messageBoxClosed = false;
            messageBox.ShowMessage("Exit Dungeon?", "This movement will cause you to exit the dungeon and leave this quest." +
                                                "\n\nWould you like to proceed?",
                                                MessageBoxUI.MessageBoxType.YesNo,
                                                answer =>
                                                {
                                                    messageBoxClosed = true;
                                                    _cancelMovement = answer != MessageBoxUI.ButtonPressed.yesButton;
                                                });

            yield return new WaitUntil(() => { return messageBoxClosed; });
        }
        

        /// <summary>
        /// The next UpdateMovementTiles sees the selection change and clears every path highlight
        /// before it looks the new value up in the map.
        /// </summary>
        public void ClearPathSelection()
        {
            selectedMovementSelector = new Vector3Int { x = -1, y = -1, z = -1 };
        }

        [Client]
        void UpdateMovementTiles()
        {
            // y is zeroed, so only changes in x and z count as a new position.
            Vector3Int movementPosition = Vector3Int.RoundToInt(transform.position);
            movementPosition.y = 0;

            // The tiles are rebuilt when the step count, cell, busy state or movement-active state
            // changed since the last frame, or when a refresh was forced. Resetting
            // lastSelectedMovementSelector makes the hover highlight redraw on the new tiles.
            if (movementRemaining != lastMovementRemaining || movementPosition != lastCheckedPosition ||
                heroController.Busy != lastControllerBusy || heroController.MovementActive != lastMovementActive || forceRefresh)
            {
                lastMovementRemaining = movementRemaining;
                lastCheckedPosition = movementPosition;
                lastSelectedMovementSelector = new Vector3Int { x = -1, y = -1, z = -1 };
                CreateNewMovementTriggerTiles();
                forceRefresh = false;
            }

            if (lastSelectedMovementSelector != selectedMovementSelector)
            {
                lastSelectedMovementSelector = selectedMovementSelector;

                // Every highlight is cleared first, so the previous path disappears even when the
                // new selection is not a reachable tile.
                foreach (KeyValuePair<Vector3Int, MovementSelector> selectorEntry in movementSelectorMap)
                {
                    selectorEntry.Value.SetPath(false);
                }

                if (movementSelectorMap.ContainsKey(selectedMovementSelector))
                {
                    lastPath = heroMovement.GetPathToCell(selectedMovementSelector);
                    Vector3Int? lastPosition = null;
                    foreach (Vector3Int pathTile in lastPath)
                    {
                        lastPosition = pathTile;

                        if (movementSelectorMap.ContainsKey(pathTile))
                        {
                            movementSelectorMap[pathTile].SetPath(true);
                        }
                    }

                    // In either trap mode, the final cell of the path gets the trap marker. For an
                    // empty path, lastPosition stays null and no marker is set.
                    if(heroController.MoveToTrapMode != MoveToTrapMode.None && lastPosition.HasValue)
                    {
                        if (movementSelectorMap.ContainsKey(lastPosition.Value))
                        {
                            movementSelectorMap[lastPosition.Value].SetTrap();
                        }
                    }
                }

                
            }
        }

        [Client]
        void CreateNewMovementTriggerTiles()
        {
            ClearMovementTriggerTiles();

            int allowedSteps = lastMovementRemaining;

            // Jumping a trap holds one step back from the budget: with 5 steps remaining,
            // destinations are searched with 4.
            if(heroController.MoveToTrapMode == MoveToTrapMode.JumpTrap)
            {
                allowedSteps--;
            }

            foreach (Vector3Int destination in heroMovement.GetAllowedMovementDestinations(allowedSteps))
            {
                MovementSelector mover = CreateNewMovementTriggerTile(destination);
                // Dictionary.Add throws on a repeated key, so each destination returned must be
                // distinct.
                movementSelectorMap.Add(destination, mover);
            }
        }

        MovementSelector CreateNewMovementTriggerTile(Vector3Int position)
        {
            // Parenting each tile under the container lets ClearMovementTriggerTiles find and
            // destroy it. The container exists from OnStartAuthority onward.
            MovementSelector mover = Instantiate(movementTriggerTile,
                                position, Quaternion.identity, movementTriggerTilesParent.transform);
            mover.RegisterNotificationHandlers(MoverHovered, MoverSelected);
            return mover;
        }

        [Client]
        void CleanupUI()
        {
            ClearMovementTriggerTiles();
            forceRefresh = true;
        }

        [Client]
        void ClearMovementTriggerTiles()
        {
            // Unity's Destroy takes effect at the end of the frame, so the children are still
            // present while this loop walks them.
            movementSelectorMap.Clear();

            if (movementTriggerTilesParent != null)
            {
                foreach (Transform child in movementTriggerTilesParent.transform)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        [Client]
        void HandleClientControllerBusyChanged(HeroController sender, bool isBusy)
        {
            if (sender.GetComponent<HeroActor>() == this.GetComponent<HeroActor>())
            {
                controllerBusy = isBusy;
            }
        }

        [Client]
        void HeroTurnEvents_ClientEventsUpdated(HeroTurnEvents sender)
       {
            if (sender.gameObject == gameObject)
            {
                // The remaining step count is read again from the turn validator whenever this
                // hero's turn events change.
                movementRemaining = GetMovementRemainingTurnValidator.GetMovementStepsRemaining(gameObject);
            }
        }

        [Client]
        void HandleClientTurnStarted(HeroTurnManager sender)
        {
            if (sender.GetComponent<HeroActor>() == this.GetComponent<HeroActor>())
            {
                turnActive = true;
            }
        }

        [Client]
        void HandleClientTurnEnded(HeroTurnManager sender)
        {
            if (sender.GetComponent<HeroActor>() == this.GetComponent<HeroActor>())
            {
                turnActive = false;
            }
        }

        [Server]
        void HandleServerHeroOpenedDoor(HeroDoorOpener sender, Door door)
        {
            // Runs on the server. The TargetRpc delivers the refresh to the client that owns this
            // hero.
            if (sender.GetComponent<HeroActor>() == this.GetComponent<HeroActor>())
            {
                RpcHandleClientHeroOpenedDoor(door);
            }
        }

        [Client]
        public void ForceRefresh()
        {
            forceRefresh = true;
        }
    }
}
