/*
 * Runs a quest or the options page from text commands and reports the scene back as text.
 * StartQuest finds the quest class by name, starts a Mirror host in its own scene, registers the
 * local player's heroes, then loads the quest scene and spawns its networked objects; StartOptions
 * loads only the audio options page. Execute turns each command line into pointer, key or slider
 * input and advances frames through Engine. Screen then lists texts, buttons, sliders, pieces,
 * doors, traps, movement tiles, audio and the camera. Pointer positions are in board coordinates:
 * Point sets the pointer to an object's world x and z.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using com.ixvoto.common.state;
using com.ixvoto.common.types;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.discovery;
using com.ixvoto.gameplay.doors;
using com.ixvoto.gameplay.main;
using com.ixvoto.gameplay.spells;
using com.ixvoto.gameplay.traps;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.menu.common;
using com.ixvoto.mirror;
using com.ixvoto.quest.common;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Scene;

namespace Example
{
    /// <summary>
    /// Unity's part in playing the game: loads a scene built from the game's components, starts Mirror's host,
    /// runs frames and feeds the player's input.
    /// </summary>
    public class Game
    {
        // The quests in the quest book's order (QuestNavigator numbers them so).
        public static readonly string[] Quests =
        {
            "TheMaze", "TheTrial", "TheRescueofSirRagnar", "LairoftheOrcWarlord", "PrinceMagnusGold", "MelarsMaze",
            "LegacyoftheOrcWarlord", "TheLostWizard", "TheFireMage", "RaceAgainstTime", "CastleofMystery", "BastionofChaos",
            "BarakTorBarrowoftheWitchLord", "QuestfortheSpiritBlade", "ReturntoBarakTor", "GronksLair", "QuestTestQuest",
        };

        /// <summary>
        /// A pointer position away from every board cell. It is set after loading so that no piece
        /// starts under the pointer.
        /// </summary>
        private static readonly Vector3 PointerOffBoard = new Vector3(-10f, -10f, 0f);

        /// <summary>
        /// Instances come only from StartQuest and StartOptions.
        /// </summary>
        private Game()
        {
        }

        /// <summary>
        /// Null for a Game from StartOptions, as is Board.
        /// </summary>
        public QuestBase Quest { get; private set; }

        internal Board Board { get; private set; }

        /// <summary>Starts the host and loads the quest named by its class, with the four heroes of the local player.</summary>
        public static Game StartQuest(string questName)
        {
            // Matches the class's simple name among non-abstract QuestBase types in QuestBase's
            // assembly; if two namespaces share a name, the first match wins.
            Type questType = typeof(QuestBase).Assembly.GetTypes().FirstOrDefault(t => t.Name == questName && typeof(QuestBase).IsAssignableFrom(t) && !t.IsAbstract);
            if (questType == null)
            {
                throw new ArgumentException($"No quest named {questName}");
            }
            Game game = new Game();
            // Reset comes before StartHost, whose own scene is loaded before the quest scene.
            Engine.Reset();
            HQNetworkPlayer player = StartHost();

            // As the lobby does: the four heroes, in turn order, all played by the local player.
            HeroGameConfiguration.Instance = new HeroGameConfiguration();
            foreach (HeroType heroType in HeroTypeUtils.GetNormalCharacterTypes())
            {
                HeroGameConfiguration.Instance.AddHero(heroType, heroType.ToString(), player);
            }
            // A quest class that is missing from Quests gets index -1 from Array.IndexOf.
            QuestNavigator.CurrentQuestIndex = Array.IndexOf(Quests, questName);

            // The lambda builds the scene; it captures game so that BuildQuestScene can set Quest
            // and Board on the instance that is returned.
            Engine.LoadScene(() => game.BuildQuestScene(questType));
            // Runs only after the scene exists, so the objects given a NetworkIdentity while it
            // was built are there to spawn.
            NetworkServer.SpawnObjects();
            Input.mousePosition = PointerOffBoard;
            return game;
        }

        /// <summary>Loads the options page as the menu scene holds it: the audio sliders, the background music and the version number.</summary>
        public static Game StartOptions()
        {
            Engine.Reset();
            Engine.LoadScene(() =>
            {
                New("eventSystem").AddComponent<EventSystem>();
                Audio();
                Transform canvas = New("canvas").transform;
                GameObject options = New("audioOptions", canvas);
                Add<com.ixvoto.menu.optionspage.AudioOptionsController>(options,
                    "musicVolumeSlider", New("musicVolumeSlider", options.transform).AddComponent<Slider>(),
                    "effectsVolumeSlider", New("effectsVolumeSlider", options.transform).AddComponent<Slider>());
                GameObject version = New("versionNumber", canvas);
                Add<VersionNumber>(version, "versionTextBoxes", new[] { New("versionText", version.transform).AddComponent<Text>() });
            });
            Engine.RunFrame(); // the page as first shown: Start has read the saved volumes
            // This Game has no Quest or Board; it serves Execute and Screen for the options page.
            return new Game();
        }

        private static HQNetworkPlayer StartHost()
        {
            NetworkManager manager = null;
            // manager is read as soon as LoadScene returns, so the builder must have run within
            // that call.
            Engine.LoadScene(() =>
            {
                GameObject playerPrefab = Prefab("player");
                playerPrefab.AddComponent<NetworkIdentity>();
                playerPrefab.AddComponent<HQNetworkPlayer>();
                manager = Add<NetworkManager>(New("networkManager"), "playerPrefab", playerPrefab);
            });
            // Makes this process both server and client; the local player read on the next line
            // comes from playerPrefab.
            manager.StartHost();
            return NetworkClient.localPlayer.GetComponent<HQNetworkPlayer>();
        }

        private void BuildQuestScene(Type questType)
        {
            GameObject questObject = New("quest");
            questObject.AddComponent<NetworkIdentity>();
            // The quest component is added by the runtime type that StartQuest found.
            Quest = (QuestBase)questObject.AddComponent(questType);
            // The wandering monster is an Orc built as a prefab rather than placed on the board.
            Set(Quest, "wanderingMonster", Pieces.Monster("Orc", "Orc", null, Vector3.zero, prefab: true));

            Add<TurnManager>(Networked("turnManager"), "firstTurnDelay", 1f);
            Networked("enemyTurnManager").AddComponent<EnemyTurnManager>();
            Networked("spellDraft").AddComponent<HeroSpellDraftProxy>();
            New("inputProcessor").AddComponent<InputProcessor>();
            New("eventSystem").AddComponent<EventSystem>();
            Audio();

            GameObject cameraRig = New("cameraRig", null, new Vector3(12.5f, 0f, 8.5f));
            // The camera is a child of the rig, placed higher and at a lower z than the rig, then
            // turned to face the rig's position.
            GameObject camera = New("mainCamera", cameraRig.transform, new Vector3(12.5f, 6f, 4.5f));
            camera.tag = "MainCamera";
            camera.transform.LookAt(cameraRig.transform);
            camera.AddComponent<Camera>();
            cameraRig.AddComponent<CameraController>();

            Board = new Board();
            // The flags come from the quest's runtime type, and is also matches types derived from
            // these quests.
            Board.Build(Quest is com.ixvoto.quest.QuestfortheSpiritBlade, !(Quest is com.ixvoto.quest.TheTrial));
            // One movement tile prefab is shared by every hero's movement control and by
            // QuestPieces.
            GameObject movementTile = Pieces.MovementTilePrefab();
            HeroType[] heroTypes = HeroTypeUtils.GetNormalCharacterTypes().ToArray();
            // The prefabs follow heroTypes' order. The spawn points below take them as barbarian,
            // dwarf, elf and wizard by index 0 to 3, so GetNormalCharacterTypes must return that
            // order.
            GameObject[] heroPrefabs = heroTypes.Select(type => Pieces.HeroPrefab(type, movementTile)).ToArray();
            QuestPieces.Add(Quest, Board, heroPrefabs, movementTile);
            // The heroes start on the stairway, but in Legacy of the Orc Warlord, where they escape from their cell (room 4).
            Vector3Int[] spawnCells = Quest is com.ixvoto.quest.LegacyoftheOrcWarlord ? RoomManager.RoomToPositions(4) : Board.StairwayCells;
            for (int i = 0; i < heroTypes.Length; i++)
            {
                GameObject spawnPoint = New("spawnPoint" + heroTypes[i], Board.Root, spawnCells[i]);
                spawnPoint.AddComponent<NetworkIdentity>();
                // Each spawn point knows its own hero type and receives all four prefabs.
                Add<HeroSpawnPoint>(spawnPoint, "heroType", heroTypes[i], "barbarianPrefab", heroPrefabs[0], "dwarfPrefab", heroPrefabs[1],
                    "elfPrefab", heroPrefabs[2], "wizardPrefab", heroPrefabs[3]);
            }

            Transform canvas = New("canvas").transform;
            // The quest name and instructions are plain text objects, so Screen lists them.
            Text("questName", canvas, Quest.GetQuestName());
            Text("questInstructions", canvas, Quest.GetQuestInstructions());
            Interface.Build(canvas);
        }

        // The sound effects player and the background music, as the menu and quest scenes both hold them.
        private static void Audio()
        {
            GameObject sound = New("soundEffects");
            Add<SoundEffectPlayer>(sound, "audioSource", sound.AddComponent<AudioSource>(), "defaultButtonClick", Sound());
            GameObject music = New("backgroundMusic");
            Add<BackgroundMusicVolumeControlled>(music, "musicSource", music.AddComponent<AudioSource>());
        }

        /// <summary>
        /// A root object with a NetworkIdentity, so that NetworkServer.SpawnObjects in StartQuest
        /// can spawn it.
        /// </summary>
        private static GameObject Networked(string name)
        {
            GameObject go = New(name);
            go.AddComponent<NetworkIdentity>();
            return go;
        }

        // ---- input ----

        /// <summary>Runs one command of the player and returns what it prints.</summary>
        public string Execute(string line)
        {
            // Splits on spaces and drops empty entries, so extra spaces are ignored. The argument
            // rejoins the remaining words with single spaces, so names may contain spaces.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return string.Empty;
            }
            string argument = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "wait":
                    // Numbers are parsed with the invariant culture, so 0.5 is read the same under
                    // any locale; a malformed number throws FormatException.
                    Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                    return string.Empty;
                case "screen":
                    return Screen();
                case "click":
                    return Click(argument);
                case "hover":
                    return Point(argument, false);
                case "cell":
                    // cell x y puts the pointer at board coordinates x and y and then clicks
                    // there. Missing words throw IndexOutOfRangeException.
                    Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0f);
                    return ClickBoard();
                case "drag":
                    return Drag(words[1], words[2]);
                case "slider":
                    return SetSlider(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                case "key":
                    // Enum.TryParse is case-sensitive here and also accepts a numeric value. For
                    // example, key Space 0.5 holds Space while Engine.Run(0.5) runs.
                    if (!Enum.TryParse(words[1], out KeyCode key))
                    {
                        return $"unknown key: {words[1]}\n";
                    }
                    Input.HoldKey(key, true);
                    Engine.Run(float.Parse(words[2], CultureInfo.InvariantCulture));
                    Input.HoldKey(key, false);
                    return string.Empty;
                default:
                    // Messages end with a newline; a command that succeeds returns the empty
                    // string.
                    return $"unknown command: {words[0]}\n";
            }
        }

        private static GameObject Visible(string name)
        {
            // Needs an exact name match on an active object; with duplicates, the first in
            // SceneObjects order is used.
            return Engine.SceneObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        private static string Click(string name)
        {
            GameObject target = Visible(name);
            if (target == null)
            {
                return $"no {name} on screen\n";
            }
            Button button = target.GetComponent<Button>();
            if (button == null)
            {
                // An object without a Button is treated as a board piece and clicked through the
                // pointer.
                return Point(name, true);
            }
            // A button that is not interactable is left alone, and the command still returns the
            // empty string.
            if (button.interactable)
            {
                // pointerOverUi is raised only for the frame that invokes the click, then lowered
                // again.
                EventSystem.current.pointerOverUi = true;
                Engine.RunFrame(button.onClick.Invoke);
                EventSystem.current.pointerOverUi = false;
            }
            return string.Empty;
        }

        // Points at a board object through the camera, and clicks it if asked.
        private static string Point(string name, bool click)
        {
            GameObject target = Visible(name);
            if (target == null)
            {
                return $"no {name} on screen\n";
            }
            // The pointer's x and y take the object's world x and z: an object at (12, 0.5, 8)
            // puts the pointer at (12, 8).
            Input.mousePosition = new Vector3(target.transform.position.x, target.transform.position.z, 0f);
            if (click)
            {
                return ClickBoard();
            }
            // A hover still runs one frame, so code that reads the pointer sees the new position.
            Engine.RunFrame();
            return string.Empty;
        }

        private static string ClickBoard()
        {
            // Runs one frame at the new position before the press, then presses button 0 and runs
            // one more frame for the press.
            Engine.RunFrame();
            Input.PressMouseButton(0);
            Engine.RunFrame();
            return string.Empty;
        }

        private static string Drag(string from, string to)
        {
            GameObject source = Visible(from);
            GameObject destination = Visible(to);
            // The handler may be on the source or on a child. That same component must also
            // implement IDragHandler and IEndDragHandler, or the casts below throw
            // InvalidCastException.
            IBeginDragHandler item = source == null ? null : source.GetComponentInChildren<IBeginDragHandler>();
            if (item == null || destination == null)
            {
                return $"cannot drag {from} to {to}\n";
            }
            // pointerDrag is the source and pointerEnter is the destination, so handlers can read
            // the destination from the event data.
            PointerEventData pointer = new PointerEventData(EventSystem.current) { pointerDrag = source, pointerEnter = destination };
            EventSystem.current.pointerOverUi = true;
            // Begin, drag and end all run within one frame, with pointerOverUi raised around that
            // frame.
            Engine.RunFrame(() =>
            {
                item.OnBeginDrag(pointer);
                ((IDragHandler)item).OnDrag(pointer);
                ((IEndDragHandler)item).OnEndDrag(pointer);
            });
            EventSystem.current.pointerOverUi = false;
            return string.Empty;
        }

        private static string SetSlider(string name, float value)
        {
            // A missing object and an object without a Slider give the same message.
            Slider slider = Visible(name)?.GetComponent<Slider>();
            if (slider == null)
            {
                return $"no {name} on screen\n";
            }
            // The value is set inside a frame. Slider's value setter raises onValueChanged when
            // the value changes, so listeners run in that frame.
            Engine.RunFrame(() => slider.value = value);
            return string.Empty;
        }

        // ---- what a player sees ----

        public static string Screen()
        {
            // Lines for on-screen objects come first, in SceneObjects order. Then come the turn,
            // heroes, monsters, furniture, doors, traps, tiles, audio and camera, each line ending
            // with a newline.
            StringBuilder screen = new StringBuilder();
            foreach (GameObject go in Engine.SceneObjects.Where(go => go.activeInHierarchy))
            {
                // TMP_Text takes precedence over Text. Empty texts are skipped, and newlines
                // become spaces so each text stays on one line.
                string text = go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>()?.text;
                if (!string.IsNullOrEmpty(text))
                {
                    screen.AppendLine($"text {go.name}: {text.Replace("\n", " ")}");
                }
                Button button = go.GetComponent<Button>();
                if (button != null)
                {
                    screen.AppendLine($"button {go.name}: {(button.interactable ? "on" : "off")}");
                }
                Slider slider = go.GetComponent<Slider>();
                if (slider != null)
                {
                    screen.AppendLine($"slider {go.name}: {Number(slider.value)}");
                }
            }
            TurnManager turnManager = UnityEngine.Object.FindObjectOfType<TurnManager>();
            // There is no turn line before the first turn, while TurnNumber is 0.
            if (turnManager != null && turnManager.TurnNumber > 0)
            {
                screen.AppendLine($"turn {(turnManager.CurrentTurn.IsPlayerTurn ? turnManager.CurrentTurn.Hero.ToString() : "monsters")}");
            }
            // Heroes are listed only once Seen; monsters only while IsEnemyActive.
            foreach (HeroActor hero in UnityEngine.Object.FindObjectsOfType<HeroActor>().Where(Seen))
            {
                screen.AppendLine($"hero {hero.HeroType} {Cell(hero.transform)} body {hero.GetComponent<CharacterHealth>().Health}");
            }
            foreach (EnemyActor monster in UnityEngine.Object.FindObjectsOfType<EnemyActor>().Where(monster => monster.IsEnemyActive))
            {
                screen.AppendLine($"monster {monster.EnemyName} {Cell(monster.transform)} body {monster.GetComponent<CharacterHealth>().Health}");
            }
            // Only furniture with a MeshRenderer found among its children is listed, and an alpha
            // below 1 adds faded.
            foreach (FurnitureFader furniture in UnityEngine.Object.FindObjectsOfType<FurnitureFader>().Where(f => f.GetComponentInChildren<MeshRenderer>() != null))
            {
                Color color = furniture.GetComponentInChildren<MeshRenderer>().material.color;
                screen.AppendLine($"furniture {furniture.name} {Cell(furniture.transform)}{(color.a < 1f ? " faded" : string.Empty)}");
            }
            // Door components that are disabled are skipped.
            foreach (Door door in UnityEngine.Object.FindObjectsOfType<Door>().Where(d => d.enabled))
            {
                screen.AppendLine($"door {door.name} {Cell(door.transform)} {(door.IsOpened ? "open" : "closed")}");
            }
            // Traps are listed only when a MeshRenderer is found among their children.
            foreach (SearchableTrap trap in UnityEngine.Object.FindObjectsOfType<SearchableTrap>().Where(t => t.GetComponentInChildren<MeshRenderer>() != null))
            {
                screen.AppendLine($"trap {trap.name} {Cell(trap.transform)}");
            }
            // All movement tiles go on one line, for example "tiles 12,9 13,8".
            string[] tiles = UnityEngine.Object.FindObjectsOfType<MovementSelector>().Select(tile => Cell(tile.transform)).ToArray();
            if (tiles.Length > 0)
            {
                screen.AppendLine($"tiles {string.Join(" ", tiles)}");
            }
            foreach (AudioSource audio in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            {
                // The last played volume is added only when a clip has been played.
                string played = audio.LastPlayed.clip == null ? string.Empty : $", last played at {Number(audio.LastPlayed.volume)}";
                screen.AppendLine($"audio {audio.name}: volume {Number(audio.volume)}{played}");
            }
            if (Camera.main != null)
            {
                Vector3 camera = Camera.main.transform.position;
                screen.AppendLine($"camera {Number(camera.x)},{Number(camera.y)},{Number(camera.z)}");
            }
            return screen.ToString();
        }

        // A piece a VisibilityActivator hides is seen once its objects are shown.
        private static bool Seen(Component piece)
        {
            VisibilityActivator activator = piece.GetComponent<VisibilityActivator>();
            // A piece with no activator, or with an activator that shows nothing, counts as seen;
            // otherwise the first object it shows decides, by its own active flag.
            return activator == null || activator.ActivateObjects.Length == 0 || activator.ActivateObjects[0].activeSelf;
        }

        private static string Cell(Transform piece)
        {
            // Gives x then z: a piece at (12, 0.5, 8) gives 12,8.
            return $"{Number(piece.position.x)},{Number(piece.position.z)}";
        }

        private static string Number(float value)
        {
            // Rounds to two decimals in the invariant culture, with no trailing zeros: 8.5 gives
            // 8.5, 0.3333 gives 0.33 and 4 gives 4.
            return Math.Round(value, 2).ToString(CultureInfo.InvariantCulture);
        }
    }
}
