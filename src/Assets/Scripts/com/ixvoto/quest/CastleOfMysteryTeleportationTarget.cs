/*
 * Stores an inspector-assigned array of destination roll values and exposes it through a get-only
 * property.
 */
using UnityEngine;
using Mirror;

namespace com.ixvoto.quest
{
    public class CastleOfMysteryTeleportationTarget : NetworkBehaviour
    {
        [SerializeField]
        int[] destinationRolls;

        public int[] DestinationRolls {
            get => destinationRolls;
        }
    }
}
