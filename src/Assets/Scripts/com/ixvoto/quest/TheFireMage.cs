/*
 * Runs the rules for a quest whose party must kill an enemy named Balur before leaving. On server
 * start it registers a special treasure room whose search grants an item and 150 coins. Killing
 * Balur clears a synced flag, and that flag gates stairway exits in both the client pre-move check
 * and the server cell-entry check. ProcessTeleportBalur swaps Balur for a copy at a fixed
 * transform and destroys the old one after a delay.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.quest.common;

namespace com.ixvoto.quest
{
    public class TheFireMage : QuestBase
    {
        /// <summary>
        /// Changed only on the server; as a SyncVar its value reaches clients, so the client-side
        /// exit check in PremovementHeroCheck reads the same state.
        /// </summary>
        [SyncVar]
        private bool balurAlive = true;

        [SerializeField]
        EnemyActor balurTeleportDestinationPrefab;

        [SerializeField]
        Transform balurTeleportDestination;

        /// <summary>
        /// Holds the old Balur between ProcessTeleportBalur and the delayed DestroyBalur call; only
        /// one object is held at a time.
        /// </summary>
        GameObject destroyObj;

        public override void OnStartServer()
        {
            base.OnStartServer();

            RegisterTreasureCells();
        }

        public override string GetQuestInstructions()
        {
            return "The Orcs of the Black Mountains have been using fire magic in their raids. Balur, the Fire Mage, is thought to be responsible for helping them. No fire magic can harm Balur and the Emperor's wizards are unable to counter his spells. You have therefore been chosen to enter his lair, deep beneath Black Fire Crag. The Emperor will reward each Hero with 100 gold coins for Balur's destruction";
        }

        public override string GetQuestName()
        {
            return "The Fire Mage";
        }

        [Server]
        void RegisterTreasureCells()
        {
            // Key 10 picks the room whose search runs TreasureRoomAHandler, which receives the
            // searching hero.
            specialTreasureRooms.Add(10, new QuestRoomSpecialTreasure { Quest = this, TreasureSearchHandler = TreasureRoomAHandler });
        }

        [Server]
        IEnumerator TreasureRoomAHandler(GameObject hero)
        {
            // The message is sent before the component checks, so it appears even when the hero
            // lacks an Inventory or Purse.
            RpcMessageBox("Special Treasure Room", "The treasure chest contains 150 gold coins and the artifact\ncalled the Wand of Magic.");

            Inventory heroInventory = hero.GetComponent<Inventory>();
            if (heroInventory == null)
            {
                Debug.LogError("Hero " + hero.name + " does not contain the component Inventory");
                yield break;
            }

            // The item is added before the Purse lookup, so a hero without a Purse keeps the item
            // but gets no coins.
            heroInventory.AddItem(InventoryItem.GetFromID("f04855d7-3869-4c1f-bf3b-9400423b0e34"));

            Purse heroPurse = hero.GetComponent<Purse>();
            if (heroPurse == null)
            {
                Debug.LogError("Hero " + hero.name + " does not contain the component Purse");
                yield break;
            }

            heroPurse.ServerModifyCoins(150);
        }

        // in this particular quest, we want to know if the fireMage is killed
        [Server]
        public override void HeroKilledEnemy(GameObject hero, GameObject enemy)
        {
            EnemyActor actor = enemy.GetComponent<EnemyActor>();
            // Enemies without an EnemyActor are skipped, and the name must equal "Balur" exactly;
            // nothing here sets the flag back to true.
            if (actor != null && actor.EnemyName.Equals("Balur"))
            {
                balurAlive = false;
            }
        }

        [Server]
        protected override void ProcessMissionSuccess()
        {
            int moneyPerHero = 100;

            // Only heroes already present in HeroGold are paid, so a hero holding 40 ends with
            // 140.
            List<HeroType> heroes = new List<HeroType>(herosExited);
            for (int i = 0; i < heroes.Count; i++)
            {
                if (HeroGold.ContainsKey(heroes[i]))
                    HeroGold[heroes[i]] += moneyPerHero;
            }
        }

        [Client]
        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            // The predicate ignores the hero and allows leaving only once balurAlive is false;
            // when no result comes back, the base check decides the move.
            PremovementHeroCheckResults? results = CheckStairwayExitAttempt(heroActor, initialPosition, newPosition, (HeroActor hero) => !balurAlive, "Quest requirements have not been completed.\n\nYou must seek out and destroy Balur before leaving.");
            if (results != null)
                return results.Value;

            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        [Server]
        public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            // Server-side counterpart of the client stairway check; with no feedback the base
            // handling runs.
            ActorEnterCellFeedback? feedback = CheckStairwayExitAttempt(actorObject, actorPos);
            if (feedback != null)
                return feedback.Value;

            return base.ActorEnteredCell(actorObject, actorPos);
        }

        [Server]
        public IEnumerator ProcessTeleportBalur(GameObject oldBalur)
        {
            RpcMessageBox("Spell Cast", "Balur has cast spell \"Escape\"\n\nThis spell allows the spellcaser to disappear and instantly\nteleport to a secret destination");

            EnemyActor balurTeleport = Instantiate(balurTeleportDestinationPrefab, balurTeleportDestination.position, balurTeleportDestination.rotation);
            NetworkServer.Spawn(balurTeleport.gameObject);
            // The new object's health is read only after waiting to the end of the frame.
            yield return new WaitForEndOfFrame();

            CharacterHealth balurTeleportHealth = balurTeleport.GetComponent<CharacterHealth>();

            CharacterHealth balurHealth = oldBalur.GetComponent<CharacterHealth>();

            // Copying the old health keeps the damage already dealt, so a Balur with 3 health left
            // reappears with 3.
            balurTeleportHealth.ServerSetHealthInstant(balurHealth.Health);

            destroyObj = oldBalur;

            // Invoke calls DestroyBalur by name after 0.5 seconds, so both Balurs exist briefly.
            Invoke("DestroyBalur", 0.5f);
        }

        void DestroyBalur()
        {
            // Clearing the field after destroying makes a repeated call do nothing.
            if (destroyObj != null)
            {
                NetworkServer.Destroy(destroyObj);
                destroyObj = null;
            }
        }
    }
}
