/*
 * Runs the Bastion of Chaos quest on the server. It counts bounty coins per hero type, sets up
 * special treasure handlers for rooms 7 and 4, and turns the room 4 gargoyle statue into a live
 * attacker. OnStartServer gives each normal hero type a starting total of zero, so HeroKilledEnemy
 * can add to an entry without first checking that it exists. Kills add to questRewards, and
 * ProcessMissionSuccess moves those totals into HeroGold, but only for heroes that exited. The two
 * gargoyle SyncVars are shared by the trap handlers and the cell-entry check, so the statue is
 * announced once and activated once.
 */
using com.ixvoto.common.types;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.combat;
using com.ixvoto.gameplay.discovery;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.quest.common;
using Mirror;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.ixvoto.quest
{
    public class BastionofChaos : QuestBase
    {
        /// <summary>
        /// Coins earned per hero type during this quest. As a SyncDictionary it is changed on the
        /// server and mirrored to clients. Its keys are only the types seeded in OnStartServer.
        /// </summary>
        private SyncDictionary<HeroType, int> questRewards = new SyncDictionary<HeroType, int>();

        [SerializeField]
        private GameObject gargoyleObject;

        [SerializeField]
        private GameObject liveGargoyle;

        [SyncVar]
        private bool gargoyleActivated = false;

        [SyncVar]
        private bool gargoyleSpotted = false;

        public override void OnStartServer()
        {
            base.OnStartServer();

            // Initialize the dictionary for each hero type.
            foreach (HeroType heroType in HeroTypeUtils.GetNormalCharacterTypes())
            {
                questRewards.Add(heroType, 0);

            }
            RegisterTreasureCells();
        }

        public override string GetQuestInstructions()
        {
            return "Lands to the east have been plagued by marauding Orcs and Goblins. The Emperor has ordered that " +
                   "a band of worthy Heroes should be sent forth to destroy them. The Orcs are well-protected in a strong underground " +
                   "fortress known as the Bastion of Chaos. They are led by a small group of Chaos Warriors. You must fight " +
                   "your way in and kill all of the monsters you find. " +
                   "A Hero will be paid a bounty of 10 gold coins for each Goblin killed; 20 gold " +
                   "coins for each Orc killed; 30 gold coins for each Fimir killed; and 50 gold coins for each Chaos Warrior " +
                   "killed.";
        }

        public override string GetQuestName()
        {
            return "Bastion of Chaos";
        }

        [Server]
        void RegisterTreasureCells()
        {
            // Room 7 gets only a search handler. Room 4 is marked as trapped and supplies handlers
            // for setting off the trap, a plain search, searching for traps, and a successful or
            // failed disarm.
            specialTreasureRooms.Add(7, new QuestRoomSpecialTreasure()
            {
                Quest = this,
                TreasureSearchHandler = TreasureRoomAHandler
            });

            specialTreasureRooms.Add(4, new QuestRoomSpecialTreasure()
            {
                Quest = this,
                TreasureTrapped = true,
                TreasureSearchAndTriggerTrapHandler = TreasureRoomBSearchTriggerHandler,
                TreasureSearchHandler = TreasureRoomBHandler,
                TreasureSearchForTrapsHandler = TreasureRoomBSearchForTrapsHandler,
                TreasureDisarmSuccessfulHandler = TreasureRoomBDisarmSuccessfulHandler,
                TreasureDisarmFailedHandler = TreasureRoomBDisarmFailedHandler
            });
        }

        [Server]
        IEnumerator TreasureRoomAHandler(GameObject hero)
        {
            // The message is broadcast before the inventory check, so it still appears when the
            // hero has no Inventory and gets no shield.
            RpcMessageBox("Special Treasure Room", "This is the Armory. The first Hero who searches for treasure will find a shield. This shield is exactly like the one described in the Armory");
            Inventory inv = hero.GetComponent<Inventory>();

            if (inv == null)
            {
                Debug.LogError("Hero " + hero.name + " does not have component Inventory.");
                yield break;
            }

            // The shield is looked up by its item ID string.
            inv.AddItem(InventoryItem.GetFromID("8f8ae994-7eef-4dc3-9210-12b529dae101"));
        }

        [Server]
        IEnumerator TreasureRoomBHandler(GameObject hero)
        {
            // The room 4 chest holds nothing, so this handler only sends the message.
            RpcMessageBox("Special Treasure Room", "The chest is empty.");

            yield break;
        }

        [Server]
        IEnumerator TreasureRoomBSearchTriggerHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room", "The treasure chest contains a trap.\nThe stone gargoyle in the room activates and attacks.\nThe chest is otherwise empty.");

            // Waits for the whole activation-and-attack sequence, so this handler ends only after
            // the gargoyle's attack.
            yield return StartCoroutine(ActivateAndAttackGargoyle(hero));
        }

        [Server]
        IEnumerator TreasureRoomBSearchForTrapsHandler(GameObject hero)
        {
            RpcMessageBox("Treasure Chest Trap", "The treasure chest has a trap on it.");
            yield break;
        }

        [Server]
        IEnumerator TreasureRoomBDisarmSuccessfulHandler(GameObject hero)
        {
            // This path leaves gargoyleActivated untouched and the statue stays inert. Only
            // setting off the trap or failing the disarm activates it.
            RpcMessageBox("Disarm Trap", "You have successfully disarmed the trap.\nThis trap seems to be tied to a trigger on the gargoyle.");
            yield break;
        }

        [Server]
        IEnumerator TreasureRoomBDisarmFailedHandler(GameObject hero)
        {
            RpcMessageBox("Disarm Trap", "You have failed to disarm the trap.\nThe stone gargoyle in the room activates and attacks.");
            yield return StartCoroutine(ActivateAndAttackGargoyle(hero));
        }

        [Client]
        public override QuestBase.PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            // A non-null stairway result decides the move. Otherwise the base class rules apply.
            var stairwayResults = CheckStairwayExitAttempt(heroActor, initialPosition, newPosition, null, "");

            if (stairwayResults != null)
                return stairwayResults.Value;

            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        [Server]
        public override QuestBase.ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            if (actorObject.GetComponent<HeroActor>() != null)
            {
                // Only heroes can spot the gargoyle. Monsters entering room 4 trigger nothing.
                CheckGargoyleState(actorObject);
            }

            // The gargoyle check runs first and does not change the feedback that is returned.
            var stairwayResults = CheckStairwayExitAttempt(actorObject, actorPos);

            if (stairwayResults != null)
                return stairwayResults.Value;

            return base.ActorEnteredCell(actorObject, actorPos);
        }

        [Server]
        void CheckGargoyleState(GameObject hero)
        {
            if (gargoyleSpotted)
                return;

            // The hero's position is rounded to a grid cell before it is mapped to a room. Room 4
            // is the room whose chest trap wakes the gargoyle.
            if (!gargoyleSpotted && RoomManager.LocationToRoom(Vector3Int.RoundToInt(hero.transform.position)) == 4)
            {
                gargoyleSpotted = true;
                RpcMessageBox("Strange Occurance", "Upon entering the chamber you notice a Gargoyle that\nappears to be nothing more than a stone statue.");
            }
        }

        [Server]
        IEnumerator ActivateAndAttackGargoyle(GameObject hero)
        {
            if (!gargoyleActivated)
            {
                // The flag is set before the first yield, so a call that overlaps during the waits
                // finds it already true and skips the sequence.
                gargoyleActivated = true;

                // Destroy the statue and spawn the live gargoyle.
                GameObject instantiatedGargoyle = Instantiate(liveGargoyle, gargoyleObject.transform.position, gargoyleObject.transform.rotation);

                NetworkServer.Destroy(gargoyleObject);
                NetworkServer.Spawn(instantiatedGargoyle);

                // The total delay before the attack is about six seconds: one second before the
                // gargoyle is made visible, then five more.
                yield return new WaitForSeconds(1f);

                VisibilityActivator visibilityActivator = instantiatedGargoyle.GetComponent<VisibilityActivator>();

                if (visibilityActivator != null)
                {
                    visibilityActivator.ServerActivateVisible();
                }

                yield return new WaitForSeconds(5);

                EnemyAttacker enemyAttacker = instantiatedGargoyle.GetComponent<EnemyAttacker>();

                // The coroutine stays suspended until the gargoyle's attack on the triggering hero
                // has finished.
                yield return enemyAttacker.AttackHero(hero.GetComponent<HeroActor>());
            }
        }

        /// <summary>
        /// The artifact is granted on an exact name match. That name also starts with "Chaos", so
        /// the same kill earns 50 coins in the bounty chain below.
        /// </summary>
        [Server]
        public override void HeroKilledEnemy(GameObject hero, GameObject enemy)
        {
            // Check to see if the monster killed is the Chaos Warrior - ORC BANE.
            // If it is, grant the hero the Orc's Bane Artifact.
            if (enemy.name == "Chaos Warrior - ORC BANE")
            {
                RpcMessageBox("Item Found", "Upon killing this Chaos Warrior you recover an artifact\nweapon and place it into your inventory. The weapon is\ncalled the \"Orc's Bane\"");

                Inventory inventory = hero.GetComponent<Inventory>();
                if (inventory != null)
                    inventory.AddItem(InventoryItem.GetFromID("d5c6549e-aa8d-414c-bf11-fc001f3d4611"));
            }

            HeroActor heroActor = hero.GetComponent<HeroActor>();
            HeroType heroType = heroActor.HeroType;

            // The first matching prefix wins, and the match is case-sensitive. For example, "Orc
            // Warrior" earns 20 and "Fimir Scout" earns 30. A name starting with none of the four
            // prefixes earns nothing.
            if (enemy.name.StartsWith("Goblin"))
            {
                questRewards[heroType] += 10;

                Debug.Log("Adding 10 coins to " + hero.name);
            }
            else if (enemy.name.StartsWith("Orc"))
            {
                questRewards[heroType] += 20;

                Debug.Log("Adding 20 coins to " + hero.name);
            }
            else if (enemy.name.StartsWith("Fimir"))
            {
                questRewards[heroType] += 30;

                Debug.Log("Adding 30 coins to " + hero.name);
            }
            else if (enemy.name.StartsWith("Chaos"))
            {
                questRewards[heroType] += 50;

                Debug.Log("Adding 50 coins to " + hero.name);
            }
            else
            {
                Debug.Log(hero.name + " killed " + enemy.name + " but no coins were granted.");
            }
        }

        [Server]
        protected override void ProcessMissionSuccess()
        {
            // Only hero types in herosExited are paid, and types missing from HeroGold are
            // skipped. For example, a type that earned 60 and holds 100 ends with 160.
            var heroesEvac = new List<HeroType>(herosExited);

            for (int i = 0; i < heroesEvac.Count; i++)
            {
                if (HeroGold.ContainsKey(heroesEvac[i]))
                    HeroGold[heroesEvac[i]] += questRewards[heroesEvac[i]];
            }
        }
    }
}
