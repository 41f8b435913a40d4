/*
 * Builds the quest board under one root transform and keeps a lookup of wall segments, so later
 * steps can find a segment and take it over. Build runs its steps in a fixed order: walls between
 * neighbouring cells of different rooms, one door per room, the optional secret door, the
 * stairway, furniture, traps and monsters. Doors and the secret door are placed on an existing
 * wall segment found through WallBetween, so walls must exist before either is made. Doors,
 * furniture and traps each get a NetworkIdentity so the host can spawn them, and RoomDoors keeps
 * each room's door by room number.
 */
using System.Collections.Generic;
using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.discovery;
using com.ixvoto.gameplay.doors;
using com.ixvoto.gameplay.map;
using com.ixvoto.gameplay.traps;
using Mirror;
using UnityEngine;
using static Example.Scene;

namespace Example
{
    /// <summary>
    /// The one board all quests are played on: 26 x 19 cells, walls between cells of different rooms as RoomManager
    /// lays them out, a door from each room to a corridor, the stairway, furniture, one trap of each kind, a secret
    /// door (neither in The Trial) and a few monsters. A quest's own pieces are added by <see cref="QuestPieces"/>.
    /// </summary>
    internal class Board
    {
        /// <summary>
        /// A 2x2 block of cells. Game also uses this array as the heroes' spawn cells by hero
        /// index, so it must hold at least as many cells as there are heroes.
        /// </summary>
        public static readonly Vector3Int[] StairwayCells = { new Vector3Int(12, 0, 8), new Vector3Int(13, 0, 8), new Vector3Int(12, 0, 9), new Vector3Int(13, 0, 9) };

        // The secret door: in the wall between the central room (10,10) and the corridor (9,10).
        public static readonly Vector3Int SecretDoorRoomCell = new Vector3Int(10, 0, 10);
        public static readonly Vector3Int SecretDoorCorridorCell = new Vector3Int(9, 0, 10);

        /// <summary>
        /// Wall segments keyed by the cell pair in Key's order, so lookups work whichever cell
        /// comes first. A door keeps its segment in here after taking it as its blocker.
        /// </summary>
        private readonly Dictionary<(Vector3Int, Vector3Int), GameObject> walls = new Dictionary<(Vector3Int, Vector3Int), GameObject>();

        public Transform Root { get; private set; }

        /// <summary>
        /// Each room number from 0 to 21 mapped to the door BuildDoors made for it.
        /// </summary>
        public Dictionary<int, Door> RoomDoors { get; } = new Dictionary<int, Door>();

        /// <param name="quest13Trap">Quest 13 (Quest for the Spirit Blade) has its own kind of falling-rock trap.</param>
        /// <param name="trapsAndSecretDoor">False for the first quest (The Trial), which has no traps or secret doors.</param>
        public void Build(bool quest13Trap, bool trapsAndSecretDoor)
        {
            // The root comes first because every later piece is parented under it.
            Root = New("board").transform;
            // Walls must be built before doors, because BuildDoors and SecretDoorBetween both find
            // their place by looking up an existing wall segment.
            BuildWalls();
            BuildDoors();
            if (trapsAndSecretDoor)
            {
                // This runs after BuildDoors, which always leaves this pair out, so the secret
                // door gets a wall segment that no room door has claimed.
                SecretDoorBetween(SecretDoorRoomCell, SecretDoorCorridorCell);
            }
            foreach (Vector3Int cell in StairwayCells)
            {
                // Each stairway cell gets a thin collider on the stairway layer and no model.
                Box(New("stairway", Root, cell), CollisionTest.STAIRWAY_LAYER_NAME, new Vector3(0.8f, 0.2f, 0.8f));
            }
            Furniture("table", new Vector3Int(2, 0, 6));
            Furniture("chest", new Vector3Int(17, 0, 1));
            Furniture("bookcase", new Vector3Int(24, 0, 13));
            Furniture("weaponsRack", new Vector3Int(11, 0, 17));
            if (trapsAndSecretDoor)
            {
                Traps(quest13Trap);
            }
            // Each monster gets the same string as kind and name: the kind picks its figures from
            // the table, and the name becomes the object's name and the enemy's name.
            Pieces.Monster("Goblin", "Goblin", Root, new Vector3Int(2, 0, 2));
            Pieces.Monster("Orc", "Orc", Root, new Vector3Int(6, 0, 12));
            Pieces.Monster("Fimir", "Fimir", Root, new Vector3Int(15, 0, 3));
            Pieces.Monster("Skeleton", "Skeleton", Root, new Vector3Int(18, 0, 11));
        }

        private void Traps(bool quest13Trap)
        {
            Trap<PitTrap>("pitTrap", new Vector3Int(15, 0, 11), CollisionTest.PIT_TRAP_LAYER_NAME, "pitTrapModel");
            Trap<SpearTrap>("spearTrap", new Vector3Int(9, 0, 8), CollisionTest.SPEAR_TRAP_LAYER_NAME, "spearTrapModel");
            if (quest13Trap)
            {
                // Both branches use the same name and cell; only the component type differs.
                FallingRockTrap<FallingRockTrapQuest13>("fallingRockTrap", new Vector3Int(14, 0, 12));
            }
            else
            {
                FallingRockTrap<FallingRockTrap>("fallingRockTrap", new Vector3Int(14, 0, 12));
            }
        }

        /// <summary>The wall segment between two side-adjacent cells, if there is one.</summary>
        public GameObject WallBetween(Vector3Int a, Vector3Int b)
        {
            // Returns null when no segment was stored for the pair, as for two cells in the same
            // room or a pair reaching past the board's far edges. The key is the same for (a, b)
            // and (b, a).
            return walls.TryGetValue(Key(a, b), out GameObject wall) ? wall : null;
        }

        public GameObject Wall(Vector3Int a, Vector3Int b)
        {
            // The segment sits halfway between the two cell centres: cells (3,0,5) and (4,0,5)
            // give (3.5,0,5). A step in x gets a box that is thin in x, and a step in z gets one
            // that is thin in z.
            Vector3 middle = ((Vector3)a + (Vector3)b) / 2f;
            GameObject wall = New("wall", Root, middle);
            Box(wall, CollisionTest.WALL_LAYER_NAME, a.x != b.x ? new Vector3(0.1f, 2f, 1f) : new Vector3(1f, 2f, 0.1f));
            // A second call for the same pair replaces the stored entry.
            walls[Key(a, b)] = wall;
            return wall;
        }

        private void BuildWalls()
        {
            for (int x = GameMap.MinHorizontalCell; x <= GameMap.MaxHorizontalCell; x++)
            {
                for (int z = GameMap.MinVerticalCell; z <= GameMap.MaxVerticalCell; z++)
                {
                    Vector3Int cell = new Vector3Int(x, 0, z);
                    // Only the +x and +z neighbours are checked, so each side-adjacent pair is
                    // visited once. Pairs reaching past the maximum cell are skipped, which leaves
                    // the board's outer edge without walls.
                    foreach (Vector3Int next in new[] { cell + new Vector3Int(1, 0, 0), cell + new Vector3Int(0, 0, 1) })
                    {
                        if (next.x <= GameMap.MaxHorizontalCell && next.z <= GameMap.MaxVerticalCell
                            && RoomManager.LocationToRoom(cell) != RoomManager.LocationToRoom(next))
                        {
                            Wall(cell, next);
                        }
                    }
                }
            }
        }

        // Each room opens onto a corridor through one door, in the middle of the room's side along the corridor.
        private void BuildDoors()
        {
            // Rooms are numbered 0 to 21. Each room must have at least one opening, or indexing
            // the empty list below throws.
            for (int room = 0; room <= 21; room++)
            {
                List<(Vector3Int, Vector3Int)> openings = new List<(Vector3Int, Vector3Int)>();
                foreach (Vector3Int cell in RoomManager.RoomToPositions(room))
                {
                    foreach (Vector3Int step in new[] { new Vector3Int(1, 0, 0), new Vector3Int(-1, 0, 0), new Vector3Int(0, 0, 1), new Vector3Int(0, 0, -1) })
                    {
                        Vector3Int next = cell + step;
                        // An opening is a side of a room cell that faces a cell in no room across
                        // a stored wall segment; off-board neighbours have no segment, so they
                        // drop out. The secret door's pair is excluded even when no secret door is
                        // built, so in that case its wall stays plain.
                        if (RoomManager.LocationToRoom(next) == RoomManager.INVALID_ROOM && WallBetween(cell, next) != null
                            && !(cell == SecretDoorRoomCell && next == SecretDoorCorridorCell))
                        {
                            openings.Add((cell, next));
                        }
                    }
                }
                (Vector3Int inside, Vector3Int outside) = openings[openings.Count / 2];
                RoomDoors[room] = Door("door" + room, inside, outside);
            }
        }

        public Door Door(string name, Vector3Int a, Vector3Int b)
        {
            // The pair must already have a wall segment; otherwise blocker is null and the next
            // line throws.
            GameObject blocker = WallBetween(a, b);
            GameObject door = New(name, Root, blocker.transform.position);
            // The door's collider is oriented the same way as the wall but is 0.3 thick instead of
            // 0.1.
            Box(New(name + "Collider", door.transform), CollisionTest.DOOR_LAYER_NAME, a.x != b.x ? new Vector3(0.3f, 2f, 1f) : new Vector3(1f, 2f, 0.3f));
            // The wall segment moves under the door and serves as the closed door's blocker; it
            // also stays in the walls lookup.
            blocker.transform.SetParent(door.transform);
            // Two models are made: this one, hidden, for the open door, and the one made inside
            // the Add call below for the closed door.
            GameObject openModel = Model(door);
            openModel.name = "openModel";
            openModel.SetActive(false);
            door.AddComponent<NetworkIdentity>();
            return Add<Door>(door, "closedDoorModel", Model(door), "openDoorModel", openModel, "closedDoorBlocker", blocker);
        }

        public SecretDoor SecretDoorBetween(Vector3Int roomCell, Vector3Int otherCell, string name = "secretDoor")
        {
            Door door = Door(name, roomCell, otherCell);
            // Reuses the plain door's closed model and its collider child, which is found by the
            // name Door gave it, so name must be the same one passed to Door. The search target
            // sits on the room cell.
            return Add<SecretDoor>(door.gameObject, "closedDoorModel", Get<GameObject>(door, "closedDoorModel"),
                "closedDoorDoorCollider", door.transform.Find(name + "Collider").gameObject,
                "doorScript", door, "searchTargets", new[] { New("searchTarget", door.transform, roomCell).transform },
                "animationDuration", 0.5f, "piecePlacementSound", Sound());
        }

        public GameObject Furniture(string name, Vector3Int cell)
        {
            GameObject furniture = New(name, Root, cell);
            Box(furniture, CollisionTest.FURNITURE_LAYER_NAME, CellSize);
            GameObject model = Model(furniture);
            // The fade colour is white with alpha 0.3; Game.Screen marks furniture as faded when
            // its model's alpha is below 1.
            Add<FurnitureFader>(furniture, "fadeColor", new Color(1f, 1f, 1f, 0.3f));
            // The furniture's own transform is the only check point for showing its model.
            Pieces.Hidden(furniture, model, furniture.transform);
            furniture.AddComponent<NetworkIdentity>();
            return furniture;
        }

        public T Trap<T>(string name, Vector3Int cell, string layer, string modelField) where T : SearchableTrap
        {
            GameObject trap = New(name, Root, cell);
            // The collider is the trap's first child, and FallingRockTrap relies on that through
            // GetChild(0).
            Box(New(name + "Collider", trap.transform), layer, new Vector3(0.8f, 0.2f, 0.8f));
            GameObject model = Model(trap);
            // The model starts hidden. modelField names the field of T that receives the model,
            // since each trap type has its own field.
            model.SetActive(false);
            trap.AddComponent<NetworkIdentity>();
            return Add<T>(trap, modelField, model, "searchPoints", new[] { trap.transform });
        }

        public T FallingRockTrap<T>(string name, Vector3Int cell) where T : FallingRockTrap
        {
            T trap = Trap<T>(name, cell, CollisionTest.FALLING_ROCK_TRAP_LAYER_NAME, "fallingRockTrapModel");
            // An extra full-cell wall box, made inactive, that is handed to the trap as its
            // wallCollider.
            GameObject wall = New(name + "Wall", trap.transform);
            Box(wall, CollisionTest.WALL_LAYER_NAME, new Vector3(1f, 2f, 1f));
            wall.SetActive(false);
            // GetChild(0) is the collider that Trap created first, on the falling-rock layer.
            Set(trap, "fallingRockCollider", trap.transform.GetChild(0).gameObject);
            Set(trap, "wallCollider", wall);
            return trap;
        }

        private static (Vector3Int, Vector3Int) Key(Vector3Int a, Vector3Int b)
        {
            // Orders the pair by x, then by z: (4,0,5),(3,0,5) becomes ((3,0,5),(4,0,5)), so both
            // orders find the same segment.
            return a.x < b.x || (a.x == b.x && a.z < b.z) ? (a, b) : (b, a);
        }
    }
}
