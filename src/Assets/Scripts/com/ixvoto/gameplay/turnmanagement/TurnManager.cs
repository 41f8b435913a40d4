using com.ixvoto.common.state;
using com.ixvoto.gameplay.characters;
using com.ixvoto.quest.common;
using System.Linq;
using UnityEngine;

using Mirror;

namespace com.ixvoto.gameplay.turnmanagement
{
    /// <summary>
    /// The server owns the turn ring: one turn per hero in configured order, then one enemy turn.
    /// currentTurn syncs to clients, and its hook raises the client events.
    /// </summary>
    public class TurnManager : NetworkBehaviour
    {
        [SerializeField]
        private float firstTurnDelay = 1.0f;

        public static event System.Action<GameTurn> ServerTurnEnded;
        public static event System.Action<GameTurn> ServerTurnStarted;

        public static event System.Action<GameTurn> ClientTurnEnded;
        public static event System.Action<GameTurn> ClientTurnStarted;

        [SyncVar]
        private int turnNumber = 0;
        public int TurnNumber
        {
            get
            {
                return turnNumber;
            }
        }

        private GameTurn clientPreviousTurn;

        [SyncVar(hook = nameof(CurrentTurnUpdated))]
        private GameTurn currentTurn;

        public GameTurn CurrentTurn
        {
            get
            {
                return currentTurn;
            }
        }

        readonly SyncList<GameTurn> turns = new SyncList<GameTurn>();
        public System.Collections.ObjectModel.ReadOnlyCollection<GameTurn> Turns
        {
            get
            {
                // Each access creates a new read-only wrapper over the live list, not a copy.
                return new System.Collections.ObjectModel.ReadOnlyCollection<GameTurn>(turns);
            }
        }

        [Server]
        public void BeginPlay()
        {
            turnNumber = 0;

            FindObjectOfType<gameplay.spells.HeroSpellDraftProxy>().StartSpellDraft();

            turns.Clear();
            HeroGameConfiguration gameConfig = HeroGameConfiguration.Instance;
            HeroActor[] heroesInGame = FindObjectsOfType<HeroActor>();

            // If we have no heroes, then the process callback will be triggered by HeroPlayerPlacement once the heroes spawn
            if (heroesInGame == null || heroesInGame.Length == 0)
            {
                return;
            }

            foreach (common.types.HeroType hero in gameConfig.TurnOrder)
            {
                GameTurn turn = new GameTurn
                {
                    IsPlayerTurn = true,
                    Player = gameConfig.GetPlayerControllingHero(hero),
                    Hero = hero
                };
                // Every hero in TurnOrder needs a spawned HeroActor. Otherwise FirstOrDefault
                // yields null and reading gameObject throws.
                turn.HeroGameObject = heroesInGame.Where(ha => ha.HeroType == hero).FirstOrDefault().gameObject;
                turns.Add(turn);
            }

            // Add the enemy turn
            GameTurn enemyTurn = new GameTurn
            {
                IsPlayerTurn = false,
                Player = null,
                HeroGameObject = null
            };

            // The enemy turn comes last and is the entry with a null HeroGameObject.
            turns.Add(enemyTurn);

            // The delay is in seconds. The first turn starts without a ServerTurnEnded event.
            Invoke("StartServerFirstTurn", firstTurnDelay);
        }

        [Server]
        public void AddNextTurn(GameObject gameObject)
        {
            GameTurn nextTurn = new GameTurn
            {
                IsPlayerTurn = true,
                Player = currentTurn.Player,
                Hero = gameObject.GetComponent<HeroActor>().HeroType
            };
            nextTurn.HeroGameObject = gameObject;

            // With the order A, B, Enemy and A current, the ring becomes A, A-extra, B, Enemy.
            int currentTurnIdx = 0;
            for (int i = 0; i < turns.Count; i++)
            {
                if (turns[i].HeroGameObject == currentTurn.HeroGameObject)
                {
                    currentTurnIdx = i;
                    break;
                }
            }

            // Add the next turn to the list
            turns.Insert(currentTurnIdx + 1, nextTurn);
        }

        [Server]
        public void RemoveHeroTurns(GameObject hero)
        {
            // Two entries means one hero plus the enemy turn, so losing that hero ends the mission
            // instead.
            if(turns.Count == 2)
            {
                // End mission
                FindObjectOfType<quest.common.QuestBase>().InitiateEndMission();
                return;
            }

            // Advances first, so the current turn never refers to a removed entry.
            EndHeroTurn(hero);

            // Iterates over a copy, because removing from turns during enumeration would break the
            // loop.
            foreach(GameTurn t in turns.ToList())
            {
                if(t.IsPlayerTurn && t.HeroGameObject == hero)
                {
                    turns.Remove(t);
                }
            }
        }

        [Server]
        public void EndHeroTurn(GameObject hero)
        {
            if (!currentTurn.IsPlayerTurn || currentTurn.HeroGameObject != hero)
            {
                return;
            }

            ServerIncrementCurrentTurn();
        }

        [Server]
        public void EndEnemyTurn()
        {
            if(currentTurn.IsPlayerTurn)
            {
                return;
            }

            ServerIncrementCurrentTurn();
        }

        [Server]
        private void ServerIncrementCurrentTurn()
        {
            // The position is matched by HeroGameObject, so the first matching entry is used. The
            // enemy turn matches the first null entry.
            int nextTurnIdx = 0;
            for (int i = 0; i < turns.Count; i++)
            {
                if (turns[i].HeroGameObject == currentTurn.HeroGameObject)
                {
                    nextTurnIdx = i;
                    break;
                }
            }

            // Calculate the next turn
            do
            {
                // Wraps modulo the count: with A, B, Enemy and Enemy current, index 2 moves to 0.
                // Player turns whose hero has health of 0 or less are skipped, and the enemy turn
                // never is, so the loop ends.
                nextTurnIdx = (nextTurnIdx + 1) % turns.Count;
            }
            while (turns[nextTurnIdx].IsPlayerTurn && turns[nextTurnIdx].HeroGameObject != null && turns[nextTurnIdx].HeroGameObject.GetComponent<gameplay.characters.CharacterHealth>() != null && turns[nextTurnIdx].HeroGameObject.GetComponent<gameplay.characters.CharacterHealth>().Health <= 0);    //  loop in case player is dead
            // A single entry can only be the enemy turn, meaning no hero turns are left.
            if (turns.Count == 1)
            {
                // Everybody is dead...let's end the mission
                FindObjectOfType<quest.common.QuestBase>().InitiateEndMission();
                return;
            }
            ServerStartTurn(turns[nextTurnIdx]);
            // The loop above skipped dead heroes, so none of them holds the new turn, and
            // EndHeroTurn inside RemoveHeroTurns returns without advancing again.
            KillOffDeadPlayers();
        }

        [Server]
        private void KillOffDeadPlayers()
        {
            HeroActor[] allHeroes = FindObjectsOfType<HeroActor>();
            if (allHeroes == null)
            {
                return;
            }

            foreach(HeroActor actor in allHeroes)
            {
                CharacterHealth health = actor.GetComponent<CharacterHealth>();
                if (health == null)
                {
                    continue;
                }

                if (health.Health <= 0)
                {
                    // Remove the player turns
                    RemoveHeroTurns(actor.gameObject);
                    // Turns are removed first, while the entries still match this hero object.
                    NetworkServer.Destroy(actor.gameObject);
                }
            }
        }

        [Server]
        private void StartServerFirstTurn()
        {
            ServerStartTurn(turns[0], true);
        }

        [Server]
        private void ServerStartTurn(GameTurn gameTurn, bool isFirstTurn=false)
        {
            // Counts every started turn, enemy turns included; the first turn makes it 1.
            turnNumber += 1;
            if (!isFirstTurn)
            {
                // Fires while currentTurn still holds the outgoing turn.
                NotifyServerTurnEnding();
            }
            
            // Setting the SyncVar sends the turn to clients, where CurrentTurnUpdated raises
            // end-then-start.
            currentTurn = gameTurn;
            NotifyServerTurnStarting();
        }

        [Server]
        private void NotifyServerTurnStarting()
        {
            ServerTurnStarted?.Invoke(currentTurn);

            QuestBase quest = FindObjectOfType<QuestBase>();
            if (quest != null)
            {
                quest.NotifyTurnStarting();
            }
        }

        [Server]
        private void NotifyServerTurnEnding()
        {
            ServerTurnEnded?.Invoke(CurrentTurn);
        }

        [Client]
        private void CurrentTurnUpdated(GameTurn oldTurn, GameTurn newTurn)
        {
            // Client events always fire in the order end then start, with the old and new turn
            // from the hook.
            ClientTurnEnded?.Invoke(oldTurn);
            ClientTurnStarted?.Invoke(newTurn);
        }

        [System.Serializable]
        public struct GameTurn
        {
            public bool IsPlayerTurn;
            public mirror.HQNetworkPlayer Player;
            public common.types.HeroType Hero;
            public GameObject HeroGameObject;
        }

        #region Start & Stop Callbacks

        // This is invoked for NetworkBehaviour objects when they become active on the server.
        // This could be triggered by NetworkServer.Listen() for objects in the scene, or by NetworkServer.Spawn() for objects that are dynamically created.
        // This will be called for objects on a "host" as well as for object on a dedicated server.
        public override void OnStartServer() { }

        // Invoked on the server when the object is unspawned
        // Useful for saving object data in persistent storage
        public override void OnStopServer() { }

        // Called on every NetworkBehaviour when it is activated on a client.
        // Objects on the host have this function called, as there is a local client on the host. The values of SyncVars on object are guaranteed to be initialized correctly with the latest state from the server when this function is called on the client.
        public override void OnStartClient() { }

        // This is invoked on clients when the server has caused this object to be destroyed.
        // This can be used as a hook to invoke effects or do client specific cleanup.
        public override void OnStopClient() { }

        // Called when the local player object has been set up.
        // This happens after OnStartClient(), as it is triggered by an ownership message from the server. This is an appropriate place to activate components or functionality that should only be active for the local player, such as cameras and input.
        public override void OnStartLocalPlayer() { }

        // This is invoked on behaviours that have authority, based on context and <see cref="NetworkIdentity.hasAuthority">NetworkIdentity.hasAuthority</see>.
        public override void OnStartAuthority() { }

        // This is invoked on behaviours when authority is removed.
        public override void OnStopAuthority() { }
        #endregion

    }
}
