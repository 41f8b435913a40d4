/*
 * Callback raised with the LAN game row that was selected.
 */
using Mirror;
using UnityEngine;

#nullable enable
namespace com.ixvoto.menu.multiplayerlanpage
{
    public interface IGameRowClickAware
    {
        void GameSelected(LanGameRowController gameRow);
    }
}
