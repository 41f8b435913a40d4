/*
 * Lists who or what a spell may target, as a serializable enum.
 */
using System;
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.spells
{
    [Serializable]
    public enum SpellTargets
    {
        VisibleEnemies,
        VisibleHeroes,
        AnyClosedDoor,
        VisibleEnemiesWithNonZeroMind
    }
}
