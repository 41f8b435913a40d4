/*
 * Runs the Prince Magnus' Gold quest. When the server starts, it registers room 11 as a special
 * treasure room. Searching that room marks the hero as carrying a chest in two places: a
 * synchronised set and the hero's PrinceMagnusGoldCarry component. The client reads the set to
 * refuse a stairway exit to any hero without a chest, and the server repeats the stairway check
 * when an actor enters a cell. On success, the 240-coin reward is split evenly among the heroes
 * who exited.
 */
using System.Collections;
using System.Collections.Generic;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.quest.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.quest
{
    public class PrinceMagnusGold : QuestBase
    {
        public override void OnStartServer()
        {
            // The base start-up runs first and the quest then adds its own treasure room, so
            // registration happens only on the server.
            base.OnStartServer();
            RegisterTreasureCells();
        }

        public override string GetQuestInstructions()
        {
            return "Three treasure chests have been stolen while being taken to the Emperor. A reward of 240 gold coins has been offered to any group of Heroes who return the chests and ALL of the gold. The thieves are a well known band of Orcs whose lair is in the Black Mountains. They are led by Gulthor, a Chaos Warrior.";
        }

        public override string GetQuestName()
        {
            return "Prince Magnus' Gold";
        }

        [Server]
        protected override void ProcessMissionSuccess()
        {
            var rewardCoins = 240;
            var survivors = new List<HeroType>(herosExited);
            // Integer division drops the remainder: three survivors get 80 coins each, while seven
            // get 34 each and 2 coins go unpaid.
            var coins = rewardCoins / survivors.Count;
            for (var i = 0; i < survivors.Count; i ++)
            {
                // A survivor with no HeroGold entry receives nothing; no new entry is created.
                if (HeroGold.ContainsKey(survivors[i]) == true)
                {
                    HeroGold[survivors[i]] = HeroGold[survivors[i]] + coins;
                }
            }
        }

        /// <summary>
        /// Mirror copies this set from the server to clients, which lets the client-side exit check
        /// see which heroes hold a chest.
        /// </summary>
        readonly SyncHashSet<HeroType> heroesCarryingTreasure = new SyncHashSet<HeroType>();

        [Server]
        void RegisterTreasureCells()
        {
            // Room 11 sets UnlimitedSearchHandler, which neither Spirit Blade room sets.
            specialTreasureRooms.Add(11, new QuestRoomSpecialTreasure
            {
                Quest = this,
                UnlimitedSearchHandler = true,
                TreasureSearchHandler = TreasureRoomAHandler
            });
        }

        [Server]
        IEnumerator TreasureRoomAHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "These are the treasure chests." +
                "\nThey are marked with the Prince's royal seal." +
                "\nEach chest is still locked and contains the items of value." +
                "\nEach Hero must search for treasure to acquire a chest and" +
                "\ncarry it to the exit in order to complete the quest." +
                "\nWhile carrying treasure, you can only roll 1 red movement die.");
            // The hero type is recorded before the component lookup, so the exit condition is met
            // even if the component is missing and the handler stops early.
            heroesCarryingTreasure.Add(hero.GetComponent<HeroActor>().HeroType);
            var goldCarry = hero.GetComponent<PrinceMagnusGoldCarry>();
            if (goldCarry == null)
            {
                Debug.LogError($"Hero {hero.name} does not have a PrinceMagnusGoldCarry component.");
                yield break;
            }
            // Setting this flag makes the hero's component reduce their movement dice while
            // carrying.
            goldCarry.CarryingGold = true;
        }
        
        [Client]
        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            // A result with a value from the stairway check decides the move; otherwise the base
            // quest's movement rules apply.
            var checkResults = CheckStairwayExitAttempt(heroActor, initialPosition, newPosition, (hero) => heroesCarryingTreasure.Contains(heroActor.HeroType),
                "Quest requirements have not been completed.\n\nYou must be carrying a chest before leaving.");
            if (checkResults.HasValue == true)
            {
                return checkResults.Value;
            }
            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        [Server]
        public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            // The server judges the exit again when the actor enters a cell, separately from the
            // client-side pre-movement check.
            var checkResults = CheckStairwayExitAttempt(actorObject, actorPos);
            if (checkResults.HasValue == true)
                return checkResults.Value;
            return base.ActorEnteredCell(actorObject, actorPos);
        }
    }
}
