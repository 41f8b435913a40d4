/*
 * Places each quest's special pieces on the common board and stores them in the quest object's
 * private fields, choosing the case by the quest's runtime type. Most cases create named monsters
 * at fixed cells, since a position's rounded coordinates are the cell. Other cases build hidden
 * pieces, furniture, wall colliders, secret doors or networked teleporter cells. Some monsters and
 * walls are made with a null parent or as prefabs and are handed only to the quest's fields, not
 * placed on the board. All field writes go through Scene.Set, so a field name the quest type lacks
 * throws ArgumentException at setup.
 */
using com.ixvoto.common.types;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.combat;
using com.ixvoto.gameplay.discovery;
using com.ixvoto.gameplay.doors;
using com.ixvoto.quest;
using com.ixvoto.quest.common;
using Mirror;
using UnityEngine;
using static Example.Scene;

namespace Example
{
    /// <summary>
    /// What each quest's fields and rules name, placed on the common board: its named monsters, statues, walls,
    /// secret doors, teleporters and the like.
    /// </summary>
    internal static class QuestPieces
    {
        /// <summary>
        /// A quest type with no case here gets nothing extra, because the switch has no default.
        /// </summary>
        public static void Add(QuestBase quest, Board board, GameObject[] heroPrefabs, GameObject movementTile)
        {
            Transform root = board.Root;
            switch (quest)
            {
                case TheTrial _:
                    Pieces.Monster("Gargoyle", "Verag", root, new Vector3(10, 0, 15));
                    break;
                case TheRescueofSirRagnar _:
                    SirRagnar(root, new Vector3(6, 0, 7), movementTile);
                    break;
                case LairoftheOrcWarlord _:
                    Pieces.Monster("Orc", "Ulag", root, new Vector3(2, 0, 16));
                    break;
                case PrinceMagnusGold _:
                    // The carry component goes on the hero prefabs themselves, so only heroes
                    // created from them after this call carry it.
                    foreach (GameObject hero in heroPrefabs)
                    {
                        hero.AddComponent<PrinceMagnusGoldCarry>();
                    }
                    break;
                case MelarsMaze _:
                    MelarsMaze(quest, board);
                    break;
                case LegacyoftheOrcWarlord _:
                    Pieces.Monster("Orc", "Grak", root, new Vector3(7, 0, 16));
                    break;
                case TheFireMage _:
                    // Balur stands at (22,0,6). The object that carries the Chaos Warlock monster
                    // is also the one passed to Pieces.Hidden, and it gets BalurTeleportAi.
                    GameObject balur = New("Balur", root, new Vector3(22, 0, 6));
                    Pieces.Hidden(balur, Pieces.Monster(balur, "Chaos Warlock"), balur.transform);
                    balur.AddComponent<BalurTeleportAi>();
                    // A second Balur, made with prefab: true and no parent, goes into the quest's
                    // field together with a destination transform at (23,0,16).
                    GameObject escaped = Pieces.Monster("Chaos Warlock", "Balur", null, Vector3.zero, prefab: true);
                    Set(quest, "balurTeleportDestinationPrefab", escaped.GetComponent<EnemyActor>());
                    Set(quest, "balurTeleportDestination", New("balurTeleportDestination", root, new Vector3(23, 0, 16)).transform);
                    break;
                case ReturntoBarakTor _:
                    // Only this Witch Lord's AttackInteraction has spiritBladeAttackOnly set. The
                    // Barak Tor Witch Lord gets the same flag on its prefab copy.
                    Set(Pieces.Monster("Mummy", "Witch Lord", root, new Vector3(3, 0, 16)).GetComponent<AttackInteraction>(), "spiritBladeAttackOnly", true);
                    break;
                case CastleofMystery _:
                    CastleOfMystery(quest, root);
                    break;
                case BastionofChaos _:
                    // The statue at (6,0,7) and a separate live Gargoyle built as a prefab are
                    // both given to the quest.
                    Set(quest, "gargoyleObject", board.Furniture("Gargoyle Statue", new Vector3Int(6, 0, 7)));
                    Set(quest, "liveGargoyle", Pieces.Monster("Gargoyle", "Gargoyle", null, Vector3.zero, prefab: true));
                    Pieces.Monster("Chaos Warrior", "Chaos Warrior - ORC BANE", root, new Vector3(19, 0, 2));
                    break;
                case BarakTorBarrowoftheWitchLord _:
                    BarakTor(quest, board);
                    break;
            }
        }

        // Sir Ragnar waits in room 4, hidden until a hero sees him; then he joins the heroes.
        private static void SirRagnar(Transform root, Vector3 position, GameObject movementTile)
        {
            // Sir Ragnar gets the hero setup first. The Find("model") below needs a child of that
            // name by then, or .gameObject throws.
            GameObject ragnar = New("Sir Ragnar", root, position);
            Pieces.Hero(ragnar, HeroType.SirRagnar, movementTile);
            SirRagnarActivatorHandler handler = ragnar.AddComponent<SirRagnarActivatorHandler>();
            VisibilityActivator activator = Pieces.Hidden(ragnar, ragnar.transform.Find("model").gameObject, ragnar.transform);
            // The activator's private UnityEvent is read by reflection, and the handler's
            // SirRagnarActivated is added as a listener, so it runs whenever that event fires.
            Get<UnityEngine.Events.UnityEvent>(activator, "onVisibilityActivated").AddListener(handler.SirRagnarActivated);
        }

        private static void MelarsMaze(QuestBase quest, Board board)
        {
            // Melar's throne in room 12 stands before a secret door to the corridor south; it slides north onto the
            // cell of its alcove wall, which falls, and the door is free.
            GameObject throne = board.Furniture("throne", new Vector3Int(3, 0, 10));
            // The wall cell (3,0,11) is one cell north of the throne at (3,0,10). It gets a 1x2x1
            // box on the wall layer, centred on the cell.
            GameObject throneWall = New("throneWall", board.Root, new Vector3(3, 0, 11));
            Box(throneWall, CollisionTest.WALL_LAYER_NAME, new Vector3(1f, 2f, 1f));
            Set(quest, "throne", throne);
            Set(quest, "throneWall", throneWall);
            // The secret door lies between the throne cell (3,0,10) and the cell one step south,
            // (3,0,9).
            Set(quest, "secretDoorE", board.SecretDoorBetween(new Vector3Int(3, 0, 10), new Vector3Int(3, 0, 9), "melarsSecretDoor"));
            Set(quest, "gargoyleObject", board.Furniture("Gargoyle Statue", new Vector3Int(3, 0, 7)));
            Set(quest, "liveGargoyle", Pieces.Monster("Gargoyle", "Gargoyle", null, Vector3.zero, prefab: true));
            // RoomDoors needs at least five entries here, or indexing 4 throws.
            Set(quest, "gargoyleDoors", new[] { board.RoomDoors[3], board.RoomDoors[4] });
        }

        /// <summary>
        /// The four roll lists together hold each value from 2 to 12 exactly once: 2–4, 5–7, 8–9
        /// and 10–12.
        /// </summary>
        private static void CastleOfMystery(QuestBase quest, Transform root)
        {
            // In four rooms a teleporter cell (its rolls would send a hero back to its own room) and a target cell.
            (Vector3 teleporter, Vector3 target, int[] rolls)[] rooms =
            {
                (new Vector3(10, 0, 7), new Vector3(15, 0, 9), new[] { 2, 3, 4 }),
                (new Vector3(8, 0, 11), new Vector3(6, 0, 11), new[] { 5, 6, 7 }),
                (new Vector3(17, 0, 11), new Vector3(19, 0, 12), new[] { 8, 9 }),
                (new Vector3(14, 0, 4), new Vector3(16, 0, 2), new[] { 10, 11, 12 }),
            };
            // Index i of both arrays belongs to rooms[i]. The teleporter and the target of a room
            // share the same rolls array instance.
            CastleOfMysteryTeleporterCells[] teleporters = new CastleOfMysteryTeleporterCells[rooms.Length];
            CastleOfMysteryTeleportationTarget[] targets = new CastleOfMysteryTeleportationTarget[rooms.Length];
            for (int i = 0; i < rooms.Length; i++)
            {
                GameObject teleporter = New("teleporter" + i, root, rooms[i].teleporter);
                // Each cell object gets a Mirror NetworkIdentity before its cell component is
                // added.
                teleporter.AddComponent<NetworkIdentity>();
                teleporters[i] = Add<CastleOfMysteryTeleporterCells>(teleporter, "roomRolls", rooms[i].rolls);
                GameObject target = New("teleportTarget" + i, root, rooms[i].target);
                target.AddComponent<NetworkIdentity>();
                targets[i] = Add<CastleOfMysteryTeleportationTarget>(target, "destinationRolls", rooms[i].rolls);
            }
            Set(quest, "teleporterCells", teleporters);
            Set(quest, "teleportationTargetCells", targets);
        }

        private static void BarakTor(QuestBase quest, Board board)
        {
            // The corridor west of the central room caves in behind the heroes once they have all passed the bend.
            Set(quest, "beforeWallPosition", New("beforeWallPosition", board.Root, new Vector3(9, 0, 11)).transform);
            // The two marker cells, (9,0,11) and (9,0,12), are side neighbours in the corridor.
            Set(quest, "pastWallPosition", New("pastWallPosition", board.Root, new Vector3(9, 0, 12)).transform);
            // The collapsed wall is built through Prefab rather than New, so it has no board
            // parent. It gets a 1x2x1 wall-layer box and a model child before it is handed to the
            // quest.
            GameObject wall = Prefab("collapsedWall");
            Box(wall, CollisionTest.WALL_LAYER_NAME, new Vector3(1f, 2f, 1f));
            Model(wall);
            Set(quest, "wallObject", wall);
            // The spirit-blade flag is set on this prefab-mode Witch Lord itself. The quest also
            // receives a spawn position at (3,0,6).
            GameObject witchLord = Pieces.Monster("Mummy", "Witch Lord", null, Vector3.zero, prefab: true);
            Set(witchLord.GetComponent<AttackInteraction>(), "spiritBladeAttackOnly", true);
            Set(quest, "witchLordObject", witchLord);
            Set(quest, "witchLordSpawnPosition", New("witchLordSpawnPosition", board.Root, new Vector3(3, 0, 6)).transform);
            Pieces.Monster("Zombie", "Zombie - Star of the West", board.Root, new Vector3(21, 0, 16));
        }
    }
}
