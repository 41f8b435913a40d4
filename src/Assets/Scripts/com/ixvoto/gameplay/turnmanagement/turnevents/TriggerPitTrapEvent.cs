/*
 * Records a pit trap being triggered, holding only the trap object, which is the whole network
 * payload.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class TriggerPitTrapEvent : HeroTurnEvent
    {
        /// <summary>
        /// When this event is present, the validators set remaining movement to zero and refuse
        /// both kinds of search.
        /// </summary>
        private GameObject trap;

        public TriggerPitTrapEvent(GameObject trap)
        {
            eventType = HeroTurnEventType.TriggerPitTrap;
            this.trap = trap;
        }

        public GameObject PitTrap
        {
            get { return trap; }
        }

        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            var trap = reader.ReadGameObject();
            return new TriggerPitTrapEvent(trap);
        }

        internal static void WriteEventData(NetworkWriter writer, TriggerPitTrapEvent triggerPitTrapEvent)
        {
            writer.WriteGameObject(triggerPitTrapEvent.trap);
        }
    }
}
