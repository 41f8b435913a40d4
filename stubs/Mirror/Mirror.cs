// Stand-in for Mirror networking in host mode: the server and the one local client are the same process, so
// [Command], [ClientRpc] and [TargetRpc] methods run as direct calls; Spawn/Destroy run the start and stop callbacks
// in Mirror's order; [SyncVar(hook = ...)] hooks are called with (old, new) when a watched field changes (checked at
// the end of every frame, since no weaver rewrites the setters here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerCallbackAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientCallbackAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        /// <summary>
        /// Nothing in this stub reads this flag, so a command still runs for a caller without
        /// authority. Mirror refuses such a command while the flag is true.
        /// </summary>
        public bool requiresAuthority = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class TargetRpcAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    public enum NetworkManagerMode
    {
        Offline,
        ServerOnly,
        ClientOnly,
        Host,
    }

    public abstract class NetworkConnection
    {
        public NetworkIdentity identity { get; internal set; }
    }

    public class NetworkConnectionToClient : NetworkConnection
    {
    }

    public class NetworkIdentity : MonoBehaviour
    {
        internal bool spawned;

        public uint netId { get; internal set; }

        public NetworkConnectionToClient connectionToClient { get; internal set; }

        public bool isLocalPlayer => NetworkClient.localPlayer == this;

        public bool hasAuthority => connectionToClient != null && connectionToClient == NetworkServer.localConnection;

        public void AssignClientAuthority(NetworkConnectionToClient conn)
        {
            connectionToClient = conn;
            if (hasAuthority)
            {
                NetworkServer.Each(this, nb => nb.OnStartAuthority());
            }
        }
    }

    public abstract class NetworkBehaviour : MonoBehaviour
    {
        public NetworkIdentity netIdentity => GetComponentInParent<NetworkIdentity>();

        public bool hasAuthority => netIdentity != null && netIdentity.hasAuthority;

        public NetworkConnectionToClient connectionToClient => netIdentity?.connectionToClient;

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStopServer()
        {
        }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStopClient()
        {
        }

        public virtual void OnStartLocalPlayer()
        {
        }

        public virtual void OnStartAuthority()
        {
        }

        public virtual void OnStopAuthority()
        {
        }
    }

    public static class NetworkClient
    {
        public static bool active { get; internal set; }

        public static NetworkIdentity localPlayer { get; internal set; }
    }

    public static class NetworkServer
    {
        private static uint nextNetId = 1;
        internal static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();

        static NetworkServer()
        {
            Engine.Resetting += () =>
            {
                active = false;
                localConnection = null;
                spawned.Clear();
                NetworkClient.active = false;
                NetworkClient.localPlayer = null;
                NetworkManager.singleton = null;
                SyncVarHooks.Clear();
            };
            Engine.FrameEnded += SyncVarHooks.Check;
        }

        public static bool active { get; internal set; }

        internal static NetworkConnectionToClient localConnection { get; set; }

        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
        {
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>() ?? obj.AddComponent<NetworkIdentity>();
            if (identity.spawned)
            {
                return;
            }
            identity.spawned = true;
            identity.netId = nextNetId++;
            identity.connectionToClient = ownerConnection as NetworkConnectionToClient;
            spawned[identity.netId] = identity;
            Each(identity, nb => nb.OnStartServer());
            Each(identity, nb => nb.OnStartClient());
            if (identity.hasAuthority)
            {
                Each(identity, nb => nb.OnStartAuthority());
            }
            if (identity.isLocalPlayer)
            {
                Each(identity, nb => nb.OnStartLocalPlayer());
            }
            Each(identity, SyncVarHooks.Track);
        }

        /// <summary>Spawns the scene's networked objects, as Mirror does once the server has loaded a scene.</summary>
        public static void SpawnObjects()
        {
            foreach (GameObject go in Engine.SceneObjects)
            {
                NetworkIdentity identity = go.GetComponent<NetworkIdentity>();
                if (identity != null && !identity.spawned && go.activeInHierarchy)
                {
                    Spawn(go);
                }
            }
        }

        public static void AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            NetworkIdentity identity = player.GetComponent<NetworkIdentity>() ?? player.AddComponent<NetworkIdentity>();
            conn.identity = identity;
            if (conn == localConnection)
            {
                NetworkClient.localPlayer = identity;
            }
            Spawn(player, conn);
        }

        public static void Destroy(GameObject obj)
        {
            NetworkIdentity identity = obj == null ? null : obj.GetComponent<NetworkIdentity>();
            if (identity != null && identity.spawned)
            {
                if (identity.hasAuthority)
                {
                    Each(identity, nb => nb.OnStopAuthority());
                }
                Each(identity, nb => nb.OnStopClient());
                Each(identity, nb => nb.OnStopServer());
                identity.spawned = false;
                spawned.Remove(identity.netId);
            }
            UnityEngine.Object.Destroy(obj);
        }

        internal static void Each(NetworkIdentity identity, Action<NetworkBehaviour> callback)
        {
            foreach (NetworkBehaviour nb in identity.GetComponentsInChildren<NetworkBehaviour>(true))
            {
                try
                {
                    callback(nb);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton { get; internal set; }

        [SerializeField] public GameObject playerPrefab;

        public NetworkManagerMode mode { get; private set; } = NetworkManagerMode.Offline;

        public virtual void Awake()
        {
            // Here the last manager to wake always becomes the singleton. Mirror keeps the first
            // one and destroys a later duplicate when the manager persists across scenes.
            singleton = this;
        }

        /// <summary>Starts the server and its local client, and adds the local client's player.</summary>
        public void StartHost()
        {
            mode = NetworkManagerMode.Host;
            NetworkServer.active = true;
            NetworkServer.localConnection = new NetworkConnectionToClient();
            NetworkClient.active = true;
            // Unlike Mirror's StartHost, which spawns the scene's networked objects itself, this
            // stub leaves them unspawned until SpawnObjects is called.
            OnStartServer();
            OnStartClient();
            OnServerAddPlayer(NetworkServer.localConnection);
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
            if (playerPrefab != null)
            {
                // This stub places the player at the prefab's own position, ignoring the
                // registered start positions that Mirror's version uses.
                NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab));
            }
        }
    }

    internal static class SyncVarHooks
    {
        private sealed class Watch
        {
            public NetworkBehaviour owner;
            public FieldInfo field;
            public MethodInfo hook;
            public object last;
        }

        private static readonly List<Watch> watches = new List<Watch>();

        internal static void Clear() => watches.Clear();

        internal static void Track(NetworkBehaviour nb)
        {
            for (Type t = nb.GetType(); t != typeof(NetworkBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    string hookName = field.GetCustomAttribute<SyncVarAttribute>()?.hook;
                    if (string.IsNullOrEmpty(hookName))
                    {
                        continue;
                    }
                    MethodInfo hook = null;
                    for (Type h = t; h != null && hook == null; h = h.BaseType)
                    {
                        hook = h.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(m => m.Name == hookName && m.GetParameters().Length == 2);
                    }
                    // A hook name with no matching two-parameter method is still watched, with a
                    // null hook, and its changes are silently ignored. Mirror's weaver stops the
                    // build instead.
                    watches.Add(new Watch { owner = nb, field = field, hook = hook, last = field.GetValue(nb) });
                }
            }
        }

        internal static void Check()
        {
            watches.RemoveAll(w => w.owner == null);
            foreach (Watch watch in watches.ToArray())
            {
                object now = watch.field.GetValue(watch.owner);
                if (Equals(now, watch.last))
                {
                    continue;
                }
                object old = watch.last;
                watch.last = now;
                try
                {
                    watch.hook?.Invoke(watch.owner, new[] { old, now });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }
}
