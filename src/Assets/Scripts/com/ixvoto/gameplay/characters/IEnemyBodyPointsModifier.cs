/*
 * Maps an enemy's current body points to a new value for a given phase.
 */
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.characters
{
    public interface IEnemyBodyPointsModifier
    {
        int GetModifiedBodyPoints(int updatePhase, int currentBodyPoints, GameObject enemy);
    }
}
