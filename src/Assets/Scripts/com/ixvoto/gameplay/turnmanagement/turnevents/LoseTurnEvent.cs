/*
 * Marks a lost turn; it has no data, so only the shared type tag is sent and reading just makes a
 * new instance.
 */
using Mirror;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class LoseTurnEvent : HeroTurnEvent
    {
        public LoseTurnEvent()
        {
            eventType = HeroTurnEventType.LoseTurn;
        }

        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
	        return new LoseTurnEvent();
        }

        internal static void WriteEventData(NetworkWriter writer, LoseTurnEvent loseTurnEvent)
        {
        }
    }
}
