/*
 * Sets up the quest to find and destroy the enemy named Verag, plus four rooms with one-time
 * special treasure results. Each of the four treasure flags is a SyncVar, so clients see which
 * special rooms have been used. On the server, SearchForTreasure first checks the hero's room. A
 * special room that has not been searched shows its message on every client through
 * RpcTreasureMessage, may pay out coins, is recorded and is then marked as used. Later searches,
 * and searches in other rooms, go to QuestBase. A hero may leave by the stairway only when no
 * Verag with health above zero remains, and stairway tracking matches TheMaze.
 */
using System.Collections;
using System.Collections.Generic;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.quest.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.quest.test
{
    public class TheTrial : QuestBase
    {
        /// <summary>
        /// Only ever set to true per hero, never cleared, and read only after a ContainsKey check.
        /// </summary>
        private Dictionary<GameObject, bool> actorLeftStairwell = new Dictionary<GameObject, bool>();
        [SerializeField]
        private GameObject wanderingMonster;

        /// <summary>
        /// Each special room has its own flag. The first search in that room sets it, and any
        /// search after that falls through to the base treasure search.
        /// </summary>
        [SyncVar]
        private bool treasureASearched;
        [SyncVar]
        private bool treasureBSearched;
        [SyncVar]
        private bool treasureDSearched;
        [SyncVar]
        private bool treasureESearched;

        public override string GetQuestInstructions()
        {
            return
@"You have learned well, my friends. Now has come the time of your first trial. You must first enter the catacombs which contain Fellmarg's Tomb. You must seek out and destroy Verag, a foul Gargoyle who hides in the catacombs. This Quest is not easy and you must work together in order to survive. This is your first step on the road to becoming true Heroes. Tread carefully my friends.";
        }

        public override string GetQuestName()
        {
            return "The Trial";
        }

        public override GameObject GetWanderingMonster()
        {
            return wanderingMonster;
        }

        [Server]
        protected override void ProcessMissionSuccess()
        {
        }

        [Server]
        public override IEnumerator SearchForTreasure(GameObject hero)
        {
            // The hero's world position is rounded to the nearest cell, so (3.6, 0, 2.4) becomes
            // (4, 0, 2), before the room lookup.
            int currentRoomId = RoomManager.LocationToRoom(Vector3Int.RoundToInt(hero.transform.position));
            switch (currentRoomId)
            {
                case 2: //Special treasure check
                    // The message, the tracking entry and the flag update happen only on the first
                    // search of this room.
                    if (!treasureASearched)
                    {
                        RpcTreasureMessage("Special Treasure Room", "The weapons on this weapons rack are chipped, rusted and\nbroken. There is nothing here that the Heroes would want.");
                        treasureSearchTracking.Add(new TreasureSearchTrack { player = hero, roomId = currentRoomId });
                        NetworktreasureASearched = true;
                        // Ending here stops the base search from also running for this room on
                        // this search.
                        yield break;
                    }

                    // Once the flag is set, control leaves the switch and reaches the ordinary
                    // base search.
                    break;
                case 6: //Special treasure check
                    if (!treasureBSearched)
                    {
                        RpcTreasureMessage("Special Treasure Room", "This treasure chest is empty.");
                        treasureSearchTracking.Add(new TreasureSearchTrack { player = hero, roomId = currentRoomId });
                        NetworktreasureBSearched = true;
                        yield break;
                    }

                    break;
                case 16: //Special treasure check
                    if (!treasureDSearched)
                    {
                        // The same one-time pattern, except that the hero who searches is paid 84
                        // coins through their Purse component.
                        RpcTreasureMessage("Special Treasure Room", "The first Hero who searches for treasure will find 84 gold\ncoins in this treasure chest.");

                        // handle the actual transaction for the message above with this line.
                        hero.GetComponent<Purse>().ServerModifyCoins(84);

                        treasureSearchTracking.Add(new TreasureSearchTrack { player = hero, roomId = currentRoomId });
                        NetworktreasureDSearched = true;
                        yield break;
                    }

                    break;
                case 11: //Special treasure check
                    if (!treasureESearched)
                    {
                        // This room pays 120 coins to the first hero who searches it, then behaves
                        // like any other room.
                        RpcTreasureMessage("Special Treasure Room", "The first Hero who searches for treasure will find 120 gold\ncoins in this treasure chest.");

                        // handle the actual transaction for the message above with this line.
                        hero.GetComponent<Purse>().ServerModifyCoins(120);

                        treasureSearchTracking.Add(new TreasureSearchTrack { player = hero, roomId = currentRoomId });
                        NetworktreasureESearched = true;
                        yield break;
                    }

                    break;
            }

            // Rooms outside the switch, and special rooms already used, both end up here with the
            // default search.
            yield return base.SearchForTreasure(hero);
        }

        /// <summary>
        /// As a Mirror ClientRpc, this runs on the clients, so each one shows the message box for
        /// its own player. The callback ignores which button was pressed.
        /// </summary>
        [ClientRpc]
        void RpcTreasureMessage(string messageTitle, string messageText)
        {
            FindObjectOfType<MessageBoxUI>().ShowMessage(messageTitle, messageText, MessageBoxUI.MessageBoxType.Close,
                delegate (MessageBoxUI.ButtonPressed answer) { /* Do nothing */ });
        }

        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            if (!CollisionTest.CellContains(initialPosition, "Stairway") && CollisionTest.CellContains(newPosition, "Stairway"))
            {
                // This starts as true, so if no enemy named Verag exists the hero may leave.
                bool verageKilled = true;
                foreach (EnemyActor enemyActor in FindObjectsOfType<EnemyActor>())
                {
                    // The name comparison ignores case, so "VERAG" also counts.
                    if (string.Compare(enemyActor.EnemyName, "Verag", true) == 0)
                    {
                        EnemyStats enemyStats = enemyActor.GetComponent<EnemyStats>();
                        // An enemy without EnemyStats is never counted as alive. Any Verag with
                        // health above zero blocks the exit.
                        if (enemyStats != null && enemyStats.Health > 0)
                        {
                            verageKilled = false;
                        }
                    }
                }

                if (!verageKilled)
                {
                    // The box is shown on whichever instance runs this check, not through an RPC.
                    FindObjectOfType<MessageBoxUI>().ShowMessage(
                              "Quest Incomplete",
                              "Quest requirements have not been completed.\n\nYou must seek out and destroy Verag before leaving.",
                               MessageBoxUI.MessageBoxType.Close,
                               delegate(MessageBoxUI.ButtonPressed answer)
                                {
                                    /* Do nothing */
                                }
                              );
                    // The move into the stairway is refused, so the hero stays on their current
                    // cell.
                    return new PremovementHeroCheckResults { Type = PremovementHeroCheckResultsType.DisallowMovement };
                }
                else
                {
                    return new PremovementHeroCheckResults { Type = PremovementHeroCheckResultsType.ExitDungeon };
                }
            }

            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            HeroActor hero = actorObject.GetComponent<HeroActor>();
            if (hero != null)
            {
                if (!CollisionTest.CellContains(actorPos, "Stairway"))
                {
                    actorLeftStairwell[actorObject] = true;
                }

                // The hero exits only after first standing on a non-stairway cell, so a hero who
                // starts on the stairs does not leave at once.
                if (CollisionTest.CellContains(actorPos, "Stairway") && actorLeftStairwell.ContainsKey(actorObject) && actorLeftStairwell[actorObject])
                {
                    HeroExitDungeon(hero);

                    return new ActorEnterCellFeedback { Type = ActorEnterCellFeedbackType.EndMovement };
                }
            }

            return base.ActorEnteredCell(actorObject, actorPos);
        }
    }
}
