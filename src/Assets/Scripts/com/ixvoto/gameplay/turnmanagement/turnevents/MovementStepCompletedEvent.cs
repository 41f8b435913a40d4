/*
 * Records one completed movement step and whether it costs a point of movement, sent as a single
 * boolean.
 */
using Mirror;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class MovementStepCompletedEvent : HeroTurnEvent
    {
        /// <summary>
        /// When this is false, the step is recorded but GetMovementStepsRemaining subtracts nothing
        /// for it.
        /// </summary>
        private bool decrementMovement;

        public MovementStepCompletedEvent(bool decrementMovement)
        {
            eventType = HeroTurnEventType.MovementStepCompleted;
            this.decrementMovement = decrementMovement;
        }

        public bool DecrementMovement
        {
            get
            {
                return decrementMovement;
            }
        }

        /// <summary>
        /// Reads the one boolean that WriteEventData wrote.
        /// </summary>
        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            return new MovementStepCompletedEvent(reader.ReadBoolean());
        }

        internal static void WriteEventData(NetworkWriter writer, MovementStepCompletedEvent movementStepCompletedEvent)
        {
            writer.WriteBoolean(movementStepCompletedEvent.decrementMovement);
        }
    }
}
