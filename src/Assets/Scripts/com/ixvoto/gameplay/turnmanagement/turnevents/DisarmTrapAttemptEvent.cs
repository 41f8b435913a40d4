/*
 * Records an attempt to disarm a trap at a grid cell and whether it succeeded, and sends both over
 * Mirror as three ints for x, y and z followed by one boolean.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
   public class DisarmTrapAttemptEvent : HeroTurnEvent
   {
        private Vector3Int position;
        private bool isSuccessful;

        public DisarmTrapAttemptEvent(Vector3Int position, bool isSuccessful)
        {
            eventType = HeroTurnEventType.DisarmTrapAttempt;
            this.position = position;
            this.isSuccessful = isSuccessful;
        }

        public Vector3Int GetPosition()
        {
            return position;
        }

        public bool GetIsSuccessful()
        {
            return isSuccessful;
        }

        /// <summary>
        /// Reads fields in exactly the order WriteEventData writes them. If one side changes and
        /// the other does not, every later value in the stream is read from the wrong position.
        /// </summary>
        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            int x = reader.ReadInt32();
            int y = reader.ReadInt32();
            int z = reader.ReadInt32();
            bool isSuccessful = reader.ReadBoolean();
            return new DisarmTrapAttemptEvent(new Vector3Int(x, y, z), isSuccessful);
        }

        internal static void WriteEventData(NetworkWriter writer, DisarmTrapAttemptEvent eventData)
        {
            writer.WriteInt32(eventData.GetPosition().x);
            writer.WriteInt32(eventData.GetPosition().y);
            writer.WriteInt32(eventData.GetPosition().z);
            writer.WriteBoolean(eventData.GetIsSuccessful());
        }
   }
}
