/*
 * Maps an enemy's current movement steps to a new count for a given phase.
 */
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.characters
{
    public interface IEnemyMovementStepsModifier
    {
        int GetModifiedMovementSteps(int updatePhase, int currentSteps, GameObject enemy);
    }
}
