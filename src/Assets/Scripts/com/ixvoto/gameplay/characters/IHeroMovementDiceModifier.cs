/*
 * Maps a hero's current movement dice to a new count for a given phase.
 */
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.characters
{
    public interface IHeroMovementDiceModifier
    {
        int GetModifiedMovementDice(int updatePhase, int currentDice, GameObject hero);
    }
}
