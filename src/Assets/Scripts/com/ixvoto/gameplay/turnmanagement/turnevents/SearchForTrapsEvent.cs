/*
 * Marks a search for traps; it has no data, so only the type tag is sent. Its presence blocks both
 * search validators and sets remaining movement to zero.
 */
using Mirror;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class SearchForTrapsEvent : HeroTurnEvent
    {
        public SearchForTrapsEvent()
        {
            eventType = HeroTurnEventType.SearchForTraps;
        }

        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            return new SearchForTrapsEvent();
        }

        internal static void WriteEventData(NetworkWriter writer, SearchForTrapsEvent searchForTrapsEvent)
        {

        }
    }
}
