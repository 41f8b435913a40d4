/*
 * Turn event recording that a hero set off a spear trap. It holds the trap object and the damage
 * taken, and its static helpers serialize it through Mirror's NetworkReader and NetworkWriter.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class TriggerSpearTrapEvent : HeroTurnEvent
    {
        private GameObject trap;

        private int damageTaken;

        public TriggerSpearTrapEvent(GameObject trap, int damageTaken)
        {
            eventType = HeroTurnEventType.TriggerSpearTrap;
            this.trap = trap;
            this.damageTaken = damageTaken;
        }

        public int DamageTaken { get => damageTaken; }
        public GameObject SpearTrap { get => trap; }

        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            // Fields are read in the same order WriteEventData writes them, trap first and then
            // damage. Changing one order without the other corrupts the decoded event.
            GameObject trapTarget = reader.ReadGameObject();
            int damageTaken = reader.ReadInt32();

            return new TriggerSpearTrapEvent(trapTarget, damageTaken);
        }

        internal static void WriteEventData(NetworkWriter writer, TriggerSpearTrapEvent triggerSpearTrapEvent)
        {
            writer.WriteGameObject(triggerSpearTrapEvent.trap);
            writer.WriteInt32(triggerSpearTrapEvent.damageTaken);
        }
    }
}
