/*
 * Marks a disarm of furniture traps; it has no data, so the write is empty, reading only makes a
 * new instance, and the shared type tag is all that is sent.
 */
using Mirror;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class DisarmFurnitureTrapsEvent : HeroTurnEvent
    {
	    public DisarmFurnitureTrapsEvent()
	    {
		    eventType = HeroTurnEventType.DisarmFurnitureTraps;
	    }

	   internal static HeroTurnEvent ReadEventData(NetworkReader reader)
	    {
		    return new DisarmFurnitureTrapsEvent();
	    }

	    internal static void WriteEventData(NetworkWriter writer, DisarmFurnitureTrapsEvent searchForTrapsEvent)
	    {

	    }
    }
}
