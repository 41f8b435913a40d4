/*
 * Lists spell families, including Enemy, as a serializable enum.
 */
using System;
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.spells
{
    [Serializable]
    public enum SpellFamily
    {
        Air,
        Earth,
        Fire,
        Water,
        Enemy,
    }
}
