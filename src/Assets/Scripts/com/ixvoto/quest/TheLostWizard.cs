/*
 * Defines the quest in which heroes must learn what became of Wardoz before the stairway lets them
 * out. When the server starts, it registers handlers for rooms 8, 1 and 6, which show messages,
 * add items, coins or damage, and set a synced flag. Room 6's handler sets canExitDungeon.
 * Client-side movement checks read that flag to allow a stairway exit. Server-side cell entry
 * checks the stairway with no extra condition. At mission success, 100 gold is added for each
 * exited hero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

using com.ixvoto.common.types;
using com.ixvoto.quest.common;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;

namespace com.ixvoto.quest
{
    public class TheLostWizard : QuestBase
    {
        /// <summary>
        /// Written only in the room 6 handler on the server. As a SyncVar it is copied to clients,
        /// where PremovementHeroCheck reads it.
        /// </summary>
        [SyncVar] private bool canExitDungeon = false;

        const string borinsArmorItemID="741180e0-2432-471d-a04e-adeb03e3189c";

        public override void OnStartServer()
        {
            base.OnStartServer();
            // Registers the handlers after the base start-up, so they exist before any treasure
            // search is handled.
            RegisterTreasureCells();
        }

        public override string GetQuestInstructions()
        {
            return "The Emperor's personal wizard, Wardoz, has disappeared. The Emperor fears that he has been murdered or has succumbed to the lures of Chaos magic. You must find out what happened to Wardoz. You will each be paid 100 gold coins upon returning to the stairway.";
        }

        public override string GetQuestName()
        {
            return "The Lost Wizard";
        }

        [Server]
        private void RegisterTreasureCells()
        {
            specialTreasureRooms.Add(8, new QuestRoomSpecialTreasure() { Quest = this, TreasureSearchHandler = TreasureRoomBHandler });
            // Room 1 is the only trapped room here, so it is the only one that also gets
            // trap-search, trigger and disarm handlers. Each path ends with the chest empty.
            specialTreasureRooms.Add(1, new QuestRoomSpecialTreasure() { Quest = this, TreasureTrapped = true, TreasureSearchAndTriggerTrapHandler= TreasureRoomCSearchTriggerHandler, TreasureSearchHandler = TreasureRoomCHandler,TreasureSearchForTrapsHandler = TreasureRoomCSearchForTrapsHandler,TreasureDisarmSuccessfulHandler =TreasureRoomCDisarmSuccessfulHandler,TreasureDisarmFailedHandler =TreasureRoomCDisarmFailedHandler });
            specialTreasureRooms.Add(6, new QuestRoomSpecialTreasure() { Quest = this, TreasureSearchHandler = TreasureRoomDHandler });
        }

        [Server]
        private IEnumerator TreasureRoomBHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room","This is the weapons room. The first Hero who searches for\ntreasure in this room will find the magical artifact,\nBorin's Armor.");
            Inventory inventory = hero.GetComponent<Inventory>();
            if (inventory != null)
            {
                // Looks up the armor by its fixed ID. A hero without an Inventory gets nothing,
                // but the message above has still been sent.
                var borinsArmor = InventoryItem.GetFromID(borinsArmorItemID);
                inventory.AddItem(borinsArmor);
            }
            // The yield makes this an iterator method, so none of the body runs until the returned
            // enumerator is advanced.
            yield return null;
        }

        [Server]
        private IEnumerator TreasureRoomCHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "This treasure chest is empty.");
            yield return null;
        }

        [Server]
        private IEnumerator TreasureRoomCSearchTriggerHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "The treasure chest contains a trap.\nYou lose 2 body points in damage\nThis treasure chest is empty.");
            CharacterHealth health = hero.GetComponent<CharacterHealth>();
            if(health==null)
            {
                Debug.LogError("Hero "+hero.name+" has no CharacterHealth component.");
                // The message has already gone out, so the player is told of damage that is never
                // applied.
                yield break;
            }
            // Deals 2 damage and hands AdjustHealth's return value to whatever runs this
            // enumerator.
            yield return health.AdjustHealth(-2);

        }

        [Server]
        private IEnumerator TreasureRoomCSearchForTrapsHandler(GameObject hero)
        {
            RpcMessageBox("Treasure Chest Trap", "The treasure chest has a trap with a poison needle on it.");
            yield return null;
        }

        [Server]
        private IEnumerator TreasureRoomCDisarmSuccessfulHandler(GameObject hero)
        {
            RpcMessageBox("Disarm Trap", "You have successfully disarmed the trap.");
            yield return null;
        }

        [Server]
        private IEnumerator TreasureRoomCDisarmFailedHandler(GameObject hero)
        {
            RpcMessageBox("Disarm Trap", "You have failed to disarm the trap.\nYou take 2 body points of damage");
            CharacterHealth health = hero.GetComponent<CharacterHealth>();
            if (health == null)
            {
                Debug.LogError("Hero " + hero.name + " has no CharacterHealth component.");
                yield break;
            }
            yield return health.AdjustHealth(-2);
        }

        [Server]
        private IEnumerator TreasureRoomDHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "Wardoz's treasure chest contains 144 gold coins. In addition\nto the coins you find some papers on Wardoz's bench. These\npapers prove that Wardoz was consumed by the chaotic magic\nhe was experimenting with and was turned into a mindless zombie.");
            Purse coinPurse = hero.GetComponent<Purse>();
            if(coinPurse!=null)
            {
                coinPurse.ServerModifyCoins(144);
            }
            // This is set even when the hero has no Purse, so the exit opens whether or not the
            // 144 coins were paid.
            canExitDungeon =true;
            yield return null;
        }

        [Client]
        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            // The lambda ignores its hero argument. Once any hero has searched room 6, every hero
            // passes this check.
            var checkFeedBack = CheckStairwayExitAttempt(heroActor, initialPosition, newPosition,(com.ixvoto.gameplay.characters.HeroActor hero) => {
                return canExitDungeon;
                }, "Quest requirements have not been completed.\n\nYou must find out what has happend to Wardoz.");
            // If the stairway check returns a value, that value decides the move and the base
            // rules are skipped.
            if (checkFeedBack.HasValue) { return checkFeedBack.Value; }

            PremovementHeroCheckResults feedback =   base.PremovementHeroCheck(heroActor, initialPosition, newPosition);

            return feedback;
        }

        [Server]
        public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            // Unlike the client check, no completion predicate is passed here, so canExitDungeon
            // is checked only on the client before moving.
            var checkFeedBack = CheckStairwayExitAttempt(actorObject, actorPos);
            if (checkFeedBack.HasValue)
            {
                return checkFeedBack.Value;
            }

            ActorEnterCellFeedback feedback = base.ActorEnteredCell(actorObject, actorPos);

            return feedback;
        }

        [Server]
        protected override void ProcessMissionSuccess()
        {
            int amountToGive=100;
            // Works on a copy of herosExited. A hero listed twice gets 200. A hero with no
            // HeroGold entry gets nothing.
            List<HeroType> listOfHeros = new List<HeroType>(herosExited);
            for(int i=0;i<listOfHeros.Count;i++)
            {
                if(HeroGold.ContainsKey(listOfHeros[i]))
                {
                    HeroGold[listOfHeros[i]]+=amountToGive;
                }
            }
        }
    }
}
