/*
 * Drives the movement tiles for the hero that the local client has authority over. While that
 * hero's turn is active, steps remain, the controller is idle and movement is active, it places a
 * selector tile on each reachable cell, highlights the path to the hovered tile and passes the
 * chosen path to HeroController.Move. State arrives through static events for turn start and end,
 * busy changes and turn-event updates, each filtered to this hero. A server-side door event
 * reaches the owning client through a target RPC that forces the tiles to be rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using com.ixvoto.quest.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
	public class HeroMovementControl : NetworkBehaviour
	{
		[SerializeField]
		private GameObject movementTriggerTile = null;

		private HeroController heroController = null;
		private HeroMovement heroMovement = null;

		/// <summary>
		/// Maps a cell to its tile and is cleared along with the tiles. It decides whether a
		/// hovered cell is reachable and which path nodes get highlighted.
		/// </summary>
		private readonly Dictionary<Vector3Int, MovementSelector> movementSelectorMap = 
			new Dictionary<Vector3Int, MovementSelector>();

		/// <summary>
		/// (-1,-1,-1) means nothing is selected. Resetting this after a rebuild makes the path
		/// highlight recompute for the cell currently hovered.
		/// </summary>
		private Vector3Int lastSelectedMovementSelector = new Vector3Int()
		{
			x = -1, y = -1, z = -1
		};

		private Vector3Int selectedMovementSelector = new Vector3Int()
		{
			x = -1, y = -1, z = -1
		};

		/// <summary>
		/// This is the path to the last hovered reachable cell. ProcessMovement moves only if the
		/// selected cell appears in it.
		/// </summary>
		private Queue<Vector3Int> lastPath = new Queue<Vector3Int>();

		private bool turnActive = false;
		private int movementRemaining = 0;

		private bool controllerBusy = false;
		/// <summary>
		/// CleanupUI and the door RPC set this so that the next allowed Update rebuilds the tiles
		/// even when none of the tracked values changed.
		/// </summary>
		private bool forceRefresh = false;

		private GameObject movementTriggerTilesParent = null;

		[ClientCallback]
		private void Awake()
		{
			heroController = GetComponent<HeroController>();
			heroMovement = GetComponent<HeroMovement>();
		}
		
		/// <summary>
		/// The events are static and fire for every hero, so each handler compares the sender's
		/// HeroActor with this one. OnDisable removes the same handlers.
		/// </summary>
		private void OnEnable()
		{
			HeroTurnManager.ClientTurnStarted += HandleClientTurnStarted;
			HeroTurnManager.ClientTurnEnded += HandleClientTurnEnded;

			HeroController.ClientBusyChanged += HandleClientControllerBusyChanged;
			
			HeroTurnEvents.ClientEventsUpdated += HeroTurnEvents_ClientEventsUpdated;

			HeroDoorOpener.ServerDoorOpened += HandleServerHeroOpenedDoor;
		}

		private void OnDisable()
		{
			HeroTurnManager.ClientTurnStarted -= HandleClientTurnStarted;
			HeroTurnManager.ClientTurnEnded -= HandleClientTurnEnded;

			HeroController.ClientBusyChanged -= HandleClientControllerBusyChanged;

			HeroTurnEvents.ClientEventsUpdated -= HeroTurnEvents_ClientEventsUpdated;

			HeroDoorOpener.ServerDoorOpened -= HandleServerHeroOpenedDoor;
		}
		
		[ClientCallback]
		private void Update()
		{
			// Only the owning client shows movement tiles.
			if (!hasAuthority) { return; }
			// While movement is blocked, the tiles are cleared every frame and forceRefresh stays
			// set, so they are rebuilt on the first allowed frame. The snapshots are updated on
			// both branches.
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
		public override void OnStartAuthority() {
			base.OnStartAuthority();
			// This parent exists only on the authority client. New tiles are created under it,
			// clearing destroys its children, and OnDestroy removes it.
			movementTriggerTilesParent = new GameObject("Movement Triggers - " + gameObject.name);
		}

		private void OnDestroy()
		{
			if (movementTriggerTilesParent != null)
			{
				Destroy(movementTriggerTilesParent);
			}
		}

		/// <summary>
		/// This only records the cell. UpdateMovementTiles applies the highlight on the next frame.
		/// </summary>
		public void MoverHovered(Vector3Int pos)
		{
			//toggle highlight current path
			selectedMovementSelector = pos;
		}

		public void MoverSelected(Vector3Int pos)
		{
			//abort if not a valid path
			if (lastPath == null)
			{
				return;
			}

			// This runs as a coroutine because it may wait for an exit-dungeon confirmation.
			StartCoroutine(ProcessMovement(pos));
		}
		
		private IEnumerator ProcessMovement(Vector3Int pos)
		{
			// The flag is reset so that a refusal from an earlier prompt cannot block this move.
			cancelMovement = false;
			
			Vector3Int origin = Vector3Int.RoundToInt( transform.position );
			// QuestBase judges the move from origin to pos. The player is asked only when the
			// result is ExitDungeon.
			if (FindObjectOfType<QuestBase>().PremovementHeroCheck(
				GetComponent<HeroActor>(),
				origin,
				pos
			).Type == QuestBase.PremovementHeroCheckResultsType.ExitDungeon)
			{
				//ask if the player wants to leave the dungeon
				yield return StartCoroutine( DisplayExitDungeonMessageBox() );
			}

			//did we cancel the movement based on confirmation?
			if (!cancelMovement)
			{
				//create new queue from last path
				Queue<Vector3Int> path = new Queue<Vector3Int>();
				// Nodes are copied in order, and Move is called once the node equal to pos has
				// been enqueued. If pos is not in lastPath, Move is never called.
				foreach (Vector3Int node in lastPath)
				{
					path.Enqueue(node);

					//move once target has been added
					if (node == pos)
					{
						heroController.Move(path);
					}
				}
			}
		}

		/// <summary>
		/// Shows a Yes/No box and yields until its callback runs. Any answer other than yes sets
		/// cancelMovement, which ProcessMovement reads after this returns.
		/// </summary>
		private IEnumerator DisplayExitDungeonMessageBox()
		{
            //get message box reference
            MessageBoxUI messageBox = FindObjectOfType<MessageBoxUI>();

			//prepare for message box to close
			bool messageBoxClosed = false;
			
			//display messagebox
			messageBox.ShowMessage(
				"Exit Dungeon?",
				"This movement will cause you to exit the dungeon and leave this quest.\n\nWould you like to proceed?",
				MessageBoxUI.MessageBoxType.YesNo,
				(MessageBoxUI.ButtonPressed answer) => 
				{
					//notify messagebox closed
					messageBoxClosed = true;

					//set cancel movement based on confirmation
					cancelMovement = (answer != MessageBoxUI.ButtonPressed.yesButton);
				}
			);

			//wait for messagebox to close
			yield return new WaitUntil(
				() => { return messageBoxClosed; }
			);
		}

		/// <summary>
		/// This flag is shared by ProcessMovement and the message box callback.
		/// </summary>
		private bool cancelMovement = false;

		/// <summary>
		/// Resetting to the sentinel makes the next UpdateMovementTiles unmark every tile's path
		/// highlight.
		/// </summary>
		public void ClearPathSelection()
		{
			selectedMovementSelector = new Vector3Int()
			{
				x = -1, y = -1, z = -1
			};
		}

		[Client]
		private void UpdateMovementTiles()
		{
			//check if we need to move our tiles
			Vector3Int pos = Vector3Int.RoundToInt(transform.position);
			// Dropping the height means only horizontal position changes count as a move.
			pos.y = 0;
			if (movementRemaining != lastMovementRemaining ||
				pos != lastCheckedPosition ||
				heroController.Busy != lastControllerBusy ||
				heroController.MovementActive != lastMovementActive ||
				forceRefresh)
			{
				//save for future checks
				lastMovementRemaining = movementRemaining;
				lastCheckedPosition = pos;

				//invalidate current selected tile
				lastSelectedMovementSelector = new Vector3Int()
				{
					x = -1, y = -1, z = -1
				};

				//create movement tiles
				CreateNewMovementTriggerTiles();
				// forceRefresh is cleared only after the rebuild has happened.
				forceRefresh = false;
			}
			
			//update path for selected
			if (lastSelectedMovementSelector != selectedMovementSelector)
			{
				// The path is recomputed only when the hovered cell changes. All tiles are
				// unmarked first, then each path node that has a tile is marked, and nodes without
				// a tile are skipped.
				lastSelectedMovementSelector = selectedMovementSelector;

				//clear paths
				foreach (var movementSelector in movementSelectorMap)
				{
					movementSelector.Value.SetPath(false);
				}

				//now update selected path
				if (movementSelectorMap.ContainsKey(selectedMovementSelector))
				{
					lastPath = heroMovement.GetPathToCell(selectedMovementSelector);

					//update movement selectors
					foreach (var node in lastPath)
					{
						if (movementSelectorMap.ContainsKey(node))
						{
							movementSelectorMap[node].SetPath(true);
						}
					}
				}
			}
		}

		[Client]
		private void CreateNewMovementTriggerTiles()
		{
			//clear all triggers
			ClearMovementTriggerTiles();

			//create new tiles
			foreach (var movementLocation in heroMovement.GetAllowedMovementDestinations(lastMovementRemaining))
			{
				//create tile
				var movementSelector = CreateNewMovementTriggerTile(movementLocation);

				// Dictionary.Add throws on a repeated cell, so each destination must be unique.
				// The map must also be cleared first, which ClearMovementTriggerTiles does.
				movementSelectorMap.Add(movementLocation, movementSelector);
			}
		}

		private MovementSelector CreateNewMovementTriggerTile(Vector3Int position)
		{
			// This needs movementTriggerTilesParent from OnStartAuthority, and the prefab must
			// carry a MovementSelector.
			var movementSelector = GameObject.Instantiate(
				movementTriggerTile,
				position,
				Quaternion.identity,
				movementTriggerTilesParent.transform
			).GetComponent<MovementSelector>();

			movementSelector.SetMovementParent(this);

			return movementSelector;
		}

		[Client]
		private void CleanupUI()
		{
			ClearMovementTriggerTiles();
			// Clearing the tiles here sets forceRefresh so they are rebuilt when movement is
			// allowed again.
			forceRefresh = true;
		}

		[Client]
		private void ClearMovementTriggerTiles()
		{
			//clear mapping of movement selectors
			movementSelectorMap.Clear();

			//remove all child instances
			if (movementTriggerTilesParent != null)
			{
				// Unity defers Destroy to the end of the frame, so destroying children while
				// iterating over the transform is allowed.
				foreach (Transform child in movementTriggerTilesParent.transform)
				{
					Destroy(child.gameObject);
				}
			}
		}

		[Client]
		void HandleClientControllerBusyChanged(HeroController sender, bool isBusy)
		{
			//make sure this is my controller
			if (sender.GetComponent<HeroActor>() != GetComponent<HeroActor>()) { return; }

			//update controller status
			controllerBusy = isBusy;
		}

		[Client]
		void HeroTurnEvents_ClientEventsUpdated(HeroTurnEvents sender)
		{
			//abort if not me
			if (sender.gameObject != gameObject) { return; }

			//update our movement remaining
			movementRemaining = GetMovementRemainingTurnValidator.GetMovementStepsRemaining(gameObject);
		}

		[Client]
		void HandleClientTurnStarted(HeroTurnManager sender)
		{
			if (sender.GetComponent<HeroActor>() != GetComponent<HeroActor>()) { return; }
			turnActive = true;
		}

		[Client]
		void HandleClientTurnEnded(HeroTurnManager sender)
		{
			if (sender.GetComponent<HeroActor>() != GetComponent<HeroActor>()) { return; }

			turnActive = false;
		}

		/// <summary>
		/// ServerDoorOpened fires only after the door reports IsOpened. The RPC then goes to the
		/// client that owns this hero.
		/// </summary>
		[Server]
		void HandleServerHeroOpenedDoor(HeroDoorOpener sender, Door door)
		{
			//only care about our hero
			if (sender.GetComponent<HeroActor>() != GetComponent<HeroActor>()) { return; }

			//notify client hero opened door
			RpcHandleClientHeroOpenedDoor(door);
		}

		[TargetRpc]
		void RpcHandleClientHeroOpenedDoor(Door door)
		{
			//make sure update occurs
			forceRefresh = true;
		}

		/// <summary>
		/// UpdateMovementTiles and Update compare the current state against these snapshots to
		/// decide whether to rebuild the tiles.
		/// </summary>
		private int lastMovementRemaining = 0;
		private bool lastControllerBusy = false;
		private bool lastMovementActive = false;
		private Vector3Int lastCheckedPosition = new Vector3Int();
	}
}
