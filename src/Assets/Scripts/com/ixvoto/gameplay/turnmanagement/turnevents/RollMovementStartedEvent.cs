/*
 * Marks the start of a movement roll; it carries no data, so only the shared type tag is sent and
 * reading just makes a new instance.
 */
using Mirror;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
   public class RollMovementStartedEvent : HeroTurnEvent
   {
        public RollMovementStartedEvent()
        {
            eventType = HeroTurnEventType.RollMovementStarted;
        }

        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            return new RollMovementStartedEvent();
        }

        internal static void WriteEventData(NetworkWriter writer, RollMovementStartedEvent rollMovementStartedEvent)
        {
        }
   }
}
