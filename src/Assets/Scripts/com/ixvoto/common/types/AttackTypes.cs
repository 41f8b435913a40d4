/*
 * Lists the attack reach options; Adjacent is value zero and so the type's default.
 */
using System;
using UnityEngine;

#nullable enable
namespace com.ixvoto.common.types
{
    [Serializable]
    public enum AttackTypes
    {
        Adjacent,
        DiagonalOrAdjacent,
        RangedOnly,
        AdjacentOrThrown,
    }
}
