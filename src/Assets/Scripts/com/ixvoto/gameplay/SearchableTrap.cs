/*
 * Extends Trap with designer-set search points and a server-side hook for showing a searched trap.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.ixvoto.gameplay {
	public abstract class SearchableTrap : Trap {
		public IEnumerable<Transform> GetSearchPoints() {
			return searchPoints;
		}

		public abstract void ServerDisplaySearched();

		[SerializeField]
		private Transform[] searchPoints;
	}
}
