/*
 * Lists enemy kinds as a serializable enum; ChaosWarlock is value zero and Special is the last
 * member.
 */
using System;
using UnityEngine;

#nullable enable
namespace com.ixvoto.common.types
{
    [Serializable]
    public enum EnemyType
    {
        ChaosWarlock,
        ChaosWarrior,
        Fimir,
        Gargoyle,
        Goblin,
        Mummy,
        Orc,
        Skeleton,
        Zombie,
        Special,
    }
}
