/*
 * Marks the start of a hero's turn. It carries no data, so writing emits nothing and reading just
 * builds a fresh event.
 */
using Mirror;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class TurnStartEvent : HeroTurnEvent
    {
        public TurnStartEvent()
        {
            eventType = HeroTurnEventType.TurnStart;
        }

        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            return new TurnStartEvent();
        }

        internal static void WriteEventData(NetworkWriter writer, TurnStartEvent turnStartEvent)
        {
        }
    }
}
