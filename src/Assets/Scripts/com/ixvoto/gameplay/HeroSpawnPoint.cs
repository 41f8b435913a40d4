/*
 * On the server, creates the hero object for one configured hero type at this spawn point's
 * position, and gives ownership of it to the player who controls that hero. The override methods
 * other than OnStartServer are empty.
 */
using com.ixvoto.common.state;
using com.ixvoto.common.types;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay
{
    public class HeroSpawnPoint : NetworkBehaviour
    {
        #region instance variables

        [Header("Configuration")]
        [SerializeField]
        private HeroType heroType;

        [Header("Prefabs")]
        [SerializeField]
        private GameObject barbarianPrefab;

        [SerializeField]
        private GameObject dwarfPrefab;

        [SerializeField]
        private GameObject elfPrefab;

        [SerializeField]
        private GameObject wizardPrefab;

        #endregion instance variables

        #region properties

        public HeroType HeroType { get { return heroType; } }

        #endregion properties

        /// <summary>
        /// Runs on the server; the owning connection comes from the player that
        /// HeroGameConfiguration reports for heroType.
        /// </summary>
        public override void OnStartServer()
        {
            //  get player connection
            var connection = HeroGameConfiguration.Instance.GetPlayerControllingHero(heroType).connectionToClient;

            //  get prefab
            GameObject prefab = null;

            // Each of the four hero types maps to its own prefab field, which has to be set in the
            // inspector; a type not listed leaves prefab null.
            switch(heroType)
            {
                case HeroType.Barbarian:
                    prefab = barbarianPrefab;
                    break;
                case HeroType.Dwarf:
                    prefab = dwarfPrefab;
                    break;
                case HeroType.Elf:
                    prefab = elfPrefab;
                    break;
                case HeroType.Wizard:
                    prefab = wizardPrefab;
                    break;
            }
            //  create instance of prefab and spawn it with the player's authority
            var instance = Instantiate(prefab, transform.position, Quaternion.identity);
            // Passing the connection makes that client the owner of the spawned object, which
            // gives it authority over it.
            NetworkServer.Spawn(instance, connection);
        }

        public override void OnStopServer()
        {
        }

        public override void OnStartClient()
        {
        }

        public override void OnStopClient()
        {
        }

        public override void OnStartLocalPlayer()
        {
        }

        public override void OnStartAuthority()
        {
        }

        public override void OnStopAuthority()
        {
        }
    }
}
