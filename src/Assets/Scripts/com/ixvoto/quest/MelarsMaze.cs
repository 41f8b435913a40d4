/*
 * Runs the server-side rules of a maze quest. When the server starts, it registers a coroutine
 * handler for each of four special treasure rooms, keyed by room number. Each handler shows a
 * message on all clients and then gives the searching hero an item or coins, deals damage, or
 * changes the scene. Finding the talisman sets a synced flag, and the client-side movement check
 * reads that flag to decide whether a hero may leave by the stairway. A gargoyle message is shown
 * once when a hero reaches room 3, and the second opening of a gargoyle door swaps the inert
 * gargoyle for a live, network-spawned one.
 */
using System.Collections;
using com.ixvoto.gameplay;
using com.ixvoto.quest.common;
using UnityEngine;
using Mirror;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.doors;
using com.ixvoto.gameplay.inventory;

namespace com.ixvoto.quest
{
    public class MelarsMaze : QuestBase
    {
        [SerializeField]
        private SecretDoor secretDoorE = null;

        [SerializeField]
        private GameObject throne = null;

        [SerializeField]
        private GameObject throneWall = null;

        [SerializeField]
        private GameObject gargoyleObject = null;

        [SerializeField]
        private GameObject liveGargoyle = null;

        [SerializeField]
        private Door[] gargoyleDoors = null;

        /// <summary>
        /// SyncVar so that clients, which run PremovementHeroCheck, see the value the server sets
        /// in TreasureRoomDHandler.
        /// </summary>
        [SyncVar]
        private bool allowExit = false;
        /// <summary>
        /// Server-only latch so the gargoyle message is sent a single time, however many heroes or
        /// moves reach room 3.
        /// </summary>
        private bool gargoyleSpotted = false;
        /// <summary>
        /// Counts every open event from any of the gargoyle doors, including repeat openings of the
        /// same door.
        /// </summary>
        private int gargoyleDoorOpenCount = 0;

        /// <summary>
        /// ServerCallback lets the body run only while a server is active, so only the server hears
        /// door-open events and counts them.
        /// </summary>
        [ServerCallback]
        private void Awake()
        {
            foreach(var door in gargoyleDoors) {
                door.ServerDoorOpened += GargoyleDoorOpened;
            }
        }

        public override void OnStartServer()
        {
            base.OnStartServer();
            // Registered here, after the base start-up, so the handler table is filled before any
            // hero can search on the server.
            RegisterTreasureCells();
        }

        public override string GetQuestInstructions()
        {
            return "Long ago, a powerful wizard by the name of Melar created a Talisman of Lore which would enhance the wearer's understanding of magic. It is rumored that Melar hid the Talisman in an underground laboratory at the heart of his Maze, fearing it might be stolen by the evil minions of Zargon. As you search for the Talisman, beware of many traps and deadly monsters.";
        }

        public override string GetQuestName()
        {
            return "Melar's Maze";
        }

        [Server]
        private void RegisterTreasureCells()
        {
            specialTreasureRooms.Add(13, new QuestRoomSpecialTreasure{
                Quest = this,
                TreasureSearchHandler = TreasureRoomAHandler
            });
            // Room 0 is the trapped chest, so it also needs handlers for searching for traps, for
            // searching without disarming, and for each disarm outcome; its plain search handler
            // gives the same 144 coins as the triggered case.
            specialTreasureRooms.Add(0, new QuestRoomSpecialTreasure{
                Quest = this,
                TreasureTrapped = true,
                TreasureSearchAndTriggerTrapHandler = TreasureRoomCSearchTriggerHandler,
                TreasureSearchHandler = TreasureRoomCHandler,
                TreasureSearchForTrapsHandler = TreasureRoomCSearchForTrapsHandler,
                TreasureDisarmSuccessfulHandler = TreasureRoomCDisarmSuccessfulHandler,
                TreasureDisarmFailedHandler = TreasureRoomCDisarmFailedHandler
            });
            specialTreasureRooms.Add(11, new QuestRoomSpecialTreasure{
                Quest = this,
                TreasureSearchHandler = TreasureRoomDHandler
            });
            specialTreasureRooms.Add(12, new QuestRoomSpecialTreasure{
                Quest = this,
                TreasureSearchHandler = TreasureRoomEHandler
            });
        }

        [Server]
        private IEnumerator TreasureRoomAHandler(GameObject hero)
        {
            // The message goes out before the inventory check, so all clients see it even when the
            // hero has no Inventory and gets no item.
            RpcMessageBox(
                "Special Treasure Room",
                "The first Hero to search for treasure will\nfind a half-filled flask sitting on the\nalchemist's bench.  It is a Potion of Healing\nthat will restore up to 2 lost Body Points\nwhen consumed."
            );
            var inventory = hero.GetComponent<Inventory>();
            if (inventory == null)
            {
                Debug.LogError("Hero " + hero.name + " does not have an Inventory component.");
                yield break;
            }
            // Healing Potion
            inventory.AddItem(InventoryItem.GetFromID("6fef4bc0-97c5-40ae-bca9-9b8bf056de5c"));
            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomCHandler(GameObject hero)
        {
            RpcMessageBox(
                "Special Treasure Room",
                "The chest contains 144 gold coins."
            );
            var heroPurse = hero.GetComponent<Purse>();
            if(heroPurse == null)
            {
                Debug.LogError(string.Format("Hero {0} does not have an Purse component.", hero.name));
                yield break;
            }
            heroPurse.ServerModifyCoins(144);
        }

        /// <summary>
        /// Handles a search that sets off the trap. The hero takes 2 damage, and the AdjustHealth
        /// coroutine runs to its end before the coins are added. A hero without CharacterHealth
        /// gets neither damage nor coins.
        /// </summary>
        [Server]
        private IEnumerator TreasureRoomCSearchTriggerHandler(GameObject hero) {
            RpcMessageBox(
                "Special Treasure Room",
                "The treasure chest contains a trap.\nYou lose 2 body points in damage\nThe chest contains 144 gold coins."
            );
            var characterHealth = hero.GetComponent<CharacterHealth>();
            if(characterHealth == null)
            {
                Debug.LogError(string.Format("Hero {0} has no CharacterHealth component.", hero.name));
                yield break;
            }
            yield return characterHealth.AdjustHealth(-2);
            var heroPurse = hero.GetComponent<Purse>();
            if(heroPurse == null)
            {
                Debug.LogError(string.Format("Hero {0} does not have an Purse component.", hero.name));
                yield break;
            }
            heroPurse.ServerModifyCoins(144);
            yield break;
        }

        /// <summary>
        /// Only reveals the trap; it changes no state.
        /// </summary>
        [Server]
        private IEnumerator TreasureRoomCSearchForTrapsHandler(GameObject hero) {
            RpcMessageBox(
                "Treasure Chest Trap",
                "The treasure chest has a trap with a poison needle on it."
            );
            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomCDisarmSuccessfulHandler(GameObject hero) {
            RpcMessageBox(
                "Disarm Trap",
                "You have successfully disarmed the trap."
            );
            yield break;
        }

        /// <summary>
        /// A failed disarm deals the same 2 damage as setting off the trap, but gives no coins.
        /// </summary>
        [Server]
        private IEnumerator TreasureRoomCDisarmFailedHandler(GameObject hero) {
            RpcMessageBox(
                "Disarm Trap",
                "You have failed to disarm the trap.\nYou take 2 body point of damage"
            );

            var characterHealth = hero.GetComponent<CharacterHealth>();
            if(characterHealth == null)
            {
                Debug.LogError(string.Format("Hero {0} has no CharacterHealth component.", hero.name));
                yield break;
            }
            yield return characterHealth.AdjustHealth(-2);
            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomDHandler(GameObject hero)
        {
            // Set before the inventory check, so the stairway exit opens even when the Talisman
            // cannot be added.
            allowExit = true;
            RpcMessageBox(
                "Special Treasure Room",
                "The first Hero to search for treasure will\nfind the Talisman of Lore. The Talisman is a\nmagical artifact."
            );
            var inventory = hero.GetComponent<Inventory>();
            if (inventory == null)
            {
                Debug.LogError("Hero " + hero.name + " does not have an Inventory component.");
                yield break;
            }
            // Talisman of Lore
            inventory.AddItem(InventoryItem.GetFromID("cb74afef-5c7d-4cd7-8c60-77674adaa3d5"));
            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomEHandler(GameObject hero)
        {
            RpcMessageBox(
                "Special Treasure Room",
                "You find Melar's Key. Upon touching it, the key\ndisappears, and the trone slides away revealing\na secret door!"
            );
            // The 2-second pause lets players read the message before the throne starts moving.
            yield return new WaitForSeconds(2);
            var timerCurrent = 0f;
            var timerMax = 1f;
            var startPosition = throne.transform.position;
            // The throne slides 1 unit along +z.
            var endPosition = throne.transform.position + new Vector3(0, 0, 1);
            while (timerCurrent < timerMax)
            {
                // timerMax is 1, so the elapsed time is used directly as the lerp factor. At about
                // 60 frames a second, the throne moves roughly 1/60 of a unit each frame.
                throne.transform.position = Vector3.Lerp(startPosition, endPosition, timerCurrent);
                yield return new WaitForEndOfFrame();
                timerCurrent += Time.deltaTime;
            }
            // The loop ends as soon as the time reaches 1, so the last lerp falls short; this
            // snaps the throne exactly to the end point.
            throne.transform.position = endPosition;
            secretDoorE.ServerEnableDoor();
            // The RPC removes the wall on clients and the direct call removes it on the server;
            // the secret door is enabled first.
            RpcDestroyThroneWall();
            DestroyThroneWall();
            yield break;
        }

        /// <summary>
        /// The null check and the reset make repeat calls do nothing, as on a host where the RPC
        /// and the direct call both reach the same object.
        /// </summary>
        private void DestroyThroneWall()
        {
            if(throneWall != null)
            {
                Destroy(throneWall);
                throneWall = null;
            }
        }

        [ClientRpc]
        private void RpcDestroyThroneWall()
        {
            DestroyThroneWall();
        }

        [Client]
        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            // The lambda ignores the hero and returns the synced allowExit, so every hero is
            // blocked from the stairway until the Talisman is found. A non-null result stops the
            // move with the given message.
            if (CheckStairwayExitAttempt(heroActor, initialPosition, newPosition, hero => allowExit, "Quest requirements have not been completed.\n\nYou must seek out the talisman before leaving.") is { } result)
            {
                return result;
            }
            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        [Server]
        public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            // The gargoyle check runs for heroes only and before the stairway handling, so it
            // still runs when the stairway check returns early.
            if(actorObject.GetComponent<HeroActor>() != null)
            {
                CheckGargoyleState(actorObject);
            }
            if(CheckStairwayExitAttempt(actorObject, actorPos) is { } result)
            {
                return result;
            }
            return base.ActorEnteredCell(actorObject, actorPos);
        }

        [Server]
        private void CheckGargoyleState(GameObject hero)
        {
            if(gargoyleSpotted) {
                return;
            }
            // The position is rounded to a grid cell and mapped to a room; only room 3 triggers
            // the message.
            if(!gargoyleSpotted && RoomManager.LocationToRoom(Vector3Int.RoundToInt(hero.transform.position)) == 3)
            {
                gargoyleSpotted = true;
                RpcMessageBox("Strange Occurance", "Upon entering the chamber you notice a Gargoyle that\nappears to be paralyzed. Attacking the Gargoyle seems\nto have no effect. Strange");
            }
        }

        [Server]
        private void GargoyleDoorOpened(Door obj)
        {
            gargoyleDoorOpenCount++;
            // Testing for exactly 2 means the live gargoyle is spawned once, and later openings
            // only raise the count.
            if(gargoyleDoorOpenCount == 2) {
                // The live gargoyle takes the inert one's position and rotation. The inert one is
                // destroyed over the network before the new one is spawned to clients.
                var newGargoyle = Instantiate(liveGargoyle, gargoyleObject.transform.position, gargoyleObject.transform.rotation);
                NetworkServer.Destroy(gargoyleObject);
                NetworkServer.Spawn(newGargoyle);
            }
        }
    }
}
