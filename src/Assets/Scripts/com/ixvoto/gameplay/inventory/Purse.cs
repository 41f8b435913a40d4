/*
 * Holds a hero's coin count as a synced value that only the server changes. At server start it is
 * seeded from the saved gold of the hero's type. Clients move coins to another hero through a
 * command.
 */
using com.ixvoto.common.state;
using com.ixvoto.gameplay.characters;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.inventory
{
    /// <summary>
    /// The gold coins a hero carries.
    /// </summary>
    public class Purse : NetworkBehaviour
    {
        [SyncVar]
        private int coins;

        public override void OnStartServer()
        {
            HeroActor hero = GetComponent<HeroActor>();
            if (hero != null && PersistentGameState.HeroGold.TryGetValue(hero.HeroType, out int savedCoins))
            {
                coins = savedCoins;
            }
        }

        public int GetCoins()
        {
            return coins;
        }

        [Server]
        public void ServerModifyCoins(int amount)
        {
            // Never drops below zero: 5 coins changed by -8 gives 0.
            coins = Mathf.Max(0, coins + amount);
        }

        /// <summary>
        /// Gives gold to another hero, never more than this hero has.
        /// </summary>
        [Command]
        public void CmdGiveCoins(GameObject receiver, int amount)
        {
            // With 10 coins, a request for 15 moves 10 and a request for -3 moves 0, so coins
            // never flow back from the receiver.
            amount = Mathf.Clamp(amount, 0, coins);
            ServerModifyCoins(-amount);
            receiver.GetComponent<Purse>().ServerModifyCoins(amount);
        }
    }
}
