/*
 * Maps an enemy's current attack dice to a new count for a phase, hero and enemy.
 */
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.characters
{
    public interface IEnemyAttackDiceModifier
    {
        int GetModifiedAttackDice(int updatePhase, int currentDice, GameObject hero, GameObject enemy);
    }
}
