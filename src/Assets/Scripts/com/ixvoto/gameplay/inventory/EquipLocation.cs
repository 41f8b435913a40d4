/*
 * Lists the slots where equipment can be placed, as a serializable enum.
 */
using System;
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.inventory
{
    [Serializable]
    public enum EquipLocation
    {
        Weapon,
        Helmet,
        Shield,
        BodyArmor
    }
}
