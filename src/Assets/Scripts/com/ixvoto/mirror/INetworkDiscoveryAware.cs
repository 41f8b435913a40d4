/*
 * Callback for a found server, given its host name, Uri and current player count.
 */
using System;
using UnityEngine;

#nullable enable
namespace com.ixvoto.mirror
{
    public interface INetworkDiscoveryAware
    {
        void ServerDetected(string hostName, Uri uri, int currentPlayers);
    }
}
