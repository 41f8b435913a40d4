/*
 * Reveals hidden objects on the server by line of sight. RunVisibilityDiscovery casts from each
 * source point toward every check point of each VisibilityActivator that is not yet activated. A
 * clear path activates that activator, while a path blocked by part of an activator activates the
 * blocker instead. GetVisibilityPoints exposes the same source points and returns an empty array
 * when none are assigned.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.discovery
{
    public class VisibilityDiscoverer : NetworkBehaviour
    {
        [Tooltip("The points in the world which this object can view from")]
        [SerializeField] private Transform[] visibilitySourcePoints;

        // Convenience function so any subclass has access to the visibilitySourcePoints
        public Transform[] GetVisibilityPoints()
        {
            if (visibilitySourcePoints == null)
            {
                return new Transform[0];
            }
            return visibilitySourcePoints;
        }

        /// <summary>
        /// Mirror's Server attribute marks this method as server-only.
        /// </summary>
        [Server]
        public void RunVisibilityDiscovery()
        {
            VisibilityActivator[] allMyVisibilityActivators = FindObjectsOfType<VisibilityActivator>();
            // Every source point is tested against every activator, so the number of casts grows
            // as sources times activators times check points.
            foreach (Transform hero in visibilitySourcePoints)
            {
                Vector3 source = hero.position;
                foreach (VisibilityActivator visActivator in allMyVisibilityActivators)
                {
                    // Activators revealed earlier are skipped, including those revealed by a
                    // previous source point in this same call.
                    if (visActivator.IsActivated)
                    {
                        continue;
                    }
                    Transform[] checkPoints = visActivator.VisibilityCheckPoints;
                    if (checkPoints == null)
                    {
                        continue;
                    }
                    foreach (Transform activatorPoint in checkPoints)
                    {
                        Vector3 target = activatorPoint.position;
                        if (CollisionTest.PathIntersects(source, target,
                            CollisionTest.HERO_VISIBILITY_OBSTRUCTIONS_ARRAY, out RaycastHit hit))
                        {
                            // If the first obstruction hit belongs to an activator, that blocker
                            // is revealed even though the target beyond it is not. The loop then
                            // moves on to the target's next check point.
                            VisibilityActivator checkedCollider = hit.collider.GetComponentInParent<VisibilityActivator>();
                            if (checkedCollider != null)
                            {
                                checkedCollider.ServerActivateVisible();
                            }
                        }
                        else
                        {
                            visActivator.ServerActivateVisible();
                            // One clear check point is enough, so the activator's remaining points
                            // are not tested.
                            break; // No sense in harassing for anymore LOS
                        }
                    }
                }
            }
        }
    }
}
