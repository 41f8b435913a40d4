/*
 * Marks a search for secret doors; it has no data, so only the type tag is sent. Its presence
 * blocks both search validators and sets remaining movement to zero.
 */
using Mirror;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class SearchForSecretDoorsEvent : HeroTurnEvent
    {
        public SearchForSecretDoorsEvent()
        {
            eventType = HeroTurnEventType.SearchForSecretDoors;
        }

        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            return new SearchForSecretDoorsEvent();
        }

        internal static void WriteEventData(NetworkWriter writer, SearchForSecretDoorsEvent searchForSecretDoorsEvent)
        {
        }
    }
}
