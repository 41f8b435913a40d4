/*
 * Decides whether a hero may strike an enemy, and whether an enemy may strike or cast at a hero,
 * working in whole board cells on the x–z plane. Each query rounds both pieces' positions to cells
 * and then applies one or more of three tests: side adjacency with no attack obstruction between,
 * a one-step diagonal, or a line of sight checked against the spell-cast obstruction set. The
 * hero's equipped weapon, if there is one, picks which tests apply, while enemy queries use only
 * adjacency and sight. CollisionTest does every obstruction check.
 */
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.map;
using UnityEngine;

namespace com.ixvoto.gameplay.combat
{
    /// <summary>
    /// Who may attack whom, and from where: a melee attack reaches a side neighbour with no wall between;
    /// a hero's weapon may also reach diagonally or, thrown or shot, any enemy in sight.
    /// </summary>
    public static class AttackLogic
    {
        public static bool CanHeroAttack(GameObject hero, GameObject enemy)
        {
            // With no Equipment component, or no weapon in the slot, the hero can reach only side
            // neighbours.
            AttackTypes attackType = AttackTypes.Adjacent;
            Equipment equipment = hero.GetComponent<Equipment>();
            if (equipment != null && equipment.GetItemInSlot(EquipLocation.Weapon) is WeaponItem weapon)
            {
                attackType = weapon.GetAttackType();
            }

            Vector3Int heroCell = Cell(hero);
            Vector3Int enemyCell = Cell(enemy);
            bool adjacent = IsAdjacent(heroCell, enemyCell);
            switch (attackType)
            {
                case AttackTypes.DiagonalOrAdjacent:
                    // Diagonal means exactly one step on both x and z, for example hero (2,0,3)
                    // and enemy (3,0,4), and that path is still checked for walls.
                    return adjacent || (Mathf.Abs(heroCell.x - enemyCell.x) == 1 && Mathf.Abs(heroCell.z - enemyCell.z) == 1
                        && !CollisionTest.PathIntersects(heroCell, enemyCell, CollisionTest.HERO_ATTACK_OBSTRUCTIONS_ARRAY));
                case AttackTypes.RangedOnly:
                    // A ranged-only weapon can never be used on a side neighbour, however clear
                    // the line is.
                    return !adjacent && InSight(heroCell, enemy);
                case AttackTypes.AdjacentOrThrown:
                    return adjacent || InSight(heroCell, enemy);
                default:
                    return adjacent;
            }
        }

        public static bool CanHeroAttackAdjacent(GameObject hero, GameObject enemy)
        {
            return IsAdjacent(Cell(hero), Cell(enemy));
        }

        public static bool CanHeroAttackAdjacent(GameObject hero, MapCell cell)
        {
            // The MapCell's horizontal index goes to x and its vertical index to z, with y at 0 to
            // match Cell.
            return IsAdjacent(Cell(hero), new Vector3Int(cell.Horizontal, 0, cell.Vertical));
        }

        // A fallen hero (0 body points) cannot be attacked.
        public static bool CanEnemyAttackHeroFrom(Vector3Int position, GameObject hero)
        {
            CharacterHealth health = hero.GetComponent<CharacterHealth>();
            // A hero without CharacterHealth counts as alive.
            return (health == null || health.Health > 0) && IsAdjacent(position, Cell(hero));
        }

        public static bool EnemyToHeroSpellCastVisible(Vector3Int position, GameObject hero)
        {
            return InSight(position, hero);
        }

        public static bool IsAllowedEnemyMeleAttack(Vector3Int position, out GameObject adjacentHero)
        {
            // Returns the first hero that passes, in the order FindObjectsOfType gives, so with
            // several neighbours only one is reported.
            foreach (HeroActor hero in Object.FindObjectsOfType<HeroActor>())
            {
                if (CanEnemyAttackHeroFrom(position, hero.gameObject))
                {
                    adjacentHero = hero.gameObject;
                    return true;
                }
            }
            adjacentHero = null;
            return false;
        }

        private static Vector3Int Cell(GameObject actor)
        {
            Vector3Int cell = Vector3Int.RoundToInt(actor.transform.position);
            // Height is dropped so that pieces on the same square compare equal whatever their y.
            cell.y = 0;
            return cell;
        }

        private static bool IsAdjacent(Vector3Int from, Vector3Int to)
        {
            // The x and z distances must add up to 1: (2,0,3) to (2,0,4) passes, while (2,0,3) to
            // (3,0,4) sums to 2 and fails.
            return Mathf.Abs(from.x - to.x) + Mathf.Abs(from.z - to.z) == 1
                && !CollisionTest.PathIntersects(from, to, CollisionTest.HERO_ATTACK_OBSTRUCTIONS_ARRAY);
        }

        // Nothing but the target stands between: no wall and no other piece.
        private static bool InSight(Vector3Int from, GameObject target)
        {
            if (!CollisionTest.PathIntersects(from, Cell(target), CollisionTest.HERO_SPELL_CAST_OBSTRUCTIONS_ARRAY, out RaycastHit hit))
            {
                return true;
            }
            // A blocked ray still counts as sight when the first collider it strikes belongs to
            // the target itself.
            return hit.collider.GetComponentInParent<Actor>() != null && hit.collider.GetComponentInParent<Actor>().gameObject == target;
        }
    }
}
