using Mirror;
using UnityEngine;

using com.ixvoto.common.state;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.traps;
using com.ixvoto.quest.common;

// Script: Allows this actor prefab to be used as a player character which is used on the client and server
namespace com.ixvoto.gameplay.characters
{
    public class HeroActor : Actor
    {
        // Attribute: Used to enable the constructor to be changed in the editor to allow different Character Skins to be used
        [SerializeField]
        private HeroType heroType;

        // The HeroName is used to allow the character name to be automatically set from the config. Change the value in the HeroGameConfiguration to alter the character name
        // and all instances will be automatically updated on start
        [SyncVar]
        private string heroName;
        // The most dice a hero can roll at once
        public const int MaxAttackDice = 6;

        public HeroType HeroType => heroType;
        public string HeroName => heroName;

        // Called on the server. This further overrides the behavior
        public override void OnStartServer()
        {
            // Call the base class behavior
            base.OnStartServer();
            // heroName is a SyncVar, so setting it on the server passes the configured name to the
            // clients.
            LoadHeroName();

            // Find the quest manager if it is present and then notify it that this actor has been added to the game and hence, a player has started
            QuestBase questBase = FindObjectOfType<QuestBase>();
            // A scene may have no quest, in which case no one is notified.
            if (questBase != null)
            {
                questBase.NotifyHeroStarted(this.gameObject);
            }
        }

        private void LoadHeroName()
        {
            HeroGameConfiguration heroGameConfig = HeroGameConfiguration.Instance;
            heroName = heroGameConfig.GetCharacterDisplayName(heroType);
        }

        // Used to disable a spear trap on the server so that it can no longer harm any actors
        // Called on the server from a specific hero actor
        [Command]
        public void CmdDisableSpearTrap(GameObject spearTrapGameObject)
        {
            // The passed object is expected to carry a SpearTrap component.
            spearTrapGameObject.GetComponent<SpearTrap>().ServerDisableTrap();
        }
    }
}
