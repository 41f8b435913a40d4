/*
 * Lists the twelve spell effects; Unity stores enum fields as integers, so reordering members
 * remaps saved values.
 */
using System;
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.spells
{
    [Serializable]
    public enum SpellEffects
    {
        Sleep,
        WaterOfHealing,
        VeilOfMist,
        BallOfFlame,
        FireOfWrath,
        Courage,
        HealBody,
        RockSkin,
        PassThroughRock,
        Genie,
        Tempest,
        SwiftWind,
    }
}
