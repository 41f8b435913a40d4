/*
 * Maps a hero's attack dice to a new count; each implementation must assign both buff flags.
 */
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.characters
{
    public interface IHeroAttackDiceModifier
    {
        int GetModifiedAttackDice(int updatePhase, int currentDice, GameObject hero, GameObject enemy, out bool isBuffed, out bool isDebuffed);
    }
}
