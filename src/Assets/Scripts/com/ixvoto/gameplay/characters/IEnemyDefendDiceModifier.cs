/*
 * Maps an enemy's current defend dice to a new count for a phase, hero and enemy.
 */
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.characters
{
    public interface IEnemyDefendDiceModifier
    {
        int GetModifiedDefendDice(int updatePhase, int currentDice, GameObject hero, GameObject enemy);
    }
}
