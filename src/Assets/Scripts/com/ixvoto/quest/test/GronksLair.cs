/*
 * Test quest in which heroes win by reaching the exit stairway. In the movement check, a hero
 * stepping from a non-stairway cell onto a stairway cell is told to exit. On cell entry,
 * actorLeftStairwell records which heroes have stood off the stairway, and only those heroes are
 * exited when they land on it. Mission success does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.characters;
using com.ixvoto.quest.common;

namespace com.ixvoto.quest.test
{
    public class GronksLair : QuestBase
    {
        Dictionary<GameObject, bool> actorLeftStairwell = new Dictionary<GameObject, bool>();

        public override string GetQuestInstructions()
        {
            return "You and your fellow heroes have been locked away in Gronk's dungeon. While the guards are distracted you manage to unlock the cell door and prepare to rush the guards. In order to succeed you must find the exit stairway without losing your lives.";
        }

        public override string GetQuestName()
        {
            return "Gronk's Lair";
        }

        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            bool isEnteringStairwell = !CollisionTest.CellContains(initialPosition, "Stairway") && CollisionTest.CellContains(newPosition, "Stairway");
            if (isEnteringStairwell)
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
                // Example: a hero that starts on the stairway has no entry yet, so moving along
                // stairway cells does nothing. Once it enters any other cell it is marked, and its
                // next stairway cell exits the dungeon and ends its movement.
                if (!CollisionTest.CellContains(actorPos, "Stairway"))
                    actorLeftStairwell[actorObject] = true;

                if (CollisionTest.CellContains(actorPos, "Stairway") && actorLeftStairwell.ContainsKey(actorObject) && actorLeftStairwell[actorObject])
                {
                    HeroExitDungeon(hero);
                    return new ActorEnterCellFeedback { Type = ActorEnterCellFeedbackType.EndMovement };
                }
            }
            return base.ActorEnteredCell(actorObject, actorPos);
        }

        /// <summary>
        /// Overrides without calling base, so mission success has no effect in this quest.
        /// </summary>
        [Server]
        protected override void ProcessMissionSuccess()
        {
        }
    }
}
