using System.Collections;
using com.ixvoto.gameplay.spells;
using com.ixvoto.gameplay.turnmanagement;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    /// <summary>
    /// A hero at 0 body points ends its turn (the turn manager then takes it off the board); a hero that
    /// ends its turn inside rock is lost.
    /// </summary>
    public class HeroDeathHandler : NetworkBehaviour, IHealthUpdateAware
    {
        IEnumerator IHealthUpdateAware.HealthUpdated(int healthChange, int healthFinal)
        {
            if (healthFinal <= 0)
            {
                TurnManager turnManager = FindObjectOfType<TurnManager>();
                if (turnManager != null)
                {
                    turnManager.EndHeroTurn(gameObject);
                }
            }
            yield break;
        }

        [Server]
        public void CheckEndTurnInRock()
        {
            // Pass Through Rock ends with the turn: a hero still standing in rock, furniture or a monster is lost.
            Vector3Int cell = Vector3Int.RoundToInt(transform.position);
            if (GetComponent<SpellEffectPassThroughRock>() != null && CollisionTest.CellContains(cell, CollisionTest.HERO_DISALLOW_MOVEMENT_PASS_ARRAY))
            {
                GetComponent<CharacterHealth>().ServerSetHealthInstant(0);
            }
        }
    }
}
