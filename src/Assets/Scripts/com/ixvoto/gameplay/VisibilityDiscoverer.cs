/*
 * Reveals, on the server, the VisibilityActivator objects this object can see. Each source point
 * is tested against the check points of every activator that is not yet activated. A clear line to
 * any one point activates that object and stops checking its remaining points.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay
{
    /**
     * Server calculated script for activating VisibleOnDiscovery objects
     */
    public class VisibilityDiscoverer : NetworkBehaviour
    {
        [Tooltip("The points in the world which this object can view from")]
        [SerializeField]
        private Transform[] visibilitySourcePoints;

        [Server]
        public void RunVisibilityDiscovery()
        {
            // Activators are gathered once; those activated during this pass are skipped for later
            // source points by the IsActivated check.
            var visibilityObjects = FindObjectsOfType<VisibilityActivator>();
            foreach (var visibilityPoint in visibilitySourcePoints)
            {
                var visibilityLocation = visibilityPoint.position;
                foreach (var visibilityObject in visibilityObjects)
                {
                    if (visibilityObject.IsActivated)
                    {
                        continue;
                    }
                    
                    var checkPoints = visibilityObject.VisibilityCheckPoints;
                    if (checkPoints == null)
                    {
                        continue;
                    }

                    foreach (var checkPoint in checkPoints)
                    {
                        var checkLocation = checkPoint.position;
                        if (!CollisionTest.PathIntersects(visibilityLocation, checkLocation,
                            CollisionTest.HERO_VISIBILITY_OBSTRUCTIONS_ARRAY, out var hit))
                        {
                            visibilityObject.ServerActivateVisible();
                            break;
                        }

                        //Check to see if what we hit is part of the object
                        var ancestorObject = hit.collider.GetComponentInParent<VisibilityActivator>();
                        if (ancestorObject != null)
                        {
                            ancestorObject.ServerActivateVisible();
                        }
                    }
                }
            }
        }
    }
}
