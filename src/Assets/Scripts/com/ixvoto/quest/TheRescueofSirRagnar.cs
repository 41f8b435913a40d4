/*
 * Runs a quest in which the heroes must find a captive knight and bring him back to the stairway.
 * On server start it registers two special treasure rooms. Their coroutine handlers show messages
 * and either deal 1 body point of damage or grant gold and an item. The discovery flag is set on
 * the server and synchronised to clients, where it gates leaving by the stairway. Discovery also
 * hands the knight to the current player, adds him to the turn order, reveals every visibility
 * activator and opens every door. On mission success, 240 gold is split among the exited heroes
 * other than the knight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.ixvoto.common.types;
using Mirror;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.doors;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.discovery;
using com.ixvoto.quest.common;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.quest
{
    public class TheRescueofSirRagnar : QuestBase
    {
        /// <summary>
        /// Written only on the server, in SirRagnarDiscovered; Mirror copies it to clients so the
        /// client-side stairway check in PremovementHeroCheck can read it.
        /// </summary>
        [SyncVar]
        private bool sirRagnarDiscovered = false;
        
        public override void OnStartServer()
        {
            base.OnStartServer();
            RegisterTreasureCells();
        }

        public override string GetQuestInstructions()
        {
            return
                "Sir Ragnar, one of the Emperor's most powerful knights, has been captured. There is reason to believe" +
                " that he is being held prisoner by Ulag, the Orc Warlord. You are to find Sir Ragnar and bring him" +
                " back to the stairway. Prince Magnus will pay 240 gold coins to be divided among the Heroes, if they" +
                " rescue Sir Ragnar. No reward will be paid if Sir Ragnar is killed during the escape.";
        }
        
        public override string GetQuestName()
        {
            return "The Rescue of Sir Ragnar";
        }

        [Server]
        private void RegisterTreasureCells()
        {
            // Room 3 is marked trapped and gets one handler for each trap outcome; room 18 sets
            // only a search handler and leaves TreasureTrapped at its default.
            specialTreasureRooms.Add(3, new QuestRoomSpecialTreasure
            {
                Quest = this,
                TreasureTrapped = true,
                TreasureSearchAndTriggerTrapHandler = TreasureRoomASearchTriggerHandler,
                TreasureSearchHandler = TreasureRoomAHandler,
                TreasureSearchForTrapsHandler = TreasureRoomASearchForTrapsHandler,
                TreasureDisarmSuccessfulHandler = TreasureRoomADisarmSuccessfulHandler,
                TreasureDisarmFailedHandler = TreasureRoomADisarmFailedHandler
            });
            specialTreasureRooms.Add(18, new QuestRoomSpecialTreasure
            {
                Quest = this,
                TreasureSearchHandler = TreasureRoomBHandler
            });     
        }
        
        [Server]
        private IEnumerator TreasureRoomAHandler(GameObject hero)
        {
            // Room 3's chest holds nothing, so this handler only sends the message.
            RpcMessageBox("Special Treasure Room", "The chest is empty.");
            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomASearchTriggerHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "The treasure chest has a trap with a poison needle on it.\nYou lose 1 body point in damage\nThe chest is empty.");
            // The damage follows the message; a hero without CharacterHealth is logged and takes
            // no damage.
            var health = hero.GetComponent<CharacterHealth>();
            if (health == null)
            {
                Debug.LogError("Hero " + hero.name + " has no CharacterHealth component.");
                yield break;
            }
            // The -1 is the single body point the message announces.
            yield return health.AdjustHealth(-1);
        }
        
        [Server]
        private IEnumerator TreasureRoomASearchForTrapsHandler(GameObject hero)
        {
            // Only reports the trap; finding it changes no state here.
            RpcMessageBox("Treasure Chest Trap", "The treasure chest has a trap with a poison needle on it.");
            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomADisarmSuccessfulHandler(GameObject hero)
        {
            RpcMessageBox("Disarm Trap", "You have successfully disarmed the trap.");
            yield break;
        }
        
        [Server]
        private IEnumerator TreasureRoomADisarmFailedHandler(GameObject hero)
        {
            RpcMessageBox("Disarm Trap", "You have failed to disarm the trap.\nYou take 1 body point of damage");
            // Same damage path as the triggered trap: a missing CharacterHealth is logged and no
            // damage is dealt.
            var health = hero.GetComponent<CharacterHealth>();
            if (health == null)
            {
                Debug.LogError("Hero " + hero.name + " has no CharacterHealth component.");
                yield break;
            }
            yield return health.AdjustHealth(-1);
        }

        [Server]
        private IEnumerator TreasureRoomBHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "This chest contains 60 gold coins.\nIn addition you find a Potion of Healing.");
            var purse = hero.GetComponent<Purse>();
            if (purse == null)
            {
                Debug.LogError("Hero " + hero.name + " does not contain a Purse component.");
                yield break;
            }
            // Coins are added before the inventory lookup, so a hero with a Purse but no Inventory
            // keeps the 60 coins while the item is skipped.
            purse.ServerModifyCoins(60);
            
            var inventory = hero.GetComponent<Inventory>();
            if (inventory == null)
            {
                Debug.LogError("Hero " + hero.name + " does not contain a Inventory component.");
                yield break;
            }
            // The item is looked up by its fixed ID string.
            inventory.AddItem(InventoryItem.GetFromID("667d96f0-014b-4df2-812d-56d6d86bafb0"));
        }
        
        [Server]
        public override void NotifyHeroStarted(GameObject hero)
        {
            // Adds one treasure-search record tying the starting hero to room 4.
            treasureSearchTracking.Add(new TreasureSearchTrack
            {
                player = hero,
                roomId = 4
            });
        }
        
        [Client]
        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            // The predicate ignores which hero is moving and just reads the synchronised discovery
            // flag. When the check returns a value, that value decides the move; otherwise the
            // base class rules apply.
            var result = CheckStairwayExitAttempt(heroActor, initialPosition, newPosition, hero => { return sirRagnarDiscovered; }, "Quest requirements have not been completed.\n\nYou must rescue Sir Ragnar before leaving.");
            if (result.HasValue)
            {
                return result.Value;
            }
            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        [Server]
        public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            // Server-side counterpart using the overload without a predicate; any result it
            // returns replaces the base handling of the entered cell.
            var result = CheckStairwayExitAttempt(actorObject, actorPos);
            if (result.HasValue)
            {
                return result.Value;
            }
            
            return base.ActorEnteredCell(actorObject, actorPos);
        }
        
        [Server]
        protected override void ProcessMissionSuccess()
        {
            // No reward unless the knight himself exited. Example: the knight and three heroes
            // exit, the list drops to 3, and each hero gets 240 / 3 = 80 gold, using integer
            // division.
            if (herosExited.Contains(HeroType.SirRagnar))
            {
                int totalReward = 240;
                var heroList = new List<HeroType>(herosExited);
                heroList.Remove(HeroType.SirRagnar);
                // If only the knight exited, no one is paid, and this also avoids dividing by
                // zero.
                if (heroList.Count == 0)
                {
                    return;
                }
                int goldPerHero = totalReward / heroList.Count;
                for (int i = 0; i < heroList.Count; i++)
                {
                    // Heroes missing from HeroGold get nothing, and their share is not given to
                    // the others.
                    if (HeroGold.ContainsKey(heroList[i]))
                    {
                        HeroGold[heroList[i]] = HeroGold[heroList[i]] + goldPerHero;
                    }
                }
            }
        }

        [Server]
        public void SirRagnarDiscovered(GameObject gameObject)
        {
            // Set before the lookups below, so the stairway exit opens even if one of them fails
            // and returns early.
            sirRagnarDiscovered = true;
            
            var turnManager = FindObjectOfType<TurnManager>();
            if (turnManager == null)
            {
                Debug.LogError("Failed to find a TurnManager in SirRagnarDiscovered");
                return;
            }
            
            var currentTurn = turnManager.CurrentTurn;
            // Discovery must happen during a hero's turn with a player attached, because authority
            // goes to that turn's player.
            if (!currentTurn.IsPlayerTurn || currentTurn.Player == null)
            {
                Debug.LogError("Sir Ragnar Discovered on the enemy turn?");
                return;
            }
            
            var heroActor = gameObject.GetComponent<HeroActor>();
            if (heroActor == null)
            {
                Debug.LogError("Missing HeroActo component on " + gameObject.name);
                return;
            }
            // Gives the current player's client authority over the knight's network object, so
            // that client can control him.
            heroActor.netIdentity.AssignClientAuthority(currentTurn.Player.connectionToClient);
            
            // Puts the knight into the turn order as the next turn.
            turnManager.AddNextTurn(gameObject);
            // The coroutine runs the reveal and the door opening over time, while the message goes
            // out immediately.
            StartCoroutine(StartAnimateVisibleEverythingInDungeon());
            RpcMessageBox("Sir Ragnar Discovered", "As you discover Sir Ragnar, an alarm sounds\nAll enemies are now alerted to your presence");
        }
        
        [Server]
        private IEnumerator StartAnimateVisibleEverythingInDungeon()
        {
            //Find all VisibilityActivator and activate them
            foreach (var visibilityActivator in FindObjectsOfType<VisibilityActivator>())
            {
                // Every VisibilityActivator in the scene is activated, regardless of where the
                // heroes are.
                visibilityActivator.ServerActivateVisible();
            }
            // The door opening waits 1.5 seconds after the reveal.
            yield return new WaitForSeconds(1.5f);
            //Find all doors and open them
            foreach (var door in FindObjectsOfType<Door>())
            {
                // Every door in the scene is opened from the server.
                door.ServerOpenDoor();
            }
        }
    }
}
