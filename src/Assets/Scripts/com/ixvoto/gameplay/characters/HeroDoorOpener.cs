/*
 * Lets the owning client ask the server to open a door and wait for the server's reply, then
 * raises a static server event once the door reports open. The client's wait ends when the target
 * RPC clears isBusy, which the server sends right after calling ServerOpenDoor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.doors;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class HeroDoorOpener : NetworkBehaviour
    {
        private bool isBusy;

        public static event Action<HeroDoorOpener, Door> ServerDoorOpened;

    	[Client]
        public IEnumerator ClientOpenDoor(Door door)
        {
            isBusy = true;
            CmdOpenDoor(door);
            yield return new WaitUntil(() => isBusy == false);
        }
    
        [Command]
        private void CmdOpenDoor(Door door)
        {
			door.ServerOpenDoor();
			// This reply is sent before IsOpened is checked, so the client resumes early; only
			// ServerDoorOpened waits for the door to finish opening.
			RpcOpenDoorCompleted();
			StartCoroutine(AwaitDoorOpened(door));
        }

		[Server]
		private IEnumerator AwaitDoorOpened(Door door)
        {
			yield return new WaitUntil(() => door.IsOpened);
			ServerDoorOpened?.Invoke(this, door);
		}

		[TargetRpc]
        private void RpcOpenDoorCompleted()
        {
			isBusy = false;
		}
	}
}
