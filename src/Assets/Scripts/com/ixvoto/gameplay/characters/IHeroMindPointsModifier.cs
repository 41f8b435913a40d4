/*
 * Maps a hero's current mind points to a new value for a given phase.
 */
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.characters
{
    public interface IHeroMindPointsModifier
    {
        int GetModifiedMindPoints(int updatePhase, int currentMindPoints, GameObject hero);
    }
}
