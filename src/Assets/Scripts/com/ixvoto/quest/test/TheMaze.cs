/*
 * Sets up the quest whose goal is to find a way out, with the stairway cells as the exit. It
 * supplies the quest's name, its instructions and a wandering monster that is set in the Unity
 * inspector. Each hero's moves are checked in two places. PremovementHeroCheck allows a move into
 * a stairway from outside it as a dungeon exit. ActorEnteredCell ends a hero's turn and exits them
 * once the hero has stood on a non-stairway cell and then steps onto a stairway. Any other case
 * goes to QuestBase.
 */
using System.Collections.Generic;
using UnityEngine;
using com.ixvoto.quest.common;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.characters;
using Mirror;

namespace com.ixvoto.quest.test
{
    public class TheMaze : QuestBase
    {
        /// <summary>
        /// Records, per hero object, whether that hero has stood on a non-stairway cell. Entries
        /// are only ever set to true and are never removed, so a hero with no entry has not yet
        /// left the stairs.
        /// </summary>
        private Dictionary<GameObject, bool> actorLeftStairwell = new Dictionary<GameObject, bool>();
        [SerializeField]
        private GameObject wanderingMonster;

        public override string GetQuestInstructions()
        {
            return "This will be your final test before you set forth. Be sure to use all the skills that you have been taught. You must attempt to find your way out. Several Monsters have been placed in the Maze. They will try to stop you, so take care. Whoever finds his way out first will be rewarded with 100 gold coins. This may be used to buy Equipment for the adventures to come.";
        }

        public override string GetQuestName()
        {
            return "The Maze";
        }

        public override GameObject GetWanderingMonster()
        {
            return wanderingMonster;
        }

        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            // Only a move from a non-stairway cell into a stairway cell counts as leaving, so
            // moves between stairway cells go to the base check.
            if (!CollisionTest.CellContains(initialPosition, "Stairway") && CollisionTest.CellContains(newPosition, "Stairway"))
            {
                return new PremovementHeroCheckResults { Type = PremovementHeroCheckResultsType.ExitDungeon };
            }

            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            HeroActor hero = actorObject.GetComponent<HeroActor>();
            if (hero != null)
            {
                // This branch and the exit test below cannot both pass on the same cell, so the
                // cell that sets the flag never also triggers the exit.
                if (!CollisionTest.CellContains(actorPos, "Stairway"))
                {
                    actorLeftStairwell[actorObject] = true;
                }

                // ContainsKey guards the indexer, which would throw for a hero that has not yet
                // left the stairs.
                if (CollisionTest.CellContains(actorPos, "Stairway") && actorLeftStairwell.ContainsKey(actorObject) && actorLeftStairwell[actorObject])
                {
                    HeroExitDungeon(hero);

                    return new ActorEnterCellFeedback { Type = ActorEnterCellFeedbackType.EndMovement };
                }
            }

            return base.ActorEnteredCell(actorObject, actorPos);
        }

        [Server]
        protected override void ProcessMissionSuccess()
        {
        }
    }
}
