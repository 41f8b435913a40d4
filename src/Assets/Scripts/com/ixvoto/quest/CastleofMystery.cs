using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mirror;
using com.ixvoto.common.types;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.combat;
using com.ixvoto.gameplay.discovery;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.movement;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.ui;
using com.ixvoto.quest.common;

namespace com.ixvoto.quest
{
    /// <summary>
    /// Heroes are teleported by a two-dice roll when they step on teleporter cells. The stairway
    /// opens only after the gold mine is found. The quest ends when no enemies remain at the start
    /// of a turn.
    /// </summary>
    public class CastleofMystery : QuestBase
    {
        /// <summary>
        /// Reference to each teleporter spot in this quest
        /// </summary>
        [SerializeField] private CastleOfMysteryTeleporterCells[] teleporterCells;

        /// <summary>
        /// Reference to all small teleportation locations in the quest.
        /// </summary>
        [SerializeField] private CastleOfMysteryTeleportationTarget[] teleportationTargetCells;

        /// <summary>
        /// Amount of time in seconds to display the dice roll animation
        /// </summary>
        [Tooltip("Amount of time in seconds to display the dice roll animation")]
        [SerializeField] private float rollMovementDisplayTime = 1f;

        /// <summary>
        /// Amount of time in seconds for the players reaction after the dice animation
        /// </summary>
        [Tooltip("Amount of time in seconds to display the dice roll animation")]
        [SerializeField] private float rollReactionDisplayTime = 2.5f;

        /// <summary>
        /// Whether the heroes are allowed to leave the quest through the stairway
        /// </summary>
        [SyncVar] private bool allowExit;

        /// <summary>
        /// This flag is server-only and not synced. It stops AllMonstersKilled from being started
        /// more than once.
        /// </summary>
        private bool gameEndProcessing;

        /// <summary>
        /// Tracks the turn number on which each hero last teleported
        /// </summary>
        readonly SyncDictionary<HeroType, int> lastTeleportationTurn = new SyncDictionary<HeroType, int>();

        public override void OnStartServer()
        {
            base.OnStartServer();

            RegisterTreasureCells();
            
            // Identify all character types available in the game and initialize the sync dictionary to track teleportation turns.
            foreach(HeroType heroType in HeroTypeUtils.GetNormalCharacterTypes())
            {
                // -1 marks a type that has not teleported yet. It never matches the current turn
                // as long as turn numbers are not negative.
                lastTeleportationTurn.Add(heroType, -1);
            }
        }
        
        /// <summary>
        /// Gets quest instructions for this quest
        /// </summary>
        /// <returns>Quest instructions text</returns>
        public override string GetQuestInstructions()
        {
            return
                "Long ago, a wizard named Ollar discovered the entrance to a gold mine. Using his great powers, he built a magic castle above the mine to protect it. The lower chamber of the castle has many magical doors and is guarded by a host of monsters who were trapped in time. Can you find the entrance to the gold mine? Others have tried, but the castle thwarted them every time.";
        }

        /// <summary>
        /// Gets the friendly quest name
        /// </summary>
        /// <returns>Quest name</returns>
        public override string GetQuestName() => "Castle of Mystery";


        /// <summary>
        /// Server handler for when a hero encounters a wandering monster
        /// </summary>
        /// <param name="hero">The hero triggering the encounter</param>
        /// <returns>Iterator handle</returns>
        [Server]
        protected override IEnumerator ProcessWanderingMonster(GameObject hero)
        {
            // This replaces the base wandering-monster handling with a message only. No monster
            // appears.
            RpcMessageBox("Wandering Monster", "Ollar's ghost appears, chuckles madly, and disappears.");
            yield break;
        }

        /// <summary>
        /// Connect mapped room numbers to specific game events
        /// </summary>
        [Server]
        private void RegisterTreasureCells()
        {
            specialTreasureRooms.Add(10, new QuestRoomSpecialTreasure
            {
                Quest = this,
                TreasureSearchHandler = TreasureRoomAHandler
            });
            
            specialTreasureRooms.Add(17, new QuestRoomSpecialTreasure
            {
                Quest = this,
                TreasureSearchHandler = TreasureRoomBHandler
            });
            
        }
        
        /// <summary>
        /// Handles the special treasure in room 10
        /// </summary>
        /// <param name="hero">Hero searching the treasure</param>
        [Server]
        private IEnumerator TreasureRoomAHandler(GameObject hero)
        {
            // When a hero searches this cell, they gain a ring of return as special treasure
            RpcMessageBox("Special Treasure", "You find that one of the defeated Chaos Warriors was " +
                                              "wearing\na magical artifact called the Ring of Return " +
                                              "and claim it\nas your own.");

                
            // Add the item to the invenotry
            hero.GetComponent<Inventory>().AddItem(InventoryItem.GetFromID("40b5016d-8861-4edf-b097-f8dcdb8b66d9"));
            
            yield break;
        }

        /// <summary>
        /// Handles the special treasure in room 17
        /// </summary>
        /// <param name="hero">Hero searching the treasure</param>
        [Server]
        private IEnumerator TreasureRoomBHandler(GameObject hero)
        {
            RpcMessageBox("Gold Mine!", "You have found the gold mine and can pick up and carry 5,000\n" +
                                        "gold coins. However, as long as you are carrying the gold,\n" +
                                        "you may not attack or defend yourself. If you put the gold\n" +
                                        "down, it will disappear back into the mine.");

            // allowExit is a SyncVar, so the client-side stairway check sees the mine as found.
            allowExit = true;

            yield break;
        }

        [Client]
        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, 
            Vector3Int initialPosition, Vector3Int newPosition)
        {
            // Check overrides for actions stopping location
            PremovementHeroCheckResults? checkResults = CheckStairwayExitAttempt(heroActor, initialPosition,
                newPosition, (HeroActor hero) => allowExit,
                "Quest requirements have not been completed." +
                "\n\nYou must seek out the entrance to the mine before exit.");

            if (checkResults != null)
            {
                return (PremovementHeroCheckResults) checkResults;
            }
            
            // Check if teleporting this turn
            checkResults = CheckLeaveRoomAttempt(heroActor, initialPosition, newPosition);

            if (checkResults != null)
            {
                return (PremovementHeroCheckResults)checkResults;
            }

            // No overrides, use base logic
            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        [Client]
        private PremovementHeroCheckResults? CheckLeaveRoomAttempt(HeroActor heroActor, Vector3Int initialPosition,
            Vector3Int newPosition)
        {
            TurnManager turnManager = FindObjectOfType<TurnManager>();
            HeroType heroType = heroActor.HeroType;
            
            // Only restrict heroes that teleported during the current turn
            if (lastTeleportationTurn[heroType] != turnManager.TurnNumber) return null;
            
            // Loop through the teleporters and block a move onto any of them
            foreach (CastleOfMysteryTeleporterCells cell in teleporterCells)
            {
                if (Vector3Int.RoundToInt(cell.gameObject.transform.position) == newPosition)
                {
                    // Send a feedback message and cancel the move
                    FindObjectOfType<MessageBoxUI>().ShowMessage("Invalid Move", "You are unable to leave the room on the same turn in\n" +
                                              "which you entered it.", MessageBoxUI.MessageBoxType.Close, (answer) => { });
                    return new PremovementHeroCheckResults
                    {
                        Type = PremovementHeroCheckResultsType.DisallowMovement
                    };
                }
            }

            return null;
            
        }

        [Server]
        public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            // Check overrides for actions stopping location
            ActorEnterCellFeedback? overrideResult = CheckStairwayExitAttempt(actorObject, actorPos);

            if (overrideResult != null)
            {
                return (ActorEnterCellFeedback)overrideResult;
            }
                
            // Only heroes trigger teleports by stepping on a cell. Enemies move only when landed
            // on.
            if (HeroEnteredTeleportCell(actorObject, actorPos))
            {
                TurnManager turnManager = FindObjectOfType<TurnManager>();
                HeroActor heroActor = actorObject.GetComponent<HeroActor>();

                if (heroActor != null && turnManager != null)
                {
                    // Remember the turn on which the hero teleported
                    lastTeleportationTurn[heroActor.HeroType] = turnManager.TurnNumber;
                }
                
                // Movement ends on the teleporter and TeleportActor is handed back as the method
                // to run.
                return new ActorEnterCellFeedback
                {
                    Type = ActorEnterCellFeedbackType.EndMovement,
                    Method = TeleportActor
                };
                
            }

            // No override... use default logic.
            return base.ActorEnteredCell(actorObject, actorPos);
        }

        /// <summary>
        /// Checks whether a hero entered a teleport cell
        /// </summary>
        /// <param name="actorObject">Actor checked.</param>
        /// <param name="actorPos">Actor position.</param>
        /// <returns>True if moving a hero onto a teleport cell</returns>
        [Server]
        private bool HeroEnteredTeleportCell(GameObject actorObject, Vector3Int actorPos)
        {
            // Confirm the object is a hero
            if (actorObject.GetComponent<HeroActor>() == null) return false;

            // Loop through all teleporters to see if one is at the position
            foreach (CastleOfMysteryTeleporterCells cell in teleporterCells)
            {
                if (Vector3Int.RoundToInt(cell.gameObject.transform.position) == actorPos)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Rolls the dice and teleports the actor to the matching target cell
        /// </summary>
        /// <param name="actorObject">Actor to teleport</param>
        /// <param name="actorPos">Actor's current square position.</param>
        /// <returns>Iterator handle</returns>
        [Server]
        private IEnumerator TeleportActor(GameObject actorObject, Vector3Int actorPos)
        {
            // If the actor stands on neither kind of cell, no sum is excluded from the roll.
            int[] possibleRollResults = new int[0];
            
            // Determine which teleportation cell this actor was on
            foreach (CastleOfMysteryTeleporterCells cell in teleporterCells)
            {
                if (Vector3Int.RoundToInt(cell.gameObject.transform.position) == actorPos)
                {
                    possibleRollResults = cell.RoomRolls;
                }
            }
            
            // Determine which teleportation target cell the actor is standing on
            foreach (CastleOfMysteryTeleportationTarget cell in teleportationTargetCells)
            {
                // This loop runs second, so a target cell's own rolls take priority. The actor
                // cannot be sent back to the cell it stands on.
                if (Vector3Int.RoundToInt(cell.gameObject.transform.position) == actorPos)
                {
                    possibleRollResults = cell.DestinationRolls;
                }
            }
            
            // Build a two-dice roll, analyze its results, then indicate where the actor teleports to.
            List<int> diceResults;
            int diceResult;

            // If the room results are in the possible results for the room the hero
            // transports from, keep rolling.
            do
            {
                // Show 2 dice
                diceResults = new List<int>();
                diceResult = 0;

                // Build simulated results
                for (int result = 0; result < 2; result++)
                {
                    int movementResult = HeroMovementDiceRoller.GetMovementDieRoll();

                    // Sum amount of movement that should occur
                    diceResult += movementResult;

                    // Track result
                    diceResults.Add(movementResult);
                }
            } while (possibleRollResults.Contains(diceResult));

            // Send an animation to all clients
            RpcStartRollMovement(2);

            // Wait while the dice roll animation is displayed
            yield return new WaitForSecondsRealtime(rollMovementDisplayTime);

            // Show the results to all clients
            RpcMovementRollResults(diceResults.ToArray());
            
            // Wait for all players to see the results
            yield return new WaitForSecondsRealtime(rollReactionDisplayTime);

            // Teleport the actor to the cell matching the roll
            yield return StartCoroutine(TeleportActorTo(actorObject, diceResult));
        }

        [Server]
        private IEnumerator TeleportActorTo(GameObject actorObject, int newDiceResult)
        {
            // This stays at (0,0,0) if no target lists the sum. If several targets list it, the
            // last one wins.
            Vector3Int newPosition = new Vector3Int();

            foreach (CastleOfMysteryTeleportationTarget cell in teleportationTargetCells)
            {
                if (cell.DestinationRolls.Contains(newDiceResult))
                {
                    newPosition = Vector3Int.RoundToInt(cell.transform.position);
                }
            }

            GameObject objectOnTeleportLocation = null;
            
            // The occupant is found before the move, otherwise the test could find the arriving
            // actor itself.
            if (CollisionTest.CellContains(newPosition, new []{"Hero", "Enemy"}, out Collider objectCollider))
            {
                objectOnTeleportLocation = objectCollider.gameObject;
            }
        
            // Set actor in position
            actorObject.transform.SetPositionAndRotation(newPosition, Quaternion.identity);

            // Focus camera
            FindObjectOfType<CharacterMover>().RpcFocusCamera(newPosition);


            // Hero moved, run visibility discovery
            VisibilityDiscoverer visibilityDiscoverer = actorObject.GetComponent<VisibilityDiscoverer>();

            if (visibilityDiscoverer != null)
            {
                visibilityDiscoverer.RunVisibilityDiscovery();
            }

            HeroActor heroActor;

            // If landing on top of a character, teleport them away
            if (objectOnTeleportLocation != null)
            {
                // Object on the teleport spot is a hero
                heroActor = objectOnTeleportLocation.GetComponentInParent<HeroActor>();

                // Check if the object on the location was a hero
                if (heroActor != null)
                {
                    // Tell the client about the damage in the hero's log
                    RpcMessageBox("Damage Taken", heroActor.HeroName + " takes 1 point of damage " +
                                                                                    "\nfrom being teleported on top of.");

                    // Wait a second so that the client message shows before the hero teleports back
                    yield return new WaitForSeconds(1f);

                    int heroHealth = 0;
                    CharacterHealth charHealth = heroActor.GetComponent<CharacterHealth>();

                    if (charHealth != null)
                    {
                        // The adjustment is awaited, so Health is read after the damage has been
                        // applied.
                        yield return charHealth.AdjustHealth(-1);
                        heroHealth = charHealth.Health;
                    }
                    else
                    {
                        Debug.LogError("Hero " + heroActor.gameObject.name +
                                       " does not contain component CharacterHealth!");
                    }

                    // If still alive, teleport them elsewhere
                    if (heroHealth > 0)
                    {
                        // The displaced hero rolls from its own cell with that cell's exclusions.
                        // Landing on someone else repeats the whole chain.
                        yield return StartCoroutine(
                            TeleportActor(heroActor.gameObject,
                                Vector3Int.RoundToInt(heroActor.gameObject.transform.position)));
                    }
                }

                // The same occupant is also checked for an EnemyActor, so the hero check does not
                // stop the enemy check.
                heroActor = null;

                // Check for monster teleporting on top
                EnemyActor enemyActor = objectOnTeleportLocation.GetComponentInParent<EnemyActor>();

                if (enemyActor != null)
                {
                    // Tell the client about the damage in the hero's log
                    RpcMessageBox("Damage Taken", enemyActor.EnemyName +
                                                                                        " takes 1 point of damage " +
                                                                                    "\nfrom being teleported on top of.");

                    // Wait a second for the message to finish
                    yield return new WaitForSeconds(1f);

                    int enemyHealth = 0;
                    CharacterHealth charHealth = enemyActor.GetComponent<CharacterHealth>();

                    if (charHealth != null)
                    {
                        yield return charHealth.AdjustHealth(-1);
                        enemyHealth = charHealth.Health;
                    }
                    else
                    {
                        Debug.LogError("Hero " + enemyActor.gameObject.name +
                                       " does not contain component CharacterHealth!");
                    }

                    // If the monster is still alive, teleport it elsewhere
                    if (enemyHealth > 0)
                    {
                        yield return StartCoroutine(TeleportActor(enemyActor.gameObject,
                            Vector3Int.RoundToInt(enemyActor.gameObject.transform.position)));
                    }

                    enemyActor = null;
                    
                }
            }
        }

        [ClientRpc]
        private void RpcStartRollMovement(int diceCount)
        {
            FindObjectOfType<MovementDiceRollUI>().StartDiceRoll(diceCount);
        }

        [ClientRpc]
        private void RpcMovementRollResults(int[] diceOutcome)
        {
            FindObjectOfType<MovementDiceRollUI>().StopDiceRoll(diceOutcome);
        }
            
        [Server]
        public override void NotifyTurnStarting()
        {
            if(gameEndProcessing) return;
            
            // An empty scene of EnemyActor objects at the start of a turn ends the quest.
            if(FindObjectsOfType<EnemyActor>().Count() == 0)
            {
                gameEndProcessing = true;
                StartCoroutine(AllMonstersKilled());
            }
        }
        
        /// <summary>
        /// Handler for when all monsters have been killed in the quest
        /// </summary>
        [Server]
        private IEnumerator AllMonstersKilled()
        {
            // Identify all heroes and exit them from the quest
            HeroActor[] heroActors = FindObjectsOfType<HeroActor>();

            // Exit each hero
            foreach (HeroActor heroActor in heroActors)
            {
                // Exits are spaced 0.25 s apart. Four heroes take one second in total.
                yield return new WaitForSeconds(0.25f);

                HeroExitDungeon(heroActor);
            }
        }
    
    }
}
