/*
 * Runs one quest on top of QuestBase: it sets out its special treasure rooms when the server
 * starts, tracks whether the enemy named Ulag is still alive, and pays the quest reward. The
 * server registers a set of coroutine handlers for three numbered rooms. The base quest calls
 * these handlers when a hero searches for treasure or deals with a trap. The synced ulagAlive flag
 * is cleared by HeroKilledEnemy on the server. Clients read it in PremovementHeroCheck to decide
 * whether a hero may leave by the stairway, and ProcessMissionSuccess later splits the gold among
 * the heroes who exited.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.quest.common;

namespace com.ixvoto.quest
{
    public class LairoftheOrcWarlord : QuestBase
    {
        /// <summary>
        /// Synced so that the client-side movement check sees the server's kill; only the server
        /// clears it, and nothing in this class sets it back to true.
        /// </summary>
        [SyncVar]
        private bool ulagAlive = true;

        public override void OnStartServer()
        {
            base.OnStartServer();

            // Runs after base setup and only on the server, so the room handlers exist only where
            // treasure searches are resolved.
            RegisterTreasureCells();
        }

        public override string GetQuestInstructions()
        {
            return "Prince Magnus has ordered that the Orc Warlord, Ulag, who was responsible for the imprisonment of Sir Ragnar, be sought out and destroyed. When Ulag is destroyed, the Heroes will receive a reward of 180 gold coins to be divided among them. Any treasure found in Ulag's stronghold may be kept by the finder alone.";
        }

        public override string GetQuestName()
        {
            return "Lair of the Orc Warlord";
        }

        [Server]
        private void RegisterTreasureCells()
        {
            // Armory
            specialTreasureRooms.Add(14, new QuestRoomSpecialTreasure
            {
                Quest = this,
                TreasureSearchHandler = TreasureRoomAHandler,
            });

            // Room Cupboard
            specialTreasureRooms.Add(3, new QuestRoomSpecialTreasure
            {
                Quest = this,
                TreasureSearchHandler = TreasureRoomBHandler,
            });

            // Trapped Chest
            specialTreasureRooms.Add(5, new QuestRoomSpecialTreasure
            {
                Quest = this,
                TreasureTrapped = true,
                TreasureSearchAndTriggerTrapHandler = TreasureRoomCSearchTriggerHandler,
                TreasureSearchHandler = TreasureRoomCHandler,
                TreasureSearchForTrapsHandler = TreasureRoomCSearchForTrapsHandler,
                TreasureDisarmSuccessfulHandler = TreasureRoomCDisarmSuccessfulHandler,
                TreasureDisarmFailedHandler = TreasureRoomCDisarmFailedHandler
            });
        }

        [Server]
        private IEnumerator TreasureRoomAHandler(GameObject hero)
        {
            // The message is broadcast before the component check, so clients see it even when the
            // item is never granted.
            RpcMessageBox("Special Treasure Room", "This is the Orc\'s Armory. The first Hero who searches for treasure will find a staff weapon.");

            Inventory heroInventory = hero.GetComponent<Inventory>();
            if (heroInventory == null)
            {
                Debug.LogError("Hero " + hero.name + " has no Inventory component.");
                yield break;
            }

            // Looks up the catalog item by its fixed ID and adds it to the searching hero.
            heroInventory.AddItem(InventoryItem.GetFromID("54c7cdb9-67ca-485d-b7f4-a5f59e2ae064"));

            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomBHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "The first Hero who searches for treasure will find 24 gold coins and a Potion of Healing in the cupboard.");

            Purse heroPurse = hero.GetComponent<Purse>();
            if (heroPurse == null)
            {
                Debug.LogError("Hero " + hero.name + " has no Purse component.");
                yield break;
            }

            // Coins are paid before the inventory check, so a hero with a purse but no Inventory
            // still gets the 24 coins but not the item.
            heroPurse.ServerModifyCoins(24);

            Inventory heroInventory = hero.GetComponent<Inventory>();
            if (heroInventory == null)
            {
                Debug.LogError("Hero " + hero.name + " has no Inventory component.");
                yield break;
            }

            heroInventory.AddItem(InventoryItem.GetFromID("667d96f0-014b-4df2-812d-56d6d86bafb0"));

            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomCHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "The chest contains 100 gold coins.");

            Purse heroPurse = hero.GetComponent<Purse>();
            if (heroPurse == null)
            {
                Debug.LogError("Hero " + hero.name + " has no Purse component.");
                yield break;
            }

            // The untriggered search pays the same 100 coins as the triggered one, without the
            // damage.
            heroPurse.ServerModifyCoins(100);

            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomCSearchTriggerHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "The treasure chest contains a trap.\nYou lose 1 body point in damage\nThe chest contains 100 gold coins.");

            CharacterHealth characterHealth = hero.GetComponent<CharacterHealth>();
            if (characterHealth == null)
            {
                Debug.LogError("Hero " + hero.name + " has no CharacterHealth component.");
                yield break;
            }
            // Yields the health change so that, when this runs as a coroutine, the damage finishes
            // before the coins are paid; if CharacterHealth is missing, the hero gets no coins
            // either.
            yield return characterHealth.AdjustHealth(-1);

            Purse heroPurse = hero.GetComponent<Purse>();
            if (heroPurse == null)
            {
                Debug.LogError("Hero " + hero.name + " has no Purse component.");
                yield break;
            }

            heroPurse.ServerModifyCoins(100);

            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomCSearchForTrapsHandler(GameObject hero)
        {
            // Only reports the trap; it changes no state.
            RpcMessageBox("Treasure Chest Trap", "The treasure chest has a trap with a poison needle on it.");

            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomCDisarmSuccessfulHandler(GameObject hero)
        {
            RpcMessageBox("Disarm Trap", "You have successfully disarmed the trap.");

            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomCDisarmFailedHandler(GameObject hero)
        {
            RpcMessageBox("Disarm Trap", "You have failed to disarm the trap.\nYou take 1 body point of damage");

            CharacterHealth characterHealth = hero.GetComponent<CharacterHealth>();
            if (characterHealth == null)
            {
                Debug.LogError("Hero " + hero.name + " has no CharacterHealth component.");
                yield break;
            }

            // Takes the same 1 point as the triggered trap, but pays no coins here.
            yield return characterHealth.AdjustHealth(-1);

            yield break;
        }

        [Client]
        public override QuestBase.PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            // A non-null result from the stairway check is final. The lambda allows the exit only
            // once ulagAlive is false; otherwise the given message is used.
            QuestBase.PremovementHeroCheckResults? stairwayCheckResult = CheckStairwayExitAttempt(
                    heroActor,
                    initialPosition,
                    newPosition,
                    (hero) => ulagAlive == false,
                    "Quest requirements have not been completed.\n\nYou must seek out and destroy Ulag before leaving.");

            if (stairwayCheckResult != null)
                return stairwayCheckResult.Value;

            // Moves that don't involve the stairway fall through to the default quest checks.
            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        [Server]
        public override QuestBase.ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            // This server-side overload takes no condition, and the same rule applies as in the
            // client check: a stairway result ends the check before the base handling.
            QuestBase.ActorEnterCellFeedback? stairwayCheckResult = CheckStairwayExitAttempt(actorObject, actorPos);
            if (stairwayCheckResult != null)
                return stairwayCheckResult.Value;

            return base.ActorEnteredCell(actorObject, actorPos);
        }

        [Server]
        public override void HeroKilledEnemy(GameObject hero, GameObject enemy)
        {
            EnemyActor enemyActor = enemy.GetComponent<EnemyActor>();
            // Matches on the exact, case-sensitive enemy name, so any enemy named "Ulag" counts.
            // Other kills leave the flag unchanged, and the base method is not called.
            if (enemyActor != null && enemyActor.EnemyName.Equals("Ulag"))
            {
                // Killed Ulag!
                ulagAlive = false;
            }
        }

        [Server]
        protected override void ProcessMissionSuccess()
        {
            // 180 gold pieces for killing Ulag
            int amount = 180;
            // Every hero in herosExited shares the reward, and copying it into a list gives
            // indexed access and a count.
            List<HeroType> herosAlive = new List<HeroType>(herosExited);
            // Integer division drops any remainder: 4 heroes get 45 each, 3 heroes get 60 each,
            // and 7 heroes get 25 each, so 175 of the 180 is paid out.
            int splitAmount = amount / herosAlive.Count;

            for (int i = 0; i < herosAlive.Count; i++)
            {
                // Heroes with no entry in HeroGold are skipped, and their share is not given to
                // anyone else.
                if (HeroGold.ContainsKey(herosAlive[i]))
                {
                    HeroGold[herosAlive[i]] += splitAmount;
                }
            }
        }
    }
}
