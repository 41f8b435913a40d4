/*
 * Trap that searches can reveal, exposing the configured search points.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;

namespace com.ixvoto.gameplay.traps
{
    public abstract class SearchableTrap : Trap
    {
        [SerializeField] private Transform[] searchPoints;

        public abstract void ServerDisplaySearched();

        public IEnumerable<Transform> GetSearchPoints() => this.searchPoints;
    }
}
