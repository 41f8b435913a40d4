/*
 * Marks a spell being broken; it carries no data, so only the shared type tag goes over the
 * network and reading just makes a new instance.
 */
using Mirror;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class BreakSpellEvent : HeroTurnEvent
    {

        public BreakSpellEvent()
        {
            eventType = HeroTurnEventType.BreakSpell;
        }

        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            return new BreakSpellEvent();
        }

        internal static void WriteEventData(NetworkWriter writer, BreakSpellEvent turnStartEvent)
        {
        }
    }
}
