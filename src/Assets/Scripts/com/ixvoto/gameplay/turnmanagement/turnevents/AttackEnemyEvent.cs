/*
 * Records a hero's attack on an enemy object: the enemy, the ID of the hero's weapon and the
 * enemy's type, all serialized for Mirror. The first constructor works out the weapon and type
 * from components on the hero and enemy objects. The second takes them ready-made and is the one
 * ReadEventData uses, so a received event keeps the sender's weapon ID and enemy type instead of
 * looking them up again on the receiver.
 */
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnevents
{
    public class AttackEnemyEvent : HeroTurnEvent
    {
        private GameObject enemy;
        private string heroWeapon;
        private EnemyType enemyType;

        public AttackEnemyEvent(GameObject hero, GameObject enemyObject)
        {
            eventType = HeroTurnEventType.AttackEnemy;
            enemy = enemyObject;
            // The weapon ID stays an empty string when the hero is null, has no Equipment
            // component, or has nothing in the weapon slot.
            heroWeapon = string.Empty;
            if (hero != null)
            {

                var heroEquipment = hero.GetComponent<Equipment>();
                if (heroEquipment != null)
                {
                    var weapon = heroEquipment.GetItemInSlot(EquipLocation.Weapon);
                    if (weapon != null)
                    {
                        heroWeapon = weapon.GetItemID();
                    }
                }
            }

            // Goblin is the fallback when the enemy object is null or has no EnemyActor component.
            enemyType = EnemyType.Goblin;
            if (enemyObject != null)
            {
                var enemyActor = enemyObject.GetComponent<EnemyActor>();
                if (enemyActor != null)
                {
                    enemyType = enemyActor.EnemyType;
                }
            }
        }

        public AttackEnemyEvent(string heroWeapon, GameObject enemyObject, EnemyType enemyType)
        {
            eventType = HeroTurnEventType.AttackEnemy;
            enemy = enemyObject;
            this.heroWeapon = heroWeapon;
            this.enemyType = enemyType;
        }

        public GameObject Enemy
        {
            get
            {
                return enemy;
            }
        }
        public string WeaponID
        {
            get
            {
                return heroWeapon;
            }
        }
        public EnemyType EnemyType
        {
            get
            {
                return enemyType;
            }
        }

        /// <summary>
        /// The order is enemy object, weapon ID, then enemy type as an int, and ReadEventData must
        /// read them in exactly this order.
        /// </summary>
        public static void WriteEventData(NetworkWriter writer, AttackEnemyEvent attackEnemyEvent)
        {
            writer.WriteGameObject(attackEnemyEvent.enemy);
            writer.WriteString(attackEnemyEvent.heroWeapon);
            writer.WriteInt32((int)attackEnemyEvent.enemyType);
        }

        public static HeroTurnEvent ReadEventData(NetworkReader reader)
        {
            var enemy = reader.ReadGameObject();
            var heroWeapon = reader.ReadString();
            var enemyType = (EnemyType)reader.ReadInt32();
            return new AttackEnemyEvent(heroWeapon, enemy, enemyType);
        }
    }
}
