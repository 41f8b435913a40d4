/*
 * Runs the server-side rules of a networked dungeon quest and gives subclasses hooks to change
 * them. Movement code asks it before and after each hero step to handle stairway exits and to
 * jump, disarm or trigger traps. Search actions go to a special room handler when the hero's room
 * has one. Otherwise a hero draws from a shuffled treasure deck, which can grant gold, deal
 * damage, add an item, spawn a wandering monster or forfeit the turn. Heroes that leave are cached
 * and recorded, and that record decides mission success. Play begins only once the server has
 * started and every hero in the configured turn order has registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.ixvoto.common.state;
using com.ixvoto.common.types;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.combat;
using com.ixvoto.gameplay.discovery;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.main;
using com.ixvoto.gameplay.saving;
using com.ixvoto.gameplay.traps;
using com.ixvoto.gameplay.treasure;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using com.ixvoto.gameplay.ui;
using com.ixvoto.quest;
using Mirror;
using UnityEngine;

namespace com.ixvoto.quest.common {
    public abstract class QuestBase : NetworkBehaviour {

        /// <summary>
        /// Spawned by ProcessWanderingMonster when a drawn treasure card calls for a wandering
        /// monster; a null value there skips the spawn.
        /// </summary>
        [Tooltip("Wandering Monster Prefab to instantiate - If using default flow.")]
        [SerializeField]
        private GameObject wanderingMonster;

        /// <summary>
        /// Maps a hero object to whether it has stood on a cell without a stairway, so the
        /// server-side stairway check only ends the quest for a hero who leaves the stairs and then
        /// returns.
        /// </summary>
        private Dictionary<GameObject, bool> actorLeftStairwell = new Dictionary<GameObject, bool>();

        // search tracking
        protected readonly SyncList<TreasureSearchTrack> treasureSearchTracking = new SyncList<TreasureSearchTrack>();

        // specific room item search functionality
        private List<TreasureCard> remainingTreasureCards = new List<TreasureCard>();
        /// <summary>
        /// Keyed by the room id from RoomManager.LocationToRoom. A room found here may take over
        /// trap searches, furniture trap disarming and treasure searches from the default flow.
        /// </summary>
        protected Dictionary<int, QuestRoomSpecialTreasure> specialTreasureRooms = new Dictionary<int, QuestRoomSpecialTreasure>();

        // party tracking
        protected Dictionary<HeroType, string> HeroNames = new Dictionary<HeroType, string>();
        /// <summary>
        /// Filled by CacheHeroState when a hero exits, and keyed by hero type, so a later exit of
        /// the same type overwrites the earlier entry.
        /// </summary>
        protected Dictionary<HeroType, Dictionary<EquipLocation, string>> HeroEquipment = new Dictionary<HeroType, Dictionary<EquipLocation, string>>();
        protected Dictionary<HeroType, List<string>> HeroInventoryItems = new Dictionary<HeroType, List<string>>();
        protected Dictionary<HeroType, int> HeroGold = new Dictionary<HeroType, int>();

        /// <summary>
        /// Replicated list of hero types that left through the stairway. It feeds both mission
        /// success and the deceased-hero calculation.
        /// </summary>
        protected SyncList<HeroType> herosExited = new SyncList<HeroType>();

        /// <summary>
        /// Set only by SearchForTraps and read back through LastSearchForTrapsFoundTrap after that
        /// coroutine ends.
        /// </summary>
        bool _lastSearchForTrapsFound = false;

        /// <summary>
        /// May hold duplicates, since RegisterHero adds without checking; the start check only asks
        /// whether each turn-order type is present.
        /// </summary>
        private List<HeroType> registeredHeroes = new List<HeroType>();
        private bool questStarted = false;
        private bool questStartedOnServer = false;

        public abstract string GetQuestInstructions();
        public abstract string GetQuestName();

        /// <summary>
        /// Starts from every normal hero type and removes each type still in the scene and each
        /// type that exited. The types left over are counted as deceased. For example, if three
        /// types are normal, one hero is alive and one has exited, the remaining type is returned.
        /// </summary>
        public IEnumerable<HeroType> GetDeceasedHeroTypes() {
            List<HeroType> allChars = HeroTypeUtils.GetNormalCharacterTypes().ToList();
            foreach(HeroActor hero in FindObjectsOfType<HeroActor>() ?? new HeroActor[0]) {
                allChars.Remove(hero.HeroType);
            }

            foreach(HeroType exited in herosExited) {
                allChars.Remove(exited);
            }

            return allChars;
        }

        [Server]
        public virtual GameObject GetWanderingMonster() {
            return wanderingMonster;
        }

        [Server]
        protected virtual IEnumerator ProcessWanderingMonster(GameObject hero) {
            GameObject wanderingMonster = GetWanderingMonster();
            if(wanderingMonster == null) {
                yield break;
            }

            int heroRoom = RoomManager.LocationToRoom(Vector3Int.RoundToInt(hero.transform.position));
            if(heroRoom < 0) {
                yield break;
            }

            Vector3Int[] positions = RoomManager.RoomToPositions(heroRoom);
            foreach(Vector3Int position in positions) {
                if(!CollisionTest.CellContains(position, CollisionTest.ENEMY_DISALLOW_MOVEMENT_END_ARRAY)) {
                    if(AttackLogic.CanEnemyAttackHeroFrom(position, hero)) {
                        GameObject monster = Instantiate(wanderingMonster);
                        monster.transform.position = position;
                        NetworkServer.Spawn(monster);
                        yield return new WaitForSeconds(1);
                        VisibilityActivator visibilityActivator = monster.GetComponent<VisibilityActivator>();
                        if(visibilityActivator != null) {
                            visibilityActivator.ServerActivateVisible();
                        }
                        yield return new WaitForSeconds(5);
                        EnemyAttacker attacker = monster.GetComponent<EnemyAttacker>();
                        yield return attacker.AttackHero(hero.GetComponent<HeroActor>());
                        yield break;
                    }
                }
            }

            foreach(Vector3Int position in positions) {
                if(!CollisionTest.CellContains(position, CollisionTest.ENEMY_DISALLOW_MOVEMENT_END_ARRAY)) {
                    GameObject monster = Instantiate(wanderingMonster);
                    monster.transform.position = position;
                    NetworkServer.Spawn(monster);
                    yield break;
                }
            }
        }

        [Server]
        private void SaveQuestCompletionGamestate() {
            PersistentGameState.LastCompletedQuestIndex = QuestNavigator.CurrentQuestIndex;
            PersistentGameState.HeroEquipment = HeroEquipment;
            PersistentGameState.HeroInventoryItems = HeroInventoryItems;
            PersistentGameState.HeroGold = HeroGold;
            StorageManager.SaveGameState();
        }

        [Server]
        public virtual void InitiateEndMission() {
            if(DidSucceedMission()) {
                ProcessMissionSuccess();
                SaveQuestCompletionGamestate();
                FindObjectOfType<MissionSuccessUI>().ServerDisplayUI();
            } else {
                FindObjectOfType<MissionFailedUI>().ServerDisplayUI();
            }
        }

        [Server]
        protected virtual bool DidSucceedMission() {
            // By default a mission succeeds when at least one hero has exited, whatever happened
            // to the others.
            return herosExited.Count > 0;
        }

        [Server]
        protected virtual void ProcessMissionSuccess() {
        }

        [Client]
        public virtual PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition) {
            return new PremovementHeroCheckResults() {
                Type = PremovementHeroCheckResultsType.Default
            };
        }

        [Server]
        public virtual ActorEnterCellFeedback ActorEnteredCell(GameObject characterObject, Vector3Int currentPosition) {
            HeroActor heroActor = characterObject.GetComponent<HeroActor>();
            if(heroActor != null) {
                if(IsAppoachingTrapValidator.IsApproachingTrap(characterObject, out Vector3Int trapSearch, out bool jumpTrapApproach, out bool disarmTrapApproach)) {
                    // Only x and z are compared, so a height difference between the hero's
                    // position and the approach target does not stop the match.
                    if(currentPosition.x == trapSearch.x && currentPosition.z == trapSearch.z) {
                        bool isTrap = CollisionTest.CellContains(currentPosition, CollisionTest.TRIGGERABLE_TRAP_ARRAY, out Collider otherCollider);
                        bool isNotTriggeredTrap = isTrap;
                        if(isTrap) {
                            // A trap that cannot be resolved from the collider counts as already
                            // triggered, so only a disarm with a known, untriggered trap goes
                            // ahead.
                            Trap trap = otherCollider == null ? null : otherCollider.GetComponentInParent<Trap>();
                            if(trap == null || trap.GetIsTriggered()) {
                                isNotTriggeredTrap = false;
                            }
                        }
                        // Because && binds tighter than ||, this reads as (trap present and
                        // jumping) or (untriggered trap and disarming).
                        if(isTrap && jumpTrapApproach || isNotTriggeredTrap && disarmTrapApproach) {
                            if(jumpTrapApproach) {
                                StartCoroutine(ProcessJumpTrap(characterObject));
                            } else if(disarmTrapApproach) {
                                StartCoroutine(ProcessDisarmTrap(characterObject));
                            }
                        } else {
                            if(jumpTrapApproach) {
                                RpcMessageBox("Invalid Trap Action", "A jump of a cell without a discovered trap has been attempted.\nTurn Forfeit!");
                                LoseTurnEventCreator.LoseTurn(characterObject);
                            } else {
                                RpcMessageBox("Invalid Trap Action", "A disarm of a cell without an untriggered discovered trap has been attempted.\nTurn Forfeit!");
                                LoseTurnEventCreator.LoseTurn(characterObject);
                            }

                        }
                        return new ActorEnterCellFeedback() {
                            Type = ActorEnterCellFeedbackType.EndMovement
                        };
                    }
                }
                if(TriggerTrapCells(characterObject, currentPosition)) {
                    return new ActorEnterCellFeedback() {
                        Type = ActorEnterCellFeedbackType.EndMovement
                    };
                }

            }
            return new ActorEnterCellFeedback() {
                Type = ActorEnterCellFeedbackType.Default
            };
        }

        [Client]
        protected virtual PremovementHeroCheckResults? CheckStairwayExitAttempt(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition, Func<HeroActor, bool> canExitValidator = null, string exitDisallowedMessage = "") {
            if(!CollisionTest.CellContains(initialPosition, "Stairway") && CollisionTest.CellContains(newPosition, "Stairway")) {
                bool canExit = true;
                if(canExitValidator != null) {
                    canExit = canExitValidator(heroActor);
                }
                if(!canExit) {
                    FindObjectOfType<MessageBoxUI>().ShowMessage("Exit Not Allowed", exitDisallowedMessage ?? string.Empty, MessageBoxUI.MessageBoxType.Close, (answer) => { });
                    return new PremovementHeroCheckResults() {
                        Type = PremovementHeroCheckResultsType.DisallowMovement
                    };
                } else {
                    return new PremovementHeroCheckResults() {
                        Type = PremovementHeroCheckResultsType.ExitDungeon
                    };
                }
            }
            return null;
        }
        [Server]
        protected virtual ActorEnterCellFeedback? CheckStairwayExitAttempt(GameObject actorObject, Vector3Int actorPos) {
            HeroActor heroActor = actorObject.GetComponent<HeroActor>();
            if(heroActor != null) {
                if(!CollisionTest.CellContains(actorPos, "Stairway")) {
                    actorLeftStairwell[actorObject] = true;
                }
                if(CollisionTest.CellContains(actorPos, "Stairway")) {
                    if(actorLeftStairwell.ContainsKey(actorObject) && actorLeftStairwell[actorObject]) {
                        HeroExitDungeon(heroActor);
                        return new ActorEnterCellFeedback() {
                            Type = ActorEnterCellFeedbackType.EndMovement
                        };
                    }
                }
            }
            return null;
        }

        [ClientRpc]
        public void RpcMessageBox(string messageTitle, string messageText) {
            FindObjectOfType<MessageBoxUI>().ShowMessage(messageTitle, messageText, MessageBoxUI.MessageBoxType.Close, (answer) => { });
        }

        [Server]
        private bool TriggerTrapCells(GameObject hero, Vector3Int pos) {
            bool triggered = false;
            if(CollisionTest.CellContains(pos, CollisionTest.TRIGGERABLE_TRAP_ARRAY, out Collider otherCollider)) {
                SearchableTrap trap = otherCollider.GetComponentInParent<SearchableTrap>();
                if(trap != null) {
                    trap.ServerTriggerTrap(hero);
                    triggered = true;
                }
            }
            return triggered;
        }

        [Server]
        public virtual IEnumerator SearchForTraps(GameObject hero) {
            _lastSearchForTrapsFound = false;
            int heroRoom = RoomManager.LocationToRoom(Vector3Int.RoundToInt(hero.transform.position));
            if(heroRoom < 0) {
                yield break;
            }
            if(specialTreasureRooms.ContainsKey(heroRoom) && specialTreasureRooms[heroRoom].CanHandleSearchForTraps(hero)) {
                _lastSearchForTrapsFound = true;
                yield return StartCoroutine(specialTreasureRooms[heroRoom].ProcessSearchForTraps(hero));
                yield break;
            }

        }

        [Server]
        public virtual bool LastSearchForTrapsFoundTrap() {
            return _lastSearchForTrapsFound;
        }
        [Server]
        public virtual IEnumerator DisarmFurnitureTraps(GameObject hero) {
            int heroRoom = RoomManager.LocationToRoom(Vector3Int.RoundToInt(hero.transform.position));
            if(heroRoom < 0) {
                yield break;
            }
            if(specialTreasureRooms.ContainsKey(heroRoom) && specialTreasureRooms[heroRoom].CanHandleDisarmFurnitureTraps(hero)) {
                yield return StartCoroutine(specialTreasureRooms[heroRoom].ProcessDisarmFurnitureTrap(hero));
                yield break;
            }
            yield break;
        }

        [Server]
        public virtual IEnumerator ProcessJumpTrap(GameObject hero) {
            // The position is read before the UI coroutine yields, so the trap outcome applies to
            // the cell where the jump began.
            Vector3Int jumpPos = Vector3Int.RoundToInt(hero.transform.position);

            if(hero.GetComponent<HeroActor>() == null) {
                yield break;
            }

            JumpTrapUiProxy proxy = hero.GetComponent<JumpTrapUiProxy>();
            if(proxy == null) {
                yield break;
            }
            yield return StartCoroutine(proxy.ServerStartJumpTrap(hero));
            // A skull roll fails the jump: the failed attempt is recorded and the trap in that
            // cell fires on the hero. Any other face passes.
            if(proxy.GetLastRoll() == CombatDie.Faces.Skull) {
                JumpTrapAttemptEventCreator.AttemptJumpTrap(hero, jumpPos, false);
                TriggerTrapCells(hero, jumpPos);
            } else {
                JumpTrapAttemptEventCreator.AttemptJumpTrap(hero, jumpPos, true);
                RpcMessageBox("Jump Trap", "You have successfully jumped the trap.");
            }
        }

        [Server]
        public virtual IEnumerator ProcessDisarmTrap(GameObject hero) {
            // As with the jump, the position is captured before yielding to the disarm UI.
            Vector3Int disarmPos = Vector3Int.RoundToInt(hero.transform.position);
            HeroActor actor = hero.GetComponent<HeroActor>();
            if(actor == null) {
                yield break;
            }
            DisarmTrapUiProxy proxy = hero.GetComponent<DisarmTrapUiProxy>();
            if(proxy == null) {
                yield break;
            }
            yield return StartCoroutine(proxy.ServerStartDisarmTrap(hero));
            CombatDie.Faces roll = proxy.GetLastRoll();
            bool success = false;
            // The face that decides the attempt depends on hero type: a dwarf is judged on the
            // black shield, every other hero on the skull.
            if(actor.HeroType == HeroType.Dwarf) {
                success = roll == CombatDie.Faces.BlackShield;
            } else {
                success = roll == CombatDie.Faces.Skull;
            }
            if(success) {
                DisarmTrapAttemptEventCreator.AttemptDisarmTrap(hero, disarmPos, false);
                TriggerTrapCells(hero, disarmPos);
            } else {
                DisarmTrapAttemptEventCreator.AttemptDisarmTrap(hero, disarmPos, true);
                if(CollisionTest.CellContains(disarmPos, CollisionTest.TRIGGERABLE_TRAP_ARRAY, out Collider otherCollider)) {
                    SearchableTrap trap = otherCollider.GetComponentInParent<SearchableTrap>();
                    if(trap != null) {
                        NetworkServer.Destroy(trap.gameObject);
                    }
                }
                RpcMessageBox("Disarm Trap", "You have successfully disarmed the trap.");
            }
        }

        /// <summary>
        /// A hero may search each room only once; positions outside any room are refused. A special
        /// room that cannot handle this hero's search still allows one when it permits falling back
        /// to the treasure deck.
        /// </summary>
        public virtual bool CanSearchForTreasure(GameObject hero) {
            int heroRoom = RoomManager.LocationToRoom(Vector3Int.RoundToInt(hero.transform.position));
            if(heroRoom < 0) {
                return false;
            }
            foreach(TreasureSearchTrack track in treasureSearchTracking) {
                if(track.player == hero && track.roomId == heroRoom) {
                    return false;
                }
            }


            if(specialTreasureRooms.ContainsKey(heroRoom)) {
                if(!specialTreasureRooms[heroRoom].CanHandleSearchForTreasure(hero) && !specialTreasureRooms[heroRoom].AllowTreasureCardFallback) {
                    return false;
                }

            }

            return true;
        }

        [Server]
        public virtual IEnumerator SearchForTreasure(GameObject hero) {

            int heroRoom = RoomManager.LocationToRoom(Vector3Int.RoundToInt(hero.transform.position));
            if(heroRoom < 0) {
                yield break;
            }
            treasureSearchTracking.Add(new TreasureSearchTrack() { player = hero, roomId = heroRoom });
            if(specialTreasureRooms.ContainsKey(heroRoom) && specialTreasureRooms[heroRoom].CanHandleSearchForTreasure(hero)) {
                yield return StartCoroutine(specialTreasureRooms[heroRoom].ProcessSearchForTreasure(hero));
                yield break;
            } else {
                yield return StartCoroutine(ProcessDrawTreasureCard(hero));
                yield break;
            }
        }

        [Server]
        protected virtual IEnumerator ProcessDrawTreasureCard(GameObject hero) {

            // The whole remaining deck is reshuffled on every draw and the top card taken, so the
            // deck needs at least one card. Cards marked return-to-deck stay in the list and can
            // be drawn again.
            System.Random rnd = new System.Random();
            remainingTreasureCards = remainingTreasureCards.OrderBy(item => rnd.Next()).ToList();
            TreasureCard card = remainingTreasureCards[0];
            if(!card.GetReturnToDeck()) {
                remainingTreasureCards.RemoveAt(0);
            }
            TreasureUiProxy treasureUi = hero.GetComponent<TreasureUiProxy>();
            // Effects are applied only after the hero's treasure UI finishes, in the order gold,
            // damage, item, wandering monster, then lost turn.
            yield return StartCoroutine(treasureUi.RunUi(card));
            if(card.GetGoldGranted() > 0) {
                hero.GetComponent<Purse>().ServerModifyCoins(card.GetGoldGranted());
            }
            if(card.GetDamageReceive() > 0) {
                CharacterHealth health = hero.GetComponent<CharacterHealth>();
                if(health != null) {
                    yield return health.AdjustHealth(-card.GetDamageReceive());
                } else {
                    Debug.LogError($"Hero {hero.name} does not contain the component CharacterHealth");
                }
            }
            if(!string.IsNullOrWhiteSpace(card.GetInventoryItemId())) {
                hero.GetComponent<Inventory>().AddItem(InventoryItem.GetFromID(card.GetInventoryItemId()));
            }
            if(card.GetIsWanderingMonster()) {
                yield return StartCoroutine(ProcessWanderingMonster(hero));
            }
            if(card.GetLoseTurn()) {
                LoseTurnEventCreator.LoseTurn(hero);
            }

        }

        [Server]
        private void InitializeTreasureCards() {
            remainingTreasureCards.Clear();
            foreach(TreasureCard card in TreasureCard.GetAllItems()) {
                for(int i = 0; i < card.GetCardQuantity(); i++) {
                    remainingTreasureCards.Add(card);
                }
            }
        }

        [Server]
        public virtual void HeroKilledEnemy(GameObject hero, GameObject enemy) {
        }

        [Server]
        public virtual void SpellDraftCompleted() {
        }

        [Server]
        public virtual void NotifyHeroStarted(GameObject hero) {
        }

        [Server]
        public virtual void NotifyTurnStarting() {
        }

        [Server]
        public void HeroExitDungeon(HeroActor heroActor) {
            if(HeroTypeUtils.GetNormalCharacterTypes().Contains(heroActor.HeroType)) {
                CacheHeroState(heroActor.gameObject);
            }

            herosExited.Add(heroActor.HeroType);
            FindObjectOfType<TurnManager>().RemoveHeroTurns(heroActor.gameObject);
            NetworkServer.Destroy(heroActor.gameObject);
        }

        [Server]
        private void CacheHeroState(GameObject hero) {
            // Falls back to HeroType.Other when the object has no HeroActor, so the gold,
            // equipment and inventory of such an object are stored under that key.
            HeroType type = HeroType.Other;
            HeroActor heroActor = hero.GetComponent<HeroActor>();
            if(heroActor != null) {
                type = heroActor.HeroType;
                HeroNames[type] = heroActor.HeroName;
            }
            Purse purse = hero.GetComponent<Purse>();
            if(purse != null) {
                HeroGold[type] = purse.GetCoins();
            }
            Equipment equipment = hero.GetComponent<Equipment>();
            if(equipment != null) {
                Dictionary<EquipLocation, string> itemMap = new Dictionary<EquipLocation, string>();
                foreach(KeyValuePair<EquipLocation, EquipableItem> item in equipment.GetAllItems()) {
                    itemMap.Add(item.Key, item.Value.GetItemID());
                }
                HeroEquipment[type] = itemMap;
            }
            Inventory inventory = hero.GetComponent<Inventory>();
            if(inventory != null) {
                List<string> itemIdList = new List<string>();
                foreach(InventoryItem itm in inventory.GetAllItems()) {
                    itemIdList.Add(itm.GetItemID());
                }
                HeroInventoryItems[type] = itemIdList;
            }
        }

        private void CheckInitializationCompleted() {
            // Both OnStartServer and RegisterHero call this, so it copes with either order. It
            // stops unless the quest has not started yet, the server is up, the configuration
            // exists and every turn-order hero has registered. Only then is StartQuest scheduled,
            // two seconds later.
            if(questStarted) {
                return;
            }
            if(!questStartedOnServer) {
                return;
            }
            HeroGameConfiguration config = HeroGameConfiguration.Instance;
            if(config == null) {
                return;
            }
            foreach(HeroType type in config.TurnOrder) {
                if(!registeredHeroes.Contains(type)) {
                    return;
                }
            }
            Invoke(nameof(StartQuest), 2);
        }

        public void RegisterHero(HeroType heroType) {
            registeredHeroes.Add(heroType);
            CheckInitializationCompleted();
        }

        private void StartQuest() {
            // Marking the quest started keeps CheckInitializationCompleted from scheduling another
            // start once this runs.
            questStarted = true;
            FindObjectOfType<TurnManager>().BeginPlay();
        }

        public override void OnStartServer() {
            // CheckInitializationCompleted runs before the deck is built, but StartQuest is
            // delayed by Invoke, so the deck is already filled when play begins.
            questStartedOnServer = true;
            CheckInitializationCompleted();
            InitializeTreasureCards();
        }

        public override void OnStopServer() {
        }

        public override void OnStartClient() {

        }

        public override void OnStopClient() {
        }

        public override void OnStartLocalPlayer() {
        }

        public override void OnStartAuthority() {
        }

        public override void OnStopAuthority() {
        }

        public struct ActorEnterCellFeedback {
            /// <summary>
            /// EndMovement tells the movement code to stop at this cell; Default lets it continue.
            /// </summary>
            public ActorEnterCellFeedbackType Type;
            public Func<GameObject, Vector3Int, IEnumerator> Method;
        }

        public enum ActorEnterCellFeedbackType {
            Default = 0,
            EndMovement = 1,
        }

        public struct PremovementHeroCheckResults {
            public PremovementHeroCheckResultsType Type;
        }

        public enum PremovementHeroCheckResultsType {
            /// <summary>
            /// Default lets the move go ahead; ExitDungeon treats the move as leaving through the
            /// stairway; DisallowMovement blocks the step.
            /// </summary>
            Default = 0,
            ExitDungeon = 1,
            DisallowMovement = 2,
        }

        /// <summary>
        /// Marked serializable so it can be carried in the replicated treasureSearchTracking list.
        /// </summary>
        [Serializable]
        public struct TreasureSearchTrack {
            public GameObject player;
            public int roomId;
        }
    }
}
