/*
 * Passes the turn manager's turn start and end notifications, on server and client, to static
 * events only when the turn belongs to this hero, sending the hero along. Ending a turn is a round
 * trip: the client marks itself busy and sends a command, the server ends this hero's turn, then a
 * targeted RPC clears the mark.
 */
using System;
using System.Collections;
using Mirror;
using UnityEngine;
using com.ixvoto.gameplay.turnmanagement;

namespace com.ixvoto.gameplay.characters
{
	public class HeroTurnManager : NetworkBehaviour
	{
		private bool isBusy;

		public static event Action<HeroTurnManager> ServerTurnStarted;
		public static event Action<HeroTurnManager> ServerTurnEnded;

		public static event Action<HeroTurnManager> ClientTurnStarted;
		public static event Action<HeroTurnManager> ClientTurnEnded;

		private void Awake()
		{
			TurnManager.ServerTurnStarted += HandleServerTurnStarted;
			TurnManager.ServerTurnEnded += HandleServerTurnEnded;

			TurnManager.ClientTurnStarted += HandleClientTurnStarted;
			TurnManager.ClientTurnEnded += HandleClientTurnEnded;
		}

		/// <summary>
		/// The turn manager's events are static, so without unsubscribing they would keep calling
		/// the handlers of destroyed heroes.
		/// </summary>
		private void OnDestroy()
		{
			TurnManager.ServerTurnStarted -= HandleServerTurnStarted;
			TurnManager.ServerTurnEnded -= HandleServerTurnEnded;

			TurnManager.ClientTurnStarted -= HandleClientTurnStarted;
			TurnManager.ClientTurnEnded -= HandleClientTurnEnded;
		}

		[Client]
		public IEnumerator ClientRunEndTurn()
		{			
			isBusy = true;
			CmdEndTurn();

			// Holds the calling coroutine until RpcEndTurnCompleted clears the flag.
			yield return new WaitUntil(() => !isBusy);
		}

		[Command]
		private void CmdEndTurn()
		{
			TurnManager turnManager = FindObjectOfType<TurnManager>();
			if (turnManager != null)
			{
				turnManager.EndHeroTurn(GetComponent<HeroActor>());
			}
			else
			{
				Debug.LogError("$CmdEndTurn encountered a null turn manager.");
			}

			// Sent even when no turn manager was found, so the waiting client is still released.
			RpcEndTurnCompleted();
		}

		[TargetRpc]
		private void RpcEndTurnCompleted()
		{
			isBusy = false;
		}

		[Client]
		private void HandleClientTurnEnded(TurnManager.GameTurn turn)
		{
			if (!IsOurTurn(turn))
			{
				return;
			}

			ClientTurnEnded?.Invoke(this);
		}

		[Client]
		private void HandleClientTurnStarted(TurnManager.GameTurn turn)
		{
			if (!IsOurTurn(turn))
			{
				return;
			}
			
			ClientTurnStarted?.Invoke(this);
		}

		[Server]
		private void HandleServerTurnEnded(TurnManager.GameTurn turn)
		{		
			if (!IsOurTurn(turn))
			{
				return;
			}

			ServerTurnEnded?.Invoke(this);
		}

		[Server]
		private void HandleServerTurnStarted(TurnManager.GameTurn turn)
		{
			if (!IsOurTurn(turn))
			{
				return;
			}
			
			ServerTurnStarted?.Invoke(this);
		}

		private bool IsOurTurn(TurnManager.GameTurn turn)
		{
			// A turn counts only if it is a player turn and its hero object is this one.
			return turn.IsPlayerTurn && turn.HeroGameObject == this.gameObject;
		}
	}
}
