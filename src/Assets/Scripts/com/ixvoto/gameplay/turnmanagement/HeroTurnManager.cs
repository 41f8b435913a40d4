using System.Collections;
using System.Collections.Generic;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.spells;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement
{
    /// <summary>
    /// Bridges the global TurnManager events to per-hero events and runs the end-turn round trip
    /// from the owning client to the server.
    /// </summary>
    public class HeroTurnManager : NetworkBehaviour
    {
        private bool isBusy; // Client side indicator that the HeroTurnManager has a pending Server side call

        // Events that occur on server
        public static event System.Action<HeroTurnManager> ServerTurnStarted;
        public static event System.Action<HeroTurnManager> ServerTurnEnded;

        // Events that occur on the client (and players) that also trigger locally on host.
        public static event System.Action<HeroTurnManager> ClientTurnStarted;
        public static event System.Action<HeroTurnManager> ClientTurnEnded;

        #region Init and Global Event Handlers
        /// <summary>
        /// Subscribe to global events on start
        /// </summary>
        private void Awake()
        {
            // Server Events
            TurnManager.ServerTurnStarted += HandleServerTurnStarted;
            TurnManager.ServerTurnEnded += HandleServerTurnEnded;

            // Client and Host Events
            TurnManager.ClientTurnStarted += HandleClientTurnStarted;
            TurnManager.ClientTurnEnded += HandleClientTurnEnded;
        }

        /// <summary>
        /// Unsubscribe from global events
        /// </summary>
        private void OnDestroy()
        {
            // Unsubscribe server events
            TurnManager.ServerTurnStarted -= HandleServerTurnStarted;
            TurnManager.ServerTurnEnded -= HandleServerTurnEnded;

            // Unsubscribe Client events
            TurnManager.ClientTurnStarted -= HandleClientTurnStarted;
            TurnManager.ClientTurnEnded -= HandleClientTurnEnded;
        }
        #endregion Init and Global Event Handlers

        #region Client Callable Methods
        /// <summary>
        /// When client-side local player ends turn schedule local indicator of userInput
        /// allow to disable local buttons until command success observed (or retry)
        /// </summary>
        [Client]
        public IEnumerator ClientRunEndTurn()
        {
            // Set before the command is sent so that a reply arriving quickly cannot be
            // overwritten and leave the wait below hanging.
            isBusy = true;
            CmdEndTurn();

            // Wait until the server confirms the end of turn (isBusy is set to false)
            yield return new WaitUntil(() => !isBusy);
        }

        /// <summary>
        /// Client-side Command to actually end the hero turn and execute whatever needs to occur synchronized from server to client.
        /// </summary>
        [Command(requiresAuthority = true)]
        public void CmdEndTurn()
        {
            // Effects are switched off before EndHeroTurn so the turn-end handlers see them
            // inactive. Pass-through-rock and veil-of-mist stay active into later turns if
            // movement has not started yet.
            SpellEffectPassThroughRock passThroughRockEffect = GetComponent<SpellEffectPassThroughRock>();
            if (passThroughRockEffect != null && passThroughRockEffect.SpellActive && passThroughRockEffect.MovingStarted)
            {
                passThroughRockEffect.SetSpellActive(false);
            }
            SpellEffectVeilOfMist veilOfMistEffect = GetComponent<SpellEffectVeilOfMist>();
            if (veilOfMistEffect != null &&  veilOfMistEffect.SpellActive && veilOfMistEffect.MovingStarted)
            {
                veilOfMistEffect.SetSpellActive(false);
            }
            PotionEffectHeroicBrew potionEffect = GetComponent<PotionEffectHeroicBrew>();
            // The potion is cleared whenever it is active, with no movement condition.
            if (potionEffect != null && potionEffect.PotionActive)
            {
                potionEffect.SetPotionActive(false);
            }
            // This searches the whole scene on every call. A missing manager is only logged, and
            // the completion reply is still sent.
            TurnManager turnManager = FindObjectOfType<TurnManager>();
            if (turnManager != null)
            {
                turnManager.EndHeroTurn(this.gameObject);
            }
            else
            {
                UnityEngine.Debug.LogError("CmdEndTurn encountered a null turn manager.");
            }
            // This TargetRpc goes only to the owning client and clears isBusy there, which
            // releases ClientRunEndTurn. It is sent after EndHeroTurn, so an exception earlier in
            // this method leaves that client waiting indefinitely.
            RpcEndTurnCompleted();
            // Runs after the pass-through-rock effect above has been switched off and after the
            // turn has been ended.
            HeroDeathHandler heroDeathHandler = GetComponent<HeroDeathHandler>();
            if (heroDeathHandler != null)
            {
                heroDeathHandler.CheckEndTurnInRock();
            }
        }

        /// <summary>
        /// Called at the end of the commandEndTurn process to ensure a client-hook exists and updates
        /// animations even prior to end-of-turn processing.
        /// </summary>
        [TargetRpc]
        private void RpcEndTurnCompleted()
        {
            isBusy = false;
        }





        #endregion Client Callable Methods
        #region Authority handling - invoked via instanced instructions (not mirror networking)
        /// <summary>
        /// Invoked on both server and client when the host side Client-Local player starts their turn
        /// (this also occurs when a hero player starts their turn and triggers the immediate.
        /// </summary>
        /// <param name="turn"></param>
        [Client]
        private void HandleClientTurnStarted(TurnManager.GameTurn turn)
        {
            if (!IsOurTurn(turn)) { return; }
            // Raise the client-side turn started event
            ClientTurnStarted?.Invoke(this);
        }


        /// <summary>
        /// Invoked on both server and client when the host side Client-Local player ends their turn
        /// (this also occurs when a hero player ends their turn and triggers the immediate.
        /// </summary>
        /// <param name="turn"></param>
        [Client]
        private void HandleClientTurnEnded(TurnManager.GameTurn turn)
        {
            if (!IsOurTurn(turn)) { return; }

            ClientTurnEnded?.Invoke(this);
        }



        /// <summary>
        /// Invoked on server to invoke actions on the server prior to client side reactions - 
        /// </summary>
        /// <param name="turn"></param>
        [Server]
        private void HandleServerTurnStarted(TurnManager.GameTurn turn)
        {
            if (!IsOurTurn(turn)) { return; }
            // It's our turn, so raise the server side turn started event prior to client side event exposure
            ServerTurnStarted?.Invoke(this);
        }

        /// <summary>
        /// Invoked on server to process items server side
        /// </summary>
        /// <param name="turn"></param>
        [Server]
        private void HandleServerTurnEnded(TurnManager.GameTurn turn)
        {
            if (!IsOurTurn(turn)) { return; }
            // Raise the server side turn ended event
            ServerTurnEnded?.Invoke(this);
        }
        #endregion

        /// <summary>
        /// Determines whether the given turn is this hero's turn
        /// </summary>
        /// <param name="turn"></param>
        /// <returns></returns>
        private bool IsOurTurn (TurnManager.GameTurn turn)
        {
            // Both checks must hold, so a non-player turn is ignored even when it names this
            // hero's object.
            return turn.IsPlayerTurn && turn.HeroGameObject == gameObject;
        }

        #region Network Startup - not presently used.
        public override void OnStartServer()
        {
        }

        public override void OnStopServer()
        {
        }

        public override void OnStartClient()
        {
        }

        public override void OnStopClient()
        {
        }

        public override void OnStartLocalPlayer()
        {
        }

        public override void OnStartAuthority()
        {
        }

        public override void OnStopAuthority()
        {
        }
        #endregion Client and Server startup
    }
}
