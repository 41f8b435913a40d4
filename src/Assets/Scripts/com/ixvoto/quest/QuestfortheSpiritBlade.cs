/*
 * Runs the Quest for the Spirit Blade. When the server starts, it registers two special rooms.
 * Searching room 8 gives the hero the Spirit Blade item and sets a quest-wide found flag;
 * searching room 4 adds 200 coins to the hero's purse. The flag is synchronised, so the
 * client-side stairway check can refuse every exit until the blade is found. The server runs its
 * own stairway check whenever an actor enters a cell.
 */
using System.Collections;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.quest.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.quest
{
    public class QuestfortheSpiritBlade : QuestBase
    {
        [SyncVar]
        bool spiritBladeFound = false;

        public override void OnStartServer()
        {
            base.OnStartServer();
            RegisterTreasureCells();
        }

        public override string GetQuestInstructions()
        {
            return "You have awoken the Witch Lord! He will pose a most serious threat to the Emperor in the coming war. The Witch Lord must be destroyed before he can bring his army of Undead to attack the Emperor's forces. Your goal in this Quest is to find the Spirit Blade and return it to safety. Only this ancient weapon can harm the Witch Lord. The Spirit Blde was forged by the Dwarves of the World Edge Mountains and cooled in the Elven Fountain of Leben. The sword now lies somewhere in an ancient ruined temple.";
        }

        public override string GetQuestName()
        {
            return "Quest for the Spirit Blade";
        }
        
        [Server]
        void RegisterTreasureCells()
        {
            // Neither room sets UnlimitedSearchHandler, unlike room 11 in the Prince Magnus quest.
            specialTreasureRooms.Add(8, new QuestRoomSpecialTreasure
            {
                Quest = this,
                TreasureSearchHandler = TreasureRoomAHandler
            });
            specialTreasureRooms.Add(4, new QuestRoomSpecialTreasure
            {
                Quest = this,
                TreasureSearchHandler = TreasureRoomBHandler
            });
        }

        [Server]
        IEnumerator TreasureRoomAHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "You have found the Spirit Blade!");
            // The item is looked up by its fixed ID and added to the finder's inventory before the
            // flag is set.
            hero.GetComponent<Inventory>().AddItem(InventoryItem.GetFromID("57439fd6-e7c0-4790-b0e7-9b7e53d6293e"));
            spiritBladeFound = true;
            yield break;
        }

        [Server]
        IEnumerator TreasureRoomBHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "The chest contains 200 gold coins.");
            // These coins go straight to the hero's purse, separately from the HeroGold reward
            // tally.
            hero.GetComponent<Purse>().ServerModifyCoins(200);
            yield break;
        }

        [Client]
        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            // The lambda ignores its hero argument and tests only the shared flag, so the answer
            // is the same for every hero.
            var checkResults = CheckStairwayExitAttempt(heroActor, initialPosition, newPosition, (hero) => spiritBladeFound == true,
                "Quest requirements have not been completed.\n\nYou must seek out the Spirit Blade before leaving.");
            if (checkResults.HasValue == true)
            {
                return checkResults.Value;
            }
            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        [Server]
        public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            // The server judges the exit again when the actor enters a cell, alongside the
            // client-side pre-movement check.
            var checkResults = CheckStairwayExitAttempt(actorObject, actorPos);
            if (checkResults.HasValue == true)
                return checkResults.Value;
            return base.ActorEnteredCell(actorObject, actorPos);
        }
    }
}
