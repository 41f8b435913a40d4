/*
 * Records that the hero is approaching a trap at a grid cell, with one flag for jumping and one
 * for disarming, and turns that record into Mirror network data and back. WriteEventData writes
 * the three coordinates and then the two flags. ReadEventData reads them in the same order, so the
 * two methods must change together.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class ApproachingTrapEvent : HeroTurnEvent
    {
        private Vector3Int position;
        private bool isJumping;
        private bool isDisarming;

        public ApproachingTrapEvent(Vector3Int position, bool isJumping, bool isDisarming)
        {
            eventType = HeroTurnEventType.ApproachingTrap;
            this.position = position;
            this.isDisarming = isDisarming;
            this.isJumping = isJumping;
        }

        public Vector3Int GetPosition()
        {
            return position;
        }

        public bool GetIsJumping()
        {
            return isJumping;
        }

        public bool GetIsDisarming()
        {
            return isDisarming;
        }

        internal static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            int x = reader.ReadInt32();
            int y = reader.ReadInt32();
            int z = reader.ReadInt32();
            // The jump flag is read before the disarm flag, matching the writer, and the
            // constructor takes its arguments in that order too.
            bool isJumping = reader.ReadBoolean();
            bool isDisarming = reader.ReadBoolean();
            return new ApproachingTrapEvent(new Vector3Int(x, y, z), isJumping, isDisarming);
        }

        internal static void WriteEventData(NetworkWriter writer, ApproachingTrapEvent eventData)
        {
            writer.WriteInt32(eventData.GetPosition().x);
            writer.WriteInt32(eventData.GetPosition().y);
            writer.WriteInt32(eventData.GetPosition().z);
            writer.WriteBoolean(eventData.GetIsJumping());
            writer.WriteBoolean(eventData.GetIsDisarming());
        }
    }
}
