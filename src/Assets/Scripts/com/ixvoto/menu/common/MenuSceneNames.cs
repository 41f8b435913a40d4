/*
 * Groups ten menu page names as string constants; being const, each value is copied into every
 * place that reads it, and all ten differ.
 */
using UnityEngine;

#nullable enable
namespace com.ixvoto.menu.common
{
    public static class MenuSceneNames
    {
        public const string LANDINGPAGE_MENU = "Main Menu Landing Page";

        public const string OPTIONSPAGE_MENU = "Menu Options Page";

        /// <summary>
        /// Multiplayer names share the "Multiplayer" prefix, and the LAN pages share "Multiplayer
        /// LAN" as well.
        /// </summary>
        public const string MULTIPLAYER_MENU = "Multiplayer Page";

        public const string MULTIPLAYER_LAN_MENU = "Multiplayer LAN Page";

        public const string MULTIPLAYER_LAN_LOBBY_MENU = "Multiplayer LAN Lobby Page";

        public const string MULTIPLAYER_LAN_CHARCHOOSER_MENU = "Multiplayer LAN Choose Character Control Page";

        public const string MULTIPLAYER_DIRECT_CONNECT_MENU = "Multiplayer Direct Connect Page";

        public const string SINGLEPLAYER_MENU = "Singleplayer Page";

        public const string SINGLEPLAYER_LOAD_GAME_MENU = "Singleplayer Load Game Page";

        public const string SINGLEPLAYER_CHARACTER_CONFIG_MENU = "Singleplayer Character Config Page";
    }
}
