/*
 * Marks a search for treasure; it has no data, so only the type tag is sent. Its presence blocks
 * both search validators and sets remaining movement to zero.
 */
using Mirror;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class SearchForTreasureEvent : HeroTurnEvent
    {
        public SearchForTreasureEvent()
        {
            eventType = HeroTurnEventType.SearchForTreasure;
        }

        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            return new SearchForTreasureEvent();
        }

        internal static void WriteEventData(NetworkWriter writer, SearchForTreasureEvent searchForTreasureEvent)
        {

        }
    }
}
