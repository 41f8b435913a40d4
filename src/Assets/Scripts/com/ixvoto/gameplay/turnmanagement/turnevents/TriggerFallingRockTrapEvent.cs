/*
 * Records a falling rock trap being triggered, keeping the trap object and the damage taken. Both
 * are sent over Mirror, the trap first and then the damage as an Int32.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class TriggerFallingRockTrapEvent : HeroTurnEvent
    {
        private GameObject trap;
        /// <summary>
        /// Any falling rock event, whatever the damage, makes GetMovementStepsRemaining set
        /// movement to exactly 1 and blocks both search validators.
        /// </summary>
        private int damageTaken;

        public TriggerFallingRockTrapEvent(GameObject trap, int damageTaken)
        {
            eventType = HeroTurnEventType.TriggerFallingRockTrap;
            this.damageTaken = damageTaken;
            this.trap = trap;
        }

        public int DamageTaken
        {
            get { return damageTaken; }
        }
        public GameObject FallingRockTrap
        {
            get { return trap; }
        }

        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            var trap = reader.ReadGameObject();
            var damageTaken = reader.ReadInt32();
            return new TriggerFallingRockTrapEvent(trap, damageTaken);
        }

        internal static void WriteEventData(NetworkWriter writer, TriggerFallingRockTrapEvent searchForTreasureEvent)
        {
            writer.WriteGameObject(searchForTreasureEvent.trap);
            writer.WriteInt32(searchForTreasureEvent.damageTaken);
        }
    }
}
