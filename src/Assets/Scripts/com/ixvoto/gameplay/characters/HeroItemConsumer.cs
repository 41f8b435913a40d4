/*
 * Consumes a hero's potions and artifacts over the network. A client coroutine sets consumingItem,
 * sends CmdConsume and waits. The server applies the effect in ServerConsume, then sends
 * RpcEndConsume back to the owning client, which clears the flag and lets the client coroutine
 * finish. Strength and defense potions only raise SyncVar flags on the server. The dice modifier
 * methods read those flags, and AttackCompleted clears them.
 */
using System.Collections;
using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.spells;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.ui;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    /// <summary>
    /// Uses up a hero's potions and artifacts: healing potions restore body points, the strength and defense potions
    /// add two dice to the hero's next attack or defense, Heroic Brew gives two attacks this turn, the Ring of Return
    /// takes the hero back to the stairway and the Elixir of Life brings a fallen hero back.
    /// </summary>
    public class HeroItemConsumer : NetworkBehaviour, IHeroAttackDiceModifier, IHeroDefendDiceModifier, IAttackCompletedAware
    {
        /// <summary>
        /// Example: a hero rolling 3 attack dice with the strength potion active rolls 5.
        /// </summary>
        private const int POTION_EXTRA_DICE = 2;

        /// <summary>
        /// These flags are set on the server in ServerConsume and read by the dice modifiers. They
        /// stay set until an attack in the matching role completes.
        /// </summary>
        [SyncVar] private bool strengthPotionActive;
        [SyncVar] private bool defensePotionActive;

        /// <summary>
        /// This flag is local and not synced. The client sets it, and only the server's TargetRpc
        /// clears it.
        /// </summary>
        private bool consumingItem;

        public void InitiateConsumeItem(string itemID)
        {
            // The as cast gives null for an item that is not a ConsumableItem. In that case, or
            // when the hero has no HeroController, nothing is consumed.
            ConsumableItem item = InventoryItem.GetFromID(itemID) as ConsumableItem;
            HeroController heroController = GetComponent<HeroController>();
            if (item == null || heroController == null)
            {
                return;
            }
            // An item type without a case here does nothing.
            switch (item.GetItemType())
            {
                case ConsumableItemType.PotionOfHealing:
                    heroController.ConsumeSingleDieHealthPotion();
                    break;
                case ConsumableItemType.PotionOfHealingHalf:
                    heroController.ConsumeHalfHealingPotion();
                    break;
                case ConsumableItemType.PotionOfStrength:
                    heroController.ConsumeStrengthPotion();
                    break;
                case ConsumableItemType.PotionOfDefense:
                    heroController.ConsumeDefensePotion();
                    break;
                case ConsumableItemType.HeroicBrew:
                    heroController.ConsumeHeroicBrewPotion();
                    break;
                case ConsumableItemType.RingOfReturn:
                    heroController.ConsumeRingOfReturn();
                    break;
                case ConsumableItemType.ElixirOfLife:
                    heroController.ConsumeElixirOfLife();
                    break;
            }
        }

        [Client]
        public IEnumerator ConsumeSingleDieHealthPotion()
        {
            // ServerConsume reads the hero argument only for the Elixir of Life. The other items
            // pass HeroType.Other.
            yield return ClientConsume(ConsumableItemType.PotionOfHealing, HeroType.Other);
        }

        [Client]
        public IEnumerator ConsumeHalfHealingPotion()
        {
            yield return ClientConsume(ConsumableItemType.PotionOfHealingHalf, HeroType.Other);
        }

        [Client]
        public IEnumerator ConsumeStrengthPotion()
        {
            yield return ClientConsume(ConsumableItemType.PotionOfStrength, HeroType.Other);
        }

        [Client]
        public IEnumerator ConsumeDefensePotion()
        {
            yield return ClientConsume(ConsumableItemType.PotionOfDefense, HeroType.Other);
        }

        [Client]
        public IEnumerator ConsumeHeroicBrewPotion()
        {
            yield return ClientConsume(ConsumableItemType.HeroicBrew, HeroType.Other);
        }

        [Client]
        public IEnumerator ConsumeRingOfReturn()
        {
            yield return ClientConsume(ConsumableItemType.RingOfReturn, HeroType.Other);
        }

        [Client]
        public IEnumerator ConsumeElixirOfLife()
        {
            HeroType? chosenHero = null;
            // The coroutine waits until the selector UI calls back with a hero, and it has no time
            // limit.
            FindObjectOfType<ElixirOfLifeHeroSelectorUI>().DisplayUI(heroType => chosenHero = heroType);
            yield return new WaitUntil(() => chosenHero.HasValue);
            yield return ClientConsume(ConsumableItemType.ElixirOfLife, chosenHero.Value);
        }

        [Client]
        private IEnumerator ClientConsume(ConsumableItemType itemType, HeroType revivedHero)
        {
            // The flag is raised before the command is sent, so the wait below resumes only after
            // the server's RpcEndConsume.
            consumingItem = true;
            CmdConsume(itemType, revivedHero);
            yield return new WaitUntil(() => !consumingItem);
        }

        [Command]
        private void CmdConsume(ConsumableItemType itemType, HeroType revivedHero)
        {
            // The server side runs as a coroutine, because the healing cases yield on
            // AdjustHealth.
            StartCoroutine(ServerConsume(itemType, revivedHero));
        }

        // The item has left the hero's inventory already (dropped on the consume slot).
        [Server]
        private IEnumerator ServerConsume(ConsumableItemType itemType, HeroType revivedHero)
        {
            CharacterHealth health = GetComponent<CharacterHealth>();
            switch (itemType)
            {
                case ConsumableItemType.PotionOfHealing:
                    // Random.Range with int arguments excludes the upper bound, so this heals 1 to
                    // 6 points.
                    yield return health.AdjustHealth(Random.Range(1, 7));
                    break;
                case ConsumableItemType.PotionOfHealingHalf:
                    yield return health.AdjustHealth(2);
                    break;
                case ConsumableItemType.PotionOfStrength:
                    strengthPotionActive = true;
                    break;
                case ConsumableItemType.PotionOfDefense:
                    defensePotionActive = true;
                    break;
                case ConsumableItemType.HeroicBrew:
                    GetComponent<PotionEffectHeroicBrew>().SetPotionActive(true);
                    break;
                case ConsumableItemType.RingOfReturn:
                    ReturnToStairway();
                    break;
                case ConsumableItemType.ElixirOfLife:
                    Revive(revivedHero);
                    break;
            }
            // The reply is sent after every case, including types with no effect, so the waiting
            // client coroutine finishes either way.
            RpcEndConsume();
        }

        [TargetRpc]
        private void RpcEndConsume()
        {
            consumingItem = false;
        }

        // The hero goes to its own spawn point on the stairway if no other hero stands there, else to another free one.
        [Server]
        private void ReturnToStairway()
        {
            // Ordering by a bool sorts false first, so the hero's own spawn point is tried before
            // the others. A point is taken when no other hero's rounded cell matches it. When all
            // points are taken, the hero does not move.
            HeroSpawnPoint spawnPoint = FindObjectsOfType<HeroSpawnPoint>().OrderBy(point => point.HeroType != GetComponent<HeroActor>().HeroType)
                .FirstOrDefault(point => !FindObjectsOfType<HeroActor>().Any(hero => hero.gameObject != gameObject
                    && Vector3Int.RoundToInt(hero.transform.position) == Vector3Int.RoundToInt(point.transform.position)));
            if (spawnPoint != null)
            {
                transform.position = spawnPoint.transform.position;
            }
        }

        // The fallen hero comes back on the stairway (as with the Ring of Return), with its player, and plays right after this hero.
        [Server]
        private void Revive(HeroType heroType)
        {
            // Without a spawn point of that hero type, nothing happens.
            HeroSpawnPoint spawnPoint = FindObjectsOfType<HeroSpawnPoint>().FirstOrDefault(point => point.HeroType == heroType);
            if (spawnPoint == null)
            {
                return;
            }
            // After the spawn point's OnStartServer has run, the actor with that hero type is
            // moved through its own ReturnToStairway, which avoids occupied points. It is then
            // given the next turn.
            spawnPoint.OnStartServer();
            HeroActor revived = FindObjectsOfType<HeroActor>().FirstOrDefault(actor => actor.HeroType == heroType);
            if (revived != null)
            {
                revived.GetComponent<HeroItemConsumer>().ReturnToStairway();
                FindObjectOfType<TurnManager>().AddNextTurn(revived.gameObject);
            }
        }

        public int GetModifiedAttackDice(int updatePhase, int currentDice, GameObject hero, GameObject enemy, out bool isBuffed, out bool isDebuffed)
        {
            // The bonus applies only in the add/subtract phase. In every other phase the dice pass
            // through unchanged.
            isBuffed = strengthPotionActive && updatePhase == HeroAttackDice.ATTACK_DICE_MODIFIER_PHASE_ADDSUB;
            isDebuffed = false;
            return isBuffed ? currentDice + POTION_EXTRA_DICE : currentDice;
        }

        public int GetModifiedDefendDice(int updatePhase, int currentDice, GameObject hero, GameObject enemy, out bool isBuffed, out bool isDebuffed)
        {
            isBuffed = defensePotionActive && updatePhase == HeroDefendDice.DEFEND_DICE_MODIFIER_PHASE_ADDSUB;
            isDebuffed = false;
            return isBuffed ? currentDice + POTION_EXTRA_DICE : currentDice;
        }

        // The potion's extra dice are spent on the hero's next attack, or on its next defense.
        public void AttackCompleted(GameObject hero, GameObject enemy, bool heroIsAttacker)
        {
            // The attacker role spends the strength bonus, and the defender role spends the
            // defense bonus.
            if (heroIsAttacker)
            {
                strengthPotionActive = false;
            }
            else
            {
                defensePotionActive = false;
            }
        }
    }
}
