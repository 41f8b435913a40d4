/*
 * Lists hero turn event kinds; None is value zero, so an unset field reads as None.
 */
using System;
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    [Serializable]
    public enum HeroTurnEventType
    {
        /// <summary>
        /// Must stay first so default values mean no event; moving it would shift every stored
        /// integer too.
        /// </summary>
        None,

        TurnStart,
        AttackEnemy,

        RollMovementStarted,
        RollMovementCompleted,

        SearchForSecretDoors,

        TriggerSpearTrap,
        TriggerFallingRockTrap,
        TriggerPitTrap,

        SearchForTraps,
        MovementStepCompleted,
        SearchForTreasure,

        LoseTurn,

        CastSpell,

        DisarmFurnitureTraps,
        ApproachingTrap,

        DisarmTrapAttempt,
        JumpTrapAttempt,

        BreakSpell,
    }
}
