/*
 * Defines the first quest, in which heroes must kill a Gargoyle before the exit stairway will let
 * them leave. On server start it registers four special treasure rooms whose search coroutines
 * show a message box, and two of them also add gold to the searching hero's purse. A Gargoyle kill
 * on the server clears the replicated veragAlive flag. Clients read that flag when a hero tries to
 * step onto the stairway. On the server, cell entry goes through the shared stairway exit check
 * before the base handling.
 */
using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.ixvoto.common.types;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.characters;
using com.ixvoto.quest.common;

namespace com.ixvoto.quest
{
    public class TheTrial : QuestBase
    {
        /// <summary>
        /// Mirror replicates this from the server to the clients. It is written only in
        /// HeroKilledEnemy on the server and read by the client-side movement check, so clients
        /// learn of Verag's death through this sync.
        /// </summary>
        [SyncVar]
        private bool veragAlive = true;

        public override void OnStartServer()
        {
            base.OnStartServer();

            // Treasure rooms are registered only on the server, after the base start-up has run.
            RegisterTreasureCells();
        }

        public override string GetQuestInstructions()
        {
            string instructions =
                "You have learned well, my friends. Now has come the time of your first trial. You must first enter the catacombs which contain Fellmarg's Tomb. " +
                "You must seek out and destroy Verag, a foul Gargoyle who hides in the catacombs. This Quest is not easy and you must work together in order to survive. " +
                "This is your first step on the road to becoming true Heroes. Tread carefully my friends." +
                "\n\nNote: There are no traps or secret doors in this first quest.";

            return instructions;
        }

        public override string GetQuestName()
        {
            return "The Trial";
        }

        /// <summary>
        /// Each entry is keyed by an integer and pairs this quest with a coroutine that runs when a
        /// hero searches there. Dictionary.Add throws if a key is already present, so this must run
        /// only once per quest instance.
        /// </summary>
        [Server]
        private void RegisterTreasureCells()
        {
            specialTreasureRooms.Add(2, new QuestRoomSpecialTreasure
            {
                Quest = this,
                TreasureSearchHandler = TreasureRoomAHandler,
            });
            specialTreasureRooms.Add(6, new QuestRoomSpecialTreasure
            {
                Quest = this,
                TreasureSearchHandler = TreasureRoomBHandler,
            });
            specialTreasureRooms.Add(16, new QuestRoomSpecialTreasure
            {
                Quest = this,
                TreasureSearchHandler = TreasureRoomDHandler,
            });
            specialTreasureRooms.Add(11, new QuestRoomSpecialTreasure
            {
                Quest = this,
                TreasureSearchHandler = TreasureRoomEHandler,
            });
        }

        [Server]
        private IEnumerator TreasureRoomAHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room",
                "The weapons on this weapons rack are chipped, rusted and\n" +
                "broken. There is nothing here that the Heroes would want."
            );
            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomBHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room",
                "This treasure chest is empty."
            );
            yield break;
        }

        [Server]
        private IEnumerator TreasureRoomDHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room",
                "The first Hero who searches for treasure will find 84 gold\n" +
                "coins in this treasure chest."
            );

            // The message box goes out before the purse lookup. If the hero has no Purse, players
            // still see the message, but no gold is added.
            Purse purse = hero.GetComponent<Purse>();
            if (purse == null)
            {
                Debug.LogError("No Purse component on hero " + hero.name + ".");
                yield break;
            }

            purse.ServerModifyCoins(84);
        }

        [Server]
        private IEnumerator TreasureRoomEHandler(GameObject hero)
        {
            RpcMessageBox("Special Treasure Room",
                "The first Hero who searches for treasure will find 120 gold\n" +
                "coins in this treasure chest."
            );

            Purse purse = hero.GetComponent<Purse>();
            if (purse == null)
            {
                Debug.LogError("No Purse component on hero " + hero.name + ".");
                yield break;
            }

            purse.ServerModifyCoins(120);
        }

        /// <summary>
        /// Runs on the client before a hero moves. The lambda supplies the exit condition, so a
        /// hero may leave by the stairway only once veragAlive is false. A non-null result from the
        /// stairway check decides the move; on null, the base check decides.
        /// </summary>
        [Client]
        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            PremovementHeroCheckResults? stairwayResult = CheckStairwayExitAttempt(
                heroActor,
                initialPosition,
                newPosition,
                (HeroActor hero) => {
                    return (!veragAlive);
                },
                "Quest requirements have not been completed.\n\nYou must seek out and destroy Verag before leaving."
            );
            if (stairwayResult != null)
                return stairwayResult.Value;

            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

		[Server]
		public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
		{
			// This is the server-side counterpart: the stairway check gets the first say on each
			// actor entering a cell, and the base handling runs only when it returns null.
			ActorEnterCellFeedback? stairwayResult = CheckStairwayExitAttempt(actorObject, actorPos);
			if (stairwayResult != null)
				return stairwayResult.Value;

			return base.ActorEnteredCell(actorObject, actorPos);
		}

		[Server]
        public override void HeroKilledEnemy(GameObject hero, GameObject enemy)
        {
            //  Don't end the quest here. We'll end it when all the heroes exit the stairwell.

            EnemyActor enemyActor = enemy.GetComponent<EnemyActor>();
            // Any enemy whose EnemyType is Gargoyle counts as Verag, and the flag only ever goes
            // from true to false.
            if (enemyActor != null && enemyActor.EnemyType == EnemyType.Gargoyle)
                veragAlive = false;
        }
    }
}
