using System.Collections.Generic;
using com.ixvoto.common.types;
using com.ixvoto.mirror;

namespace com.ixvoto.common.state
{
    /// <summary>
    /// The heroes of the game being played, as the lobby set them up: their turn order,
    /// the player controlling each and the name it is shown with.
    /// </summary>
    public class HeroGameConfiguration
    {
        private readonly List<HeroType> turnOrder = new List<HeroType>();
        private readonly Dictionary<HeroType, string> displayNames = new Dictionary<HeroType, string>();
        private readonly Dictionary<HeroType, HQNetworkPlayer> players = new Dictionary<HeroType, HQNetworkPlayer>();

        public static HeroGameConfiguration Instance { get; set; }

        public IEnumerable<HeroType> TurnOrder => turnOrder;

        public void AddHero(HeroType heroType, string displayName, HQNetworkPlayer player)
        {
            turnOrder.Add(heroType);
            displayNames[heroType] = displayName;
            players[heroType] = player;
        }

        public string GetCharacterDisplayName(HeroType heroType)
        {
            return displayNames.TryGetValue(heroType, out string displayName) ? displayName : heroType.ToString();
        }

        public HQNetworkPlayer GetPlayerControllingHero(HeroType heroType)
        {
            return players.TryGetValue(heroType, out HQNetworkPlayer player) ? player : null;
        }
    }
}
