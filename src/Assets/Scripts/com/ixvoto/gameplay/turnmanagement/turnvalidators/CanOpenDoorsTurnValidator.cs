/*
 * Door opening is always permitted; the hero argument and its turn events are never read.
 */
using turnevents = com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;
namespace com.ixvoto.gameplay.turnmanagement.turnvalidators
{
    public static class CanOpenDoorsTurnValidator
    {
        public static bool CanOpenDoors(GameObject hero)
        {
            return true;
        }
    }
}
