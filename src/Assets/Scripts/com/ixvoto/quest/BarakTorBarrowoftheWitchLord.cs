/*
 * Runs the quest's server rules and a client-side movement gate for the Barak Tor quest. Killing
 * the enemy named "Zombie - Star of the West" sets starFound, and that flag gates the stairway
 * exit in PremovementHeroCheck. Each actor move on the server passes through ActorEnteredCell. It
 * first updates the wall-collapse tracking, then the Witch Lord release, then the stairway exit
 * check, and only then defers to the base class. The three SyncVar flags only ever change from
 * false to true, so each one-time event happens at most once. Clients see the same values.
 */
using Mirror;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.discovery;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.quest.common;
using UnityEngine;

namespace com.ixvoto.quest {
    public class BarakTorBarrowoftheWitchLord : QuestBase {

        /// <summary>
        /// Written only on the server in HeroKilledEnemy. Because it is a SyncVar, the client-side
        /// exit predicate in PremovementHeroCheck reads the replicated value.
        /// </summary>
        [SyncVar]
        private bool starFound;

        /// <summary>
        /// Latches true once every normal hero type has crossed. After that, CheckCollapseCell
        /// returns immediately and no further crossings are tracked.
        /// </summary>
        [SyncVar]
        private bool wallCollapsed;
        /// <summary>
        /// Rounded to a grid cell and compared with actorPos. Reaching this cell counts a hero as
        /// having crossed.
        /// </summary>
        [SerializeField]
        private Transform pastWallPosition;
        [SerializeField]
        private Transform beforeWallPosition;
        [SerializeField]
        private GameObject wallObject;
        /// <summary>
        /// Holds the hero types currently counted as past the wall. The Contains check keeps each
        /// type in the list at most once, so its Count equals the number of distinct types that
        /// have crossed.
        /// </summary>
        private readonly SyncList<HeroType> actorsCrossed = new SyncList<HeroType>();

        /// <summary>
        /// Set before the release coroutine starts, so later entries into the tomb cannot spawn a
        /// second Witch Lord.
        /// </summary>
        [SyncVar]
        private bool witchLordReleased;
        [SerializeField]
        private GameObject witchLordObject;
        [SerializeField]
        private Transform witchLordSpawnPosition;

        public override void OnStartServer() {
            base.OnStartServer();
            // The handler must be registered on the server before any treasure search can find it.
            this.RegisterTreasureCells();
        }

        public override string GetQuestInstructions() {
            return "War with the eastern Orcs is brewing and the Emperor needs to unite the lesser kingdoms for the conflict to come. To do this, you must find the ancient Star of the West as worn by the Kings of Legend in ages past. You will be rewarded with 200 gold coins (to be divided evenly among all Heroes) when the Star of the West is returned to safety. The Star of the West lies in Barak Tor, the resting place of the evil Witch Lord. He was defeated by the magical Spirit Blade long ago. This blade is the only weapon that can harm him.";
        }

        public override string GetQuestName() {
            return "Barak Tor - Barrow of the Witch Lord";
        }

        [Server]
        public override void HeroKilledEnemy(GameObject hero, GameObject enemy) {
            // Matches on the exact GameObject name, so a renamed or cloned enemy with a different
            // name will not set the flag.
            if (enemy.name == "Zombie - Star of the West") {
                Debug.Log("Adding the star of the west to inventory of " + hero.name);
                RpcMessageBox("Star of the West", "Upon killing the Zombie you find the Star of the West was\nin its hand. Now, you must return this artifact to safety.");
                this.starFound = true;
            }
        }

        #region Special topic - Treasure Rooms

        [Server]
        private void RegisterTreasureCells() {
            // Key 1 has only a plain search handler. No trap flag or trap handlers are set, so the
            // trap checks in QuestRoomSpecialTreasure always reject this entry.
            this.specialTreasureRooms.Add(1, new QuestRoomSpecialTreasure() { Quest = this, TreasureSearchHandler = this.TreasureRoomAHandler });
        }


        [Server]
        private IEnumerator TreasureRoomAHandler(GameObject hero) {
            this.RpcMessageBox("Special Treasure Room", "The first Hero to search for treasure will find a magical\nstaff hidden behind the bookcase. It is the artifact known\nas the Wizard's Staff.");
            // The item is looked up by a fixed identifier. It goes to whichever hero performs the
            // accepted search.
            hero.GetComponent<Inventory>().AddItem(InventoryItem.GetFromID("fbb10eb1-8c26-478d-839d-11b78c37b6f0"));
            yield break;
        }

        #endregion

        #region Premovement Handling

        [Client]
        public override QuestBase.PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition) {
            // The predicate ignores its hero argument and returns the synced starFound, so no hero
            // may exit until some hero has found the star. A non-null result overrides the base
            // check; null falls through to it.
            QuestBase.PremovementHeroCheckResults? earlyReturnResult = this.CheckStairwayExitAttempt(heroActor, initialPosition, newPosition, (HeroActor hero) => { return starFound; }, "Quest requirements have not been completed.\n\nYou must seek out the Star of the West.");
            if (null != earlyReturnResult) {
                return (QuestBase.PremovementHeroCheckResults)earlyReturnResult;
            }
            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        #endregion

        #region Actor crossing handling

        [Server]
        public override QuestBase.ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos) {
            // These two checks run before the exit check, so a move onto a stairway still updates
            // the crossing and tomb state even when the exit feedback returns early.
            this.CheckCollapseCell(actorObject, actorPos);
            this.CheckReleaseWitchLord(actorObject, actorPos);

            QuestBase.ActorEnterCellFeedback?  exitFeedback= this.CheckStairwayExitAttempt(actorObject, actorPos);
            if (null != exitFeedback) {
                return (QuestBase.ActorEnterCellFeedback) exitFeedback;
            }

            return base.ActorEnteredCell(actorObject, actorPos);
        }

        [Server]
        private void CheckCollapseCell(GameObject actorObject, Vector3Int actorPos) {
            if (wallCollapsed) {
                // already blocked
                return;
            }

            HeroActor heroActor = actorObject.GetComponent<HeroActor>();
            if (null == heroActor) {
                // not a hero
                return;
            }


            // If a hero steps back onto the before-wall cell, the hero is removed from the list.
            // Removing a type that is not listed changes nothing.
            if (actorPos == Vector3Int.RoundToInt(beforeWallPosition.position)) {
                // hero has moved out of room, reset them as crossing over
                this.actorsCrossed.Remove(heroActor.HeroType);
            }
            // Only heroes get here; non-hero actors returned above.
            if (actorPos == Vector3Int.RoundToInt(pastWallPosition.position) && !this.actorsCrossed.Contains(heroActor.HeroType)) {
                // hero has cross to far side, register them as having crossed
                this.actorsCrossed.Add(heroActor.HeroType);
            }

            // The wall falls only when the distinct crossed types equal the number of normal
            // character types. For example, with four normal types, if three have crossed and one
            // of them steps back, the count drops to two, and the wall waits until the remaining
            // types reach the far side.
            if (this.actorsCrossed.Count == HeroTypeUtils.GetNormalCharacterTypes().Count()) {
                // occupants have crossed
                wallCollapsed = true;
                base.StartCoroutine(this.RunCollapseWall());
            }
        }

        [Server]
        private IEnumerator RunCollapseWall() {
            // The wall is spawned at the before-wall cell through NetworkServer.Spawn, so every
            // client receives it.
            NetworkServer.Spawn(GameObject.Instantiate(this.wallObject, beforeWallPosition.position, beforeWallPosition.rotation));
            RpcMessageBox("Wall Collapse!", "As you walk past the bend in the hall, you hear the ceiling\nabove you crumble and fall, permanently blocking your path.");
            yield break;
        }

        #endregion

        #region Special Encounter - Release Witch Lord

        [Server]
        private void CheckReleaseWitchLord(GameObject actorObject, Vector3Int actorPos) {
            if (witchLordReleased == true) {
                return;
            }

            // Any actor entering room 3 triggers the release, including non-heroes, because no
            // HeroActor check is made here.
            if (RoomManager.LocationToRoom(actorPos) == 3) {
                // someone entered the tomb
                this.witchLordReleased = true;
                base.StartCoroutine(this.ReleaseWitchLord());
            }
        }

        [Server]
        private IEnumerator ReleaseWitchLord() {
            RpcMessageBox("Rise of the Witch Lord!", "This is the tomb of the Witch Lord. You have broken the magic\nseal that kept the Witch Lord imprisoned. Now he has awoken\nand you must run. Only the Spirit Blade can harm him.");
            // The message is sent first. The spawn follows a quarter second later, and visibility
            // is activated a further second after the spawn.
            yield return new WaitForSeconds(0.25f);
            GameObject witchLord = GameObject.Instantiate(witchLordObject, witchLordSpawnPosition.position, witchLordSpawnPosition.rotation);
            NetworkServer.Spawn(witchLord);
            yield return new WaitForSeconds(1f);
            // Activation is skipped if the prefab has no VisibilityActivator.
            VisibilityActivator visibilityActivator = witchLord.GetComponent<VisibilityActivator>();
            if (null != visibilityActivator) {
                visibilityActivator.ServerActivateVisible();
            }
        }

        #endregion
    }
}
