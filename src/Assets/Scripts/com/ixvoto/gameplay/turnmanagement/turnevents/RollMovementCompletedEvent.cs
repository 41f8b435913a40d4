/*
 * Records the result of a movement roll as an int, sent over Mirror as one Int32.
 */
using Mirror;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class RollMovementCompletedEvent : HeroTurnEvent
    {
        /// <summary>
        /// GetMovementStepsRemaining resets its count to this value each time it meets this event,
        /// so a later roll replaces an earlier one.
        /// </summary>
        private int movementAmount;

        public RollMovementCompletedEvent(int rollAmount)
        {
            eventType = HeroTurnEventType.RollMovementCompleted;
            movementAmount = rollAmount;
        }

        public int MovementAmount
        {
            get
            {
                return movementAmount;
            }
        }

        internal static void WriteEventData(NetworkWriter writer, RollMovementCompletedEvent rollMovementCompletedEvent)
        {
            writer.WriteInt32(rollMovementCompletedEvent.movementAmount);
        }

        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            return new RollMovementCompletedEvent(reader.ReadInt32());
        }
    }
}
