/*
 * Assembles hero and monster objects from their components, taking attack, defend, body and mind
 * figures from two lookup tables. HeroPrefab builds a hero through Hero and adds visibility
 * discovery. Monster either places a monster on the board or makes a prefab, builds its parts
 * through the second Monster overload, and hides its model behind a VisibilityActivator through
 * Hidden. MovementTilePrefab makes the tile prefab whose MovementSelector each hero's movement
 * control receives.
 */
using com.ixvoto.common.types;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.combat;
using com.ixvoto.gameplay.discovery;
using com.ixvoto.gameplay.doors;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.movement;
using com.ixvoto.gameplay.spells;
using com.ixvoto.gameplay.traps;
using com.ixvoto.gameplay.treasure;
using com.ixvoto.gameplay.turnmanagement;
using Mirror;
using UnityEngine;
using static Example.Scene;

namespace Example
{
    /// <summary>
    /// The heroes' prefabs and the monsters, with the parts the game gives each.
    /// </summary>
    internal static class Pieces
    {
        // HeroQuest's figures: attack dice, defend dice, body points, mind points.
        private static readonly (HeroType type, int attack, int defend, int body, int mind)[] HeroFigures =
        {
            (HeroType.Barbarian, 3, 2, 8, 2),
            (HeroType.Dwarf, 2, 2, 7, 3),
            (HeroType.Elf, 2, 2, 6, 4),
            (HeroType.Wizard, 1, 2, 4, 6),
            (HeroType.SirRagnar, 2, 2, 4, 3),
        };

        // name, type, movement, attack, defend, body, mind
        private static readonly (string name, EnemyType type, int move, int attack, int defend, int body, int mind)[] MonsterFigures =
        {
            ("Goblin", EnemyType.Goblin, 10, 2, 1, 1, 1),
            ("Orc", EnemyType.Orc, 8, 3, 2, 1, 2),
            ("Fimir", EnemyType.Fimir, 6, 3, 3, 2, 3),
            ("Skeleton", EnemyType.Skeleton, 6, 2, 2, 1, 0),
            ("Zombie", EnemyType.Zombie, 5, 2, 3, 1, 0),
            ("Mummy", EnemyType.Mummy, 4, 3, 4, 2, 0),
            ("Chaos Warrior", EnemyType.ChaosWarrior, 7, 4, 4, 3, 3),
            ("Chaos Warlock", EnemyType.ChaosWarlock, 8, 2, 3, 1, 5),
            ("Gargoyle", EnemyType.Gargoyle, 6, 4, 5, 3, 4),
        };

        public static GameObject HeroPrefab(HeroType heroType, GameObject movementTile)
        {
            // The prefab is named after the hero type, and the hero's own transform is its single
            // visibility source.
            GameObject hero = Hero(Prefab(heroType.ToString()), heroType, movementTile);
            Add<VisibilityDiscoverer>(hero, "visibilitySourcePoints", new[] { hero.transform });
            Add<HeroVisibilityDiscoverer>(hero);
            Add<HeroPlayerPlacement>(hero);
            return hero;
        }

        /// <summary>A hero's parts: its figures, its actions, its items and spells.</summary>
        public static GameObject Hero(GameObject hero, HeroType heroType, GameObject movementTile)
        {
            // A type missing from HeroFigures yields the default tuple, so every figure would be
            // 0.
            var figures = System.Array.Find(HeroFigures, f => f.type == heroType);
            Box(hero, CollisionTest.HERO_LAYER_NAME, CellSize);
            Model(hero, "NormalizedModel");
            // The NetworkIdentity goes on the hero object itself, alongside its game components.
            Add<NetworkIdentity>(hero);
            Add<HeroActor>(hero, "heroType", heroType);
            Add<HeroStats>(hero);
            // Only these four figures come from the table; movement dice are fixed at 2 for every
            // hero.
            Add<HeroAttackDice>(hero, "defaultAttackDice", figures.attack);
            Add<HeroDefendDice>(hero, "defaultDefendDice", figures.defend);
            Add<HeroBodyPoints>(hero, "defaultBodyPoints", figures.body);
            Add<HeroMindPoints>(hero, "defaultMindPoints", figures.mind);
            Add<HeroMovementDice>(hero, "defaultMovementPoints", 2);
            Add<CharacterHealth>(hero, "damageTakenAudioClips", new[] { Sound() });
            Add<HeroDeathHandler>(hero);
            Add<HeroController>(hero);
            Add<HeroTurnManager>(hero);
            Add<HeroTurnEvents>(hero);
            Add<HeroMovementDiceRoller>(hero);
            Add<CharacterMover>(hero);
            // The tile must carry a MovementSelector, as the one from MovementTilePrefab does, or
            // this field gets null.
            Add<HeroMovementControl>(hero, "movementTriggerTile", movementTile.GetComponent<MovementSelector>());
            Add<HeroMovement>(hero);
            Add<HeroDoorOpener>(hero);
            Add<HeroAttacker>(hero, "damageClips", new[] { Sound() });
            Add<HeroPitTrapDiceEffect>(hero);
            Add<SecretDoorSearcher>(hero);
            Add<TrapSearcher>(hero);
            Add<TrapDisarmer>(hero);
            Add<TreasureSearcher>(hero);
            Add<TreasureUiProxy>(hero);
            Add<SpearTrapUiProxy>(hero);
            Add<FallingRockTrapUiProxy>(hero);
            Add<JumpTrapUiProxy>(hero);
            Add<DisarmTrapUiProxy>(hero);
            Add<Inventory>(hero);
            Add<Equipment>(hero);
            Add<Purse>(hero);
            Add<HeroItemConsumer>(hero);
            Add<PotionEffectHeroicBrew>(hero);
            Add<SpellInventory>(hero);
            Add<SpellCasterGenie>(hero);
            Add<SpellCasterTempest>(hero);
            Add<SpellCasterSwiftWind>(hero);
            Add<SpellCasterHealBody>(hero);
            Add<SpellCasterRockSkin>(hero);
            Add<SpellCasterPassThroughRock>(hero);
            Add<SpellCasterSleep>(hero);
            Add<SpellCasterWaterOfHealing>(hero);
            Add<SpellCasterVeilOfMist>(hero);
            Add<SpellCasterBallOfFlame>(hero);
            Add<SpellCasterFireOfWrath>(hero);
            Add<SpellCasterCourage>(hero);
            Add<SpellEffectSwiftWind>(hero);
            Add<SpellEffectVeilOfMist>(hero);
            Add<SpellEffectPassThroughRock>(hero);
            Add<SpellEffectCourage>(hero);
            Add<SpellEffectRockSkin>(hero);
            Add<HeroSpellEffectSleep>(hero);
            Add<HeroSpellEffectFear>(hero);
            Add<HeroSpellEffectTempest>(hero);
            return hero;
        }

        /// <summary>A tile offered to a moving hero.</summary>
        public static GameObject MovementTilePrefab()
        {
            GameObject tile = Prefab("movementTile");
            // Box returns the collider, whose centre is then moved half a unit down.
            Box(tile, CollisionTest.MOVEMENT_SELECTOR_LAYER_NAME, new Vector3(0.9f, 0.1f, 0.9f)).center = new Vector3(0f, -0.5f, 0f);
            Model(tile);
            Add<MovementSelector>(tile);
            return tile;
        }

        /// <summary>A monster of the given kind (Goblin, Orc, ...), hidden until a hero sees it.</summary>
        public static GameObject Monster(string kind, string name, Transform parent, Vector3 position, bool prefab = false)
        {
            // A prefab gets no parent. Both paths set the position on the next line, because
            // Prefab takes none.
            GameObject monster = prefab ? Prefab(name) : New(name, parent, position);
            monster.transform.position = position;
            // The model returned by the parts overload is what Hidden shows, and the monster's own
            // transform is its check point.
            Hidden(monster, Monster(monster, kind), monster.transform);
            Add<EnemyAI>(monster);
            return monster;
        }

        /// <summary>A monster's parts, with the figures of its kind; returns its model.</summary>
        public static GameObject Monster(GameObject monster, string kind)
        {
            // kind must match a name exactly, including the space in Chaos Warrior; an unknown
            // kind gives the default tuple, with every figure 0.
            var figures = System.Array.Find(MonsterFigures, f => f.name == kind);
            // The enemy name is read from the object's name, so Monster(kind, name, ...) sets it
            // through its name argument.
            string name = monster.name;
            Box(monster, CollisionTest.ENEMY_LAYER_NAME, CellSize);
            GameObject model = Model(monster, "NormalizedModel");
            Add<NetworkIdentity>(monster);
            Add<EnemyActor>(monster, "enemyName", name, "enemyType", figures.type);
            Add<EnemyStats>(monster);
            Add<EnemyAttackDice>(monster, "defaultAttackDice", figures.attack);
            Add<EnemyDefendDice>(monster, "defaultDefendDice", figures.defend);
            Add<EnemyBodyPoints>(monster, "defaultBodyPoints", figures.body);
            Add<EnemyMindPoints>(monster, "defaultMindPoints", figures.mind);
            Add<EnemyMovementSteps>(monster, "defaultMovementSteps", figures.move);
            Add<CharacterHealth>(monster, "damageTakenAudioClips", new[] { Sound() });
            Add<EnemyDeathHandler>(monster, "enemyDeath", Sound());
            Add<EnemyController>(monster);
            Add<EnemyAttacker>(monster);
            Add<CharacterMover>(monster);
            Add<AttackInteraction>(monster);
            Add<EnemyPitTrapDiceEffect>(monster);
            Add<SpellEffectSleep>(monster);
            Add<SpellEffectTempest>(monster);
            return model;
        }

        /// <summary>Hides a room's piece until a hero can see one of its check points.</summary>
        public static VisibilityActivator Hidden(GameObject piece, GameObject shown, params Transform[] checkPoints)
        {
            // Only the shown object is listed for activation; any number of check points can be
            // passed.
            return Add<VisibilityActivator>(piece, "activateObjects", new[] { shown }, "visibilityCheckPoints", checkPoints,
                "piecePlacementSound", Sound());
        }
    }
}
