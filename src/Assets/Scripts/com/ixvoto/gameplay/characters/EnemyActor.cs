using com.ixvoto.common.types;
using com.ixvoto.gameplay.discovery;
using Mirror;
using UnityEngine;
namespace com.ixvoto.gameplay.characters
{
    /// <summary>
    /// Holds the enemy's name and type; its VisibilityActivator decides whether it counts as
    /// active.
    /// </summary>
    public class EnemyActor : Actor
    {
        [SerializeField]
        private string enemyName;

        [SerializeField]
        private EnemyType enemyType;

        public string EnemyName => enemyName;
        public EnemyType EnemyType => enemyType;

        // For hiding/showing the enemy only if discovered
        private VisibilityActivator visibilityActivator;

        private void Awake()
        {
            visibilityActivator = GetComponent<VisibilityActivator>();
        }

        /// <summary>
        /// Active unless a VisibilityActivator with at least one object exists. Then only the first
        /// object's own activeSelf counts, so the other objects and its parents are ignored.
        /// </summary>
        public bool IsEnemyActive
        {
            get
            {
                // This enemy does not have a VisibilityActivator
                if (visibilityActivator == null)
                {
                    return true;
                }

                // No game objects setup in the VisibilityActivator
                if (visibilityActivator.ActivateObjects == null)
                {
                    return true;
                }

                // No game objects setup in the VisibilityActivator
                if (visibilityActivator.ActivateObjects.Length == 0)
                {
                    return true;
                }

                // Check if first game object is active
                return (visibilityActivator.ActivateObjects[0].activeSelf);
            }
        }
    }
}
