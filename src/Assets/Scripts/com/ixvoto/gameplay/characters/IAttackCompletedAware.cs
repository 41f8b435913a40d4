/*
 * Callback for a finished attack, given both objects and whether the hero attacked.
 */
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.characters
{
    public interface IAttackCompletedAware
    {
        void AttackCompleted(GameObject hero, GameObject enemy, bool heroIsAttacker);
    }
}
