/*
 * Callback run with the hero object once a movement roll is completed.
 */
using UnityEngine;

#nullable enable
namespace com.ixvoto.gameplay.characters
{
    public interface IMovementRollCompletedAware
    {
        void MovementRollCompleted(GameObject hero);
    }
}
