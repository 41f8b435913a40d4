/*
 * Stores an inspector-assigned array of room roll values and exposes it through a get-only
 * property.
 */
using UnityEngine;
using Mirror;

namespace com.ixvoto.quest
{
    public class CastleOfMysteryTeleporterCells : NetworkBehaviour
    {
        [SerializeField]
        int[] roomRolls;

        public int[] RoomRolls {
            get => roomRolls;
        }
    }
}
