/*
 * Runs the maze quest, in which only the first hero to leave by the stairway earns 100 gold. On
 * the server, the first actor whose cell entry gets a stairway result has its hero type recorded
 * once. ProcessMissionSuccess then credits that type, and falls back to the first entry of
 * herosExited if nothing was recorded.
 */
using UnityEngine;
using Mirror;

using com.ixvoto.common.types;
using com.ixvoto.quest.common;
using com.ixvoto.gameplay.characters;

namespace com.ixvoto.quest
{
    public class TheMaze : QuestBase
    {
        /// <summary>
        /// Set once on the server and never reset, so later exits never replace the first recorded
        /// type.
        /// </summary>
        private bool firstHeroExitedDungeon=false;
        private HeroType firstExitHeroType = HeroType.Other;

        public override string GetQuestInstructions()
        {
            return "This will be your final test before you set forth. Be sure to use all the skills that you have been taught. You must attempt to find your way out. Several Monsters have been placed in the Maze. They will try to stop you, so take care. Whoever finds his way out first will be rewarded with 100 gold coins. This may be used to buy Equipment for the adventures to come.";
        }

        public override string GetQuestName()
        {
            return "The Maze";
        }

        [Client]
        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            var checkFeedBack = CheckStairwayExitAttempt(heroActor, initialPosition, newPosition);
            if (checkFeedBack.HasValue) { return checkFeedBack.Value; }

            PremovementHeroCheckResults feedback =   base.PremovementHeroCheck(heroActor, initialPosition, newPosition);

            return feedback;
        }

        [Server]
        public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            // Actors without a HeroActor keep Other. If such an actor is the first to get a
            // stairway result, Other is what gets rewarded.
            HeroType type = HeroType.Other;
            HeroActor hero = actorObject.GetComponent<HeroActor>();
            if (hero != null)
            {
                type=hero.HeroType;
            }
            var checkFeedBack = CheckStairwayExitAttempt(actorObject, actorPos);
            if (checkFeedBack.HasValue)
            {
                // Recorded only when the stairway check returns a value, and only the first time.
                if (!firstHeroExitedDungeon)
                {
                    firstHeroExitedDungeon = true;
                    firstExitHeroType = type;
                }
                return checkFeedBack.Value;
            }

            ActorEnterCellFeedback feedback = base.ActorEnteredCell(actorObject, actorPos);

            return feedback;
        }

        [Server]
        protected override void ProcessMissionSuccess()
        {
            // A hero that is first and last out ends the quest before ActorEnteredCell records it
            if (!firstHeroExitedDungeon && herosExited.Count > 0) { firstExitHeroType = herosExited[0]; }
            // If the recorded type, for example Other, has no HeroGold entry, no gold is given.
            if (HeroGold.ContainsKey(firstExitHeroType))
            {
                HeroGold[firstExitHeroType] += 100;
            }
        }
    }
}
