/*
 * Three quest scripts and one enemy AI. RaceAgainstTime registers two special treasure rooms when
 * the server starts; each room holds coroutine handlers that show a message box and then grant
 * coins, give an item or deal damage to the hero. Both quests route hero movement through
 * CheckStairwayExitAttempt twice: on the client before a move, and on the server when an actor
 * enters a cell. A non-null result from that check replaces the base result. ReturntoBarakTor
 * blocks the stairway exit until the server has recorded the Witch Lord's death. BalurTeleportAi
 * hands its whole turn to the scene's TheFireMage.
 */
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.quest;
using com.ixvoto.quest.common;
using Mirror;
using System.Collections;
using UnityEngine;

namespace com.ixvoto.quest
{
    /// <summary>
    /// Quest whose stairway exit has no completion condition: heroes only need to reach it.
    /// </summary>
    public class RaceAgainstTime : QuestBase
    {
        /// <summary>
        /// Base setup runs before the treasure rooms are registered.
        /// </summary>
        public override void OnStartServer()
        {
            base.OnStartServer();
            RegisterTreasureCells();
        }

        public override string GetQuestInstructions() { return "A guide has led you into an underground maze that is rumored to hold a great secret. He has led you down many dark corridors and finally you find yourself in a room with three doors. Suddenly the guide puts out his torch and in the darkness you hear him laugh. 'Farewell, my Heroes,' he sneers as he makes his escape. You realize to your horror that it is a trap! You must escape (make it back to the stairway) or perish in this dark, forgotten hole."; }
        public override string GetQuestName() { return "Race Against Time"; }

        #region Treasure Cells

        /// <summary>
        /// Keys 4 and 5 select which rooms get special treasure behaviour. Only room C sets
        /// TreasureTrapped, so only it supplies the trigger, search-for-traps and disarm handlers.
        /// </summary>
        [Server]
        void RegisterTreasureCells()
        {
            var treasureB = new QuestRoomSpecialTreasure()
            {
                Quest = this,
                TreasureSearchHandler = TreasureRoomBHandler,
            };
            specialTreasureRooms.Add(4, treasureB);

            var treasureC = new QuestRoomSpecialTreasure()
            {
                Quest = this,
                TreasureTrapped = true,
                TreasureSearchAndTriggerTrapHandler = TreasureRoomCSearchTriggerHandler,
                TreasureSearchHandler = TreasureRoomCHandler,
                TreasureSearchForTrapsHandler = TreasureRoomCSearchForTrapsHandler,
                TreasureDisarmSuccessfulHandler = TreasureRoomCDisarmSuccessfulHandler,
                TreasureDisarmFailedHandler = TreasureRoomCDisarmFailedHandler,
            };
            specialTreasureRooms.Add(5, treasureC);
        }

        /// <summary>
        /// Shows the message, then credits coins only if the hero has a Purse. Without a Purse
        /// nothing is granted and no error is logged.
        /// </summary>
        [Server]
        IEnumerator TreasureRoomBHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "These treasure chests each contain 100 gold coins.");

            var heroPurse = hero.GetComponent<Purse>();
            if (heroPurse != null)
            {
                heroPurse.ServerModifyCoins(200);
            }

            yield break;
        }

        /// <summary>
        /// Room C's search result when the trapped path is not used. It adds the item by its fixed
        /// ID straight to the hero's Inventory.
        /// </summary>
        [Server]
        IEnumerator TreasureRoomCHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "The chest contains an artifact called the Elixer of Life.");

            hero.GetComponent<Inventory>().AddItem(InventoryItem.GetFromID("4c369156-1652-4f79-9cc6-577bcc12a29f"));
            yield break;
        }

        /// <summary>
        /// The item is added before the health lookup. A hero without CharacterHealth still keeps
        /// the item and only produces an error log.
        /// </summary>
        [Server]
        IEnumerator TreasureRoomCSearchTriggerHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "The treasure chest contains a trap with poisonous gas.\nYou lose 3 body point in damage\nThe chest contains an artifact called the Elixer of Life.");

            hero.GetComponent<Inventory>().AddItem(InventoryItem.GetFromID("4c369156-1652-4f79-9cc6-577bcc12a29f"));

            var heroHealth = hero.GetComponent<CharacterHealth>();
            if (heroHealth == null)
            {
                Debug.LogError($"Hero {hero.name} has no CharacterHealth component.");
                yield break;
            }

            // Yielding the AdjustHealth result makes the caller's coroutine wait until the 3
            // points of damage have been applied.
            yield return heroHealth.AdjustHealth(-3);
        }

        [Server]
        IEnumerator TreasureRoomCSearchForTrapsHandler(GameObject hero)
        {
            RpcMessageBox("Treasure Chest Trap", "The treasure chest has a trap with poisonous gas in it.");

            yield break;
        }

        [Server]
        IEnumerator TreasureRoomCDisarmSuccessfulHandler(GameObject hero)
        {
            RpcMessageBox("Disarm Trap", "You have successfully disarmed the trap.");

            yield break;
        }

        /// <summary>
        /// Deals the same 3 points of damage as a triggered trap, but gives no item.
        /// </summary>
        [Server]
        IEnumerator TreasureRoomCDisarmFailedHandler(GameObject hero)
        {
            RpcMessageBox("Disarm Trap", "You have failed to disarm the trap.\nYou take 3 body points of damage");

            var heroHealth = hero.GetComponent<CharacterHealth>();
            if (heroHealth == null)
            {
                Debug.LogError($"Hero {hero.name} has no CharacterHealth component.");
                yield break;
            }

            yield return heroHealth.AdjustHealth(-3);
        }

        #endregion

        #region Movement Validation

        /// <summary>
        /// A null requirement and an empty message are passed, so this quest adds no exit
        /// condition. Any non-null result skips the base movement check.
        /// </summary>
        [Client]
        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            var stairwayCheck = CheckStairwayExitAttempt(heroActor, initialPosition, newPosition, null, "");
            if (stairwayCheck != null)
                return stairwayCheck.Value;

            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        /// <summary>
        /// Server-side counterpart to the client pre-check, run each time an actor enters a cell.
        /// </summary>
        [Server]
        public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            var stairwayCheck = CheckStairwayExitAttempt(actorObject, actorPos);
            if (stairwayCheck != null)
                return stairwayCheck.Value;

            return base.ActorEnteredCell(actorObject, actorPos);
        }

        #endregion
    }

    public class ReturntoBarakTor : QuestBase
    {
        /// <summary>
        /// Synced so the client-side movement check reads the kill state that the server recorded.
        /// </summary>
        [SyncVar] bool witchLordKilled;

        public override string GetQuestInstructions() { return "Now that you have found the Spirit Blade, you must return to Barak Tor and defeat the Witch Lord. The Emperor has ridden forth to meet the eastern Orcs at Black Fire Pass. If you fall, the Witch Lord will lead his army of Undead and attack the Emperor's forces from the rear. Then nothing will remain to prevent the forces of Chaos from overrunning the land!"; }
        public override string GetQuestName() { return "Return to Barak Tor"; }

        #region Movement Validation

        [Client]
        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            // The lambda ignores its hero argument: once the Witch Lord is dead, every hero may
            // leave. Until then, the given message is used.
            var stairwayCheck = CheckStairwayExitAttempt(heroActor, initialPosition, newPosition, (hero) => { return witchLordKilled; }, $"Quest requirements have not been completed.\n\nYou must seek out the Witch Lord before leaving.");
            if (stairwayCheck != null)
                return stairwayCheck.Value;

            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        [Server]
        public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            var stairwayCheck = CheckStairwayExitAttempt(actorObject, actorPos);
            if (stairwayCheck != null)
                return stairwayCheck.Value;

            return base.ActorEnteredCell(actorObject, actorPos);
        }

        #endregion

        #region Kills & NPC defaults

        [Server]
        public override void HeroKilledEnemy(GameObject hero, GameObject enemy)
        {
            // Matches the enemy GameObject's exact name, so a differently named object never sets
            // the flag.
            if (enemy.name == "Witch Lord")
                witchLordKilled = true;
        }
        #endregion

    }

    public class BalurTeleportAi : EnemyAI
    {
        /// <summary>
        /// Returns the largest float value, so no finite rating can exceed it.
        /// </summary>
        public override float CalculateActionRating()
        {
            return float.PositiveInfinity;
        }

        public override System.Collections.IEnumerator ProcessEnemyTurn()
        {
            // Uses the first TheFireMage found in the scene and waits for its teleport coroutine,
            // passing this Balur's GameObject.
            var mage = FindObjectOfType<TheFireMage>();
            yield return StartCoroutine(mage.ProcessTeleportBalur(gameObject));
        }
    }
}
