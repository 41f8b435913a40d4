/*
 * Client-side entry point for a hero's turn actions. Each public action sets the hero busy and
 * starts a coroutine that yields to the matching component on the same GameObject (dice roller,
 * mover, attacker, turn manager, door opener, searchers, trap disarmer, item consumer or a spell
 * caster), then clears busy when that coroutine ends. Busy transitions are broadcast through a
 * static event for every hero instance. The class also holds the player's current selections
 * (movement, attack, spell and trap approach mode), which other code reads. CastSpellOnObject
 * picks one of twelve casters by the active spell's effect.
 */
using com.ixvoto.gameplay.combat;
using com.ixvoto.gameplay.doors;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.movement;
using com.ixvoto.gameplay.spells;
using com.ixvoto.gameplay.traps;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.ui;
using Mirror;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{


    public class HeroController : NetworkBehaviour
    {

        /// <summary>
        /// Static, so one subscription hears every hero; it passes the hero whose state changed and
        /// its new busy value, and is raised only when the value actually flips.
        /// </summary>
        public static event Action<HeroController, bool> ClientBusyChanged;

        /// <summary>
        /// All component references are filled once in Awake by GetComponent on this GameObject; a
        /// component absent from the object leaves its field null, and the action that uses it
        /// would then fail when its coroutine runs.
        /// </summary>
        private HeroMovementDiceRoller heroDiceRoller;
        private CharacterMover characterMover;
        private HeroTurnManager heroTurn;
        private HeroDoorOpener heroDoorOpener;
        private HeroAttacker heroAttacker;
        private SecretDoorSearcher doorSearcher;
        private TrapSearcher trapSearcher;
        private TrapDisarmer trapDisarmer;
        private TreasureSearcher treasureSearcher;
        private HeroItemConsumer heroItemConsumer;
        private SpellCasterGenie genieSpellCaster;
        private SpellCasterTempest tempestSpellCaster;
        private SpellCasterSwiftWind swiftWindSpellCaster;
        private SpellCasterHealBody healBodySpellCaster;
        private SpellCasterRockSkin rockSkinSpellCaster;
        private SpellCasterPassThroughRock passThroughRockSpellCaster;
        private SpellCasterSleep sleepSpellCaster;
        private SpellCasterWaterOfHealing waterOfHealingSpellCaster;
        private SpellCasterVeilOfMist veilOfMistSpellCaster;
        private SpellCasterBallOfFlame ballOfFlameSpellCaster;
        private SpellCasterFireOfWrath fireOfWrathSpellCaster;
        private SpellCasterCourage courageSpellCaster;

        /// <summary>
        /// Backing flag for Busy; changed only through ClientSetIsBusy so the event stays in step
        /// with it.
        /// </summary>
        private bool _busy = false;

        /// <summary>
        /// Resolving the references in Awake means they are ready before any action method can be
        /// called from Start or later input.
        /// </summary>
        private void Awake()
        {
            heroDiceRoller = GetComponent<HeroMovementDiceRoller>();
            characterMover = GetComponent<CharacterMover>();
            heroTurn = GetComponent<HeroTurnManager>();
            heroDoorOpener = GetComponent<HeroDoorOpener>();
            heroAttacker = GetComponent<HeroAttacker>();
            doorSearcher = GetComponent<SecretDoorSearcher>();
            trapSearcher = GetComponent<TrapSearcher>();
            trapDisarmer = GetComponent<TrapDisarmer>();
            treasureSearcher = GetComponent<TreasureSearcher>();
            heroItemConsumer = GetComponent<HeroItemConsumer>();
            genieSpellCaster = GetComponent<SpellCasterGenie>();
            tempestSpellCaster = GetComponent<SpellCasterTempest>();
            swiftWindSpellCaster = GetComponent<SpellCasterSwiftWind>();
            healBodySpellCaster = GetComponent<SpellCasterHealBody>();
            rockSkinSpellCaster = GetComponent<SpellCasterRockSkin>();
            passThroughRockSpellCaster = GetComponent<SpellCasterPassThroughRock>();
            sleepSpellCaster = GetComponent<SpellCasterSleep>();
            waterOfHealingSpellCaster = GetComponent<SpellCasterWaterOfHealing>();
            veilOfMistSpellCaster = GetComponent<SpellCasterVeilOfMist>();
            ballOfFlameSpellCaster = GetComponent<SpellCasterBallOfFlame>();
            fireOfWrathSpellCaster = GetComponent<SpellCasterFireOfWrath>();
            courageSpellCaster = GetComponent<SpellCasterCourage>();
        }

        /// <summary>
        /// Read-only outside the class; the action methods below set it but start their work
        /// without reading it.
        /// </summary>
        public bool Busy
        {
            get { return _busy; }
        }

        /// <summary>
        /// Mirror's Client attribute marks this and the methods below as client-only.
        /// </summary>
        [Client]
        public void ClientSetIsBusy(bool busyState)
        {
            // Skipping unchanged values keeps the event edge-triggered: calling with true twice in
            // a row raises ClientBusyChanged once, not twice.
            if (_busy == busyState)
                return;

            _busy = busyState;
            ClientBusyChanged?.Invoke(this, _busy);
        }



        /// <summary>
        /// Read by RunMovement when a move starts, so the mode set before Move decides how a trap
        /// on the path is handled.
        /// </summary>
        public MoveToTrapMode MoveToTrapMode { get; private set; }

        /// <summary>
        /// Selection flag only; nothing in this class checks it before moving.
        /// </summary>
        public bool MovementActive { get; private set; }

        /// <summary>
        /// Stores the mode first, then refreshes the movement control so the refresh sees the new
        /// value.
        /// </summary>
        [Client]
        public void SetTrapApproachMode(MoveToTrapMode approachTrapMode)
        {
            MoveToTrapMode = approachTrapMode;

            // The control is looked up on each call rather than cached; if the object has none,
            // only the mode is stored.
            HeroMovementControl control = GetComponent<HeroMovementControl>();
            if (control != null)
            {
                control.ForceRefresh();
            }
        }

        [Client]
        public void SetMovementActive(bool isMovementSelected)
        {
            MovementActive = isMovementSelected;
        }



        /// <summary>
        /// Busy is set before the coroutine starts, so listeners see the hero as busy for the whole
        /// roll.
        /// </summary>
        [Client]
        public void RollMovement()
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunRollMovement());
        }

        /// <summary>
        /// Busy is cleared only after the dice roller's coroutine has finished.
        /// </summary>
        [Client]
        private IEnumerator RunRollMovement()
        {
            yield return heroDiceRoller.ClientRunRollMovement();
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Mutates the caller's queue: a leading entry equal to the hero's current tile is removed
        /// before the rest is handed to the mover.
        /// </summary>
        [Client]
        public void Move(Queue<Vector3Int> path)
        {
            // An empty path returns at once without touching Busy.
            if (path.Count == 0)
                return;

            // The hero's world position is rounded to the nearest grid cell so small float offsets
            // still match. Example: hero at (3.0, 0, 4.99) rounds to (3, 0, 5); a path of
            // (3,0,5),(4,0,5) loses its first step and only (4,0,5) is walked.
            if (path.Peek() == Vector3Int.RoundToInt(transform.position))
            {
                path.Dequeue();
            }

            // Checked again because a path holding only the current tile is empty after the
            // dequeue; nothing moves and Busy is not set.
            if (path.Count == 0)
                return;

            ClientSetIsBusy(true);
            StartCoroutine(RunMovement(path));
        }

        [Client]
        private IEnumerator RunMovement(Queue<Vector3Int> path)
        {
            // The two flags come from the current trap mode: the first is true only for JumpTrap
            // and the second only for DisarmTrap, so any other mode passes false for both.
            yield return characterMover.ClientMove(path, MoveToTrapMode == MoveToTrapMode.JumpTrap, MoveToTrapMode == MoveToTrapMode.DisarmTrap);
            ClientSetIsBusy(false);
        }



        /// <summary>
        /// Selection flag set by the UI; EndTurn resets it.
        /// </summary>
        public bool AttackSelected { get; private set; }

        [Client]
        public void SetAttackActive(bool isAttackSelected)
        {
            AttackSelected = isAttackSelected;
        }

        /// <summary>
        /// The enemy object is passed straight to the attacker; this class does not check it is an
        /// enemy or in range.
        /// </summary>
        [Client]
        public void AttackEnemy(GameObject enemy)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunAttackEnemy(enemy));
        }

        [Client]
        private IEnumerator RunAttackEnemy(GameObject enemy)
        {
            yield return heroAttacker.ClientAttackEnemy(enemy);
            ClientSetIsBusy(false);
        }



        /// <summary>
        /// Clears the attack, movement and spell selections before the turn manager runs, so none
        /// carries into the next turn; MoveToTrapMode and ActiveSpell are left as they were.
        /// </summary>
        [Client]
        public void EndTurn()
        {
            AttackSelected = false;
            MovementActive = false;
            CastSpellSelected = false;

            ClientSetIsBusy(true);
            StartCoroutine(RunEndTurn());
        }

        /// <summary>
        /// Busy stays set until the turn manager's end-of-turn coroutine has completed.
        /// </summary>
        [Client]
        private IEnumerator RunEndTurn()
        {
            yield return heroTurn.ClientRunEndTurn();
            ClientSetIsBusy(false);
        }



        /// <summary>
        /// Same busy-wrapped pattern as the other actions; the search itself runs in the secret
        /// door searcher.
        /// </summary>
        [Client]
        public void SearchForSecretDoors()
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunSearchForSecretDoors());
        }

        [Client]
        private IEnumerator RunSearchForSecretDoors()
        {
            yield return doorSearcher.SearchForSecretDoors();
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// The public name is singular while the coroutine it starts is plural; both run one trap
        /// search.
        /// </summary>
        [Client]
        public void SearchForTrap()
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunSearchForTraps());
        }

        [Client]
        private IEnumerator RunSearchForTraps()
        {
            yield return trapSearcher.SearchForTrap();
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Hands off to the trap disarmer's room-trap disarm, distinct from the on-path disarm
        /// chosen through MoveToTrapMode.
        /// </summary>
        [Client]
        public void DisarmRoomTrap()
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunDisarmRoomTraps());
        }

        [Client]
        private IEnumerator RunDisarmRoomTraps()
        {
            yield return trapDisarmer.DisarmRoomTrap();
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Delegates to the treasure searcher, wrapped in the same busy set and clear.
        /// </summary>
        [Client]
        public void SearchForTreasure()
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunSearchForTreasure());
        }

        [Client]
        private IEnumerator RunSearchForTreasure()
        {
            yield return treasureSearcher.SearchForTreasure();
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// This and the following consume methods all go through the one item consumer, each
        /// calling its own method on it.
        /// </summary>
        [Client]
        public void ConsumeElixirOfLife()
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunConsumeElixirOfLife());
        }

        [Client]
        private IEnumerator RunConsumeElixirOfLife()
        {
            yield return heroItemConsumer.ConsumeElixirOfLife();
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Busy is held until the ring's coroutine finishes.
        /// </summary>
        [Client]
        public void ConsumeRingOfReturn()
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunConsumeRingOfReturn());
        }

        [Client]
        private IEnumerator RunConsumeRingOfReturn()
        {
            yield return heroItemConsumer.ConsumeRingOfReturn();
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same wrapper around the item consumer.
        /// </summary>
        [Client]
        public void ConsumeStrengthPotion()
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunConsumeStrengthPotion());
        }

        [Client]
        private IEnumerator RunConsumeStrengthPotion()
        {
            yield return heroItemConsumer.ConsumeStrengthPotion();
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same wrapper around the item consumer.
        /// </summary>
        [Client]
        public void ConsumeDefensePotion()
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunConsumeDefensePotion());
        }

        [Client]
        private IEnumerator RunConsumeDefensePotion()
        {
            yield return heroItemConsumer.ConsumeDefensePotion();
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same wrapper around the item consumer.
        /// </summary>
        [Client]
        public void ConsumeHeroicBrewPotion()
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunConsumeHeroicBrewPotion());
        }

        [Client]
        private IEnumerator RunConsumeHeroicBrewPotion()
        {
            yield return heroItemConsumer.ConsumeHeroicBrewPotion();
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same wrapper around the item consumer.
        /// </summary>
        [Client]
        public void ConsumeSingleDieHealthPotion()
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunConsumeSingleDieHealthPotion());
        }

        [Client]
        private IEnumerator RunConsumeSingleDieHealthPotion()
        {
            yield return heroItemConsumer.ConsumeSingleDieHealthPotion();
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same wrapper around the item consumer.
        /// </summary>
        [Client]
        public void ConsumeHalfHealingPotion()
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunConsumeHalfHealingPotion());
        }

        [Client]
        private IEnumerator RunConsumeHalfHealingPotion()
        {
            yield return heroItemConsumer.ConsumeHalfHealingPotion();
            ClientSetIsBusy(false);
        }



        /// <summary>
        /// The door is passed as given to the door opener.
        /// </summary>
        [Client]
        public void OpenDoor(Door door)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunOpenDoor(door));
        }

        /// <summary>
        /// Public, unlike the other run coroutines; starting it directly skips the busy-set step in
        /// OpenDoor but still clears Busy at the end.
        /// </summary>
        [Client]
        public IEnumerator RunOpenDoor(Door door)
        {
            yield return heroDoorOpener.ClientOpenDoor(door);
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// True while the player has a spell chosen and is picking a target; reset by EndTurn.
        /// </summary>
        public bool CastSpellSelected { get; private set; }

        /// <summary>
        /// The card whose effect CastSpellOnObject switches on and whose item id is sent to the
        /// caster.
        /// </summary>
        public SpellCard ActiveSpell { get; private set; }

        /// <summary>
        /// UI reset hook supplied with the spell selection; it is kept after it runs, so a later
        /// cast invokes it again unless replaced.
        /// </summary>
        private Action clearSpellUICallback;

        /// <summary>
        /// All three values are overwritten together, so a call with false and null spell also
        /// replaces the stored callback.
        /// </summary>
        [Client]
        public void SetCastSpellActive(bool isCastSpellActive, SpellCard spell, Action clearSpellUICallback)
        {
            this.clearSpellUICallback = clearSpellUICallback;
            CastSpellSelected = isCastSpellActive;
            ActiveSpell = spell;
        }

        /// <summary>
        /// Runs the UI callback first, even when no spell is active, then dispatches on the active
        /// spell's effect.
        /// </summary>
        [Client]
        public void CastSpellOnObject(GameObject spellTarget)
        {
            if (clearSpellUICallback != null)
            {
                clearSpellUICallback();
            }

            // With no active spell the UI is still cleared, but no caster runs and Busy is not
            // set.
            if(ActiveSpell == null)
                return;

            // Each case maps one effect to its caster; an effect with no case here falls through
            // the switch and nothing is cast.
            switch (ActiveSpell.GetSpellEffect())
            {
                case SpellEffects.Genie:
                    CastSpellOnObjectGenie(spellTarget);
                    break;
                case SpellEffects.Tempest:
                    CastSpellOnObjectTempest(spellTarget);
                    break;
                case SpellEffects.SwiftWind:
                    CastSpellOnObjectSwiftWind(spellTarget);
                    break;
                case SpellEffects.HealBody:
                    CastSpellOnObjectHealBody(spellTarget);
                    break;
                case SpellEffects.RockSkin:
                    CastSpellOnObjectRockSkin(spellTarget);
                    break;
                case SpellEffects.PassThroughRock:
                    CastSpellOnObjectPassThroughRock(spellTarget);
                    break;
                case SpellEffects.Sleep:
                    CastSpellOnObjectSleep(spellTarget);
                    break;
                case SpellEffects.WaterOfHealing:
                    CastSpellOnObjectWaterOfHealing(spellTarget);
                    break;
                case SpellEffects.VeilOfMist:
                    CastSpellOnObjectVeilOfMist(spellTarget);
                    break;
                case SpellEffects.BallOfFlame:
                    CastSpellOnObjectBallOfFlame(spellTarget);
                    break;
                case SpellEffects.FireOfWrath:
                    CastSpellOnObjectFireOfWrath(spellTarget);
                    break;
                case SpellEffects.Courage:
                    CastSpellOnObjectCourage(spellTarget);
                    break;
            }
        }

        /// <summary>
        /// Each cast helper below follows one pattern: set busy, then start a coroutine that yields
        /// the caster's CastSpell with the target and the active spell's item id.
        /// </summary>
        [Client]
        private void CastSpellOnObjectCourage(GameObject spellTarget)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunCastSpellOnObjectCourage(spellTarget));
        }

        [Client]
        private IEnumerator RunCastSpellOnObjectCourage(GameObject spellTarget)
        {
            // The coroutine runs up to this yield inside StartCoroutine, so the item id is read in
            // the same call that starts the cast; changing ActiveSpell afterwards does not alter
            // it.
            yield return courageSpellCaster.CastSpell(spellTarget, ActiveSpell.GetItemId());
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same pattern, routed to the Fire of Wrath caster.
        /// </summary>
        [Client]
        private void CastSpellOnObjectFireOfWrath(GameObject spellTarget)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunCastSpellOnObjectFireOfWrath(spellTarget));
        }

        [Client]
        private IEnumerator RunCastSpellOnObjectFireOfWrath(GameObject spellTarget)
        {
            yield return fireOfWrathSpellCaster.CastSpell(spellTarget, ActiveSpell.GetItemId());
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same pattern, routed to the Ball of Flame caster.
        /// </summary>
        [Client]
        private void CastSpellOnObjectBallOfFlame(GameObject spellTarget)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunCastSpellOnObjectBallOfFlame(spellTarget));
        }

        [Client]
        private IEnumerator RunCastSpellOnObjectBallOfFlame(GameObject spellTarget)
        {
            yield return ballOfFlameSpellCaster.CastSpell(spellTarget, ActiveSpell.GetItemId());
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same pattern, routed to the Veil of Mist caster.
        /// </summary>
        [Client]
        private void CastSpellOnObjectVeilOfMist(GameObject spellTarget)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunCastSpellOnObjectVeilOfMist(spellTarget));
        }

        [Client]
        private IEnumerator RunCastSpellOnObjectVeilOfMist(GameObject spellTarget)
        {
            yield return veilOfMistSpellCaster.CastSpell(spellTarget, ActiveSpell.GetItemId());
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same pattern, routed to the Water of Healing caster.
        /// </summary>
        [Client]
        private void CastSpellOnObjectWaterOfHealing(GameObject spellTarget)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunCastSpellOnObjectWaterOfHealing(spellTarget));
        }

        [Client]
        private IEnumerator RunCastSpellOnObjectWaterOfHealing(GameObject spellTarget)
        {
            yield return waterOfHealingSpellCaster.CastSpell(spellTarget, ActiveSpell.GetItemId());
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same pattern, routed to the Sleep caster.
        /// </summary>
        [Client]
        private void CastSpellOnObjectSleep(GameObject spellTarget)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunCastSpellOnObjectSleep(spellTarget));
        }

        [Client]
        private IEnumerator RunCastSpellOnObjectSleep(GameObject spellTarget)
        {
            yield return sleepSpellCaster.CastSpell(spellTarget, ActiveSpell.GetItemId());
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same pattern, routed to the Pass Through Rock caster.
        /// </summary>
        [Client]
        private void CastSpellOnObjectPassThroughRock(GameObject spellTarget)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunCastSpellOnObjectPassThroughRock(spellTarget));
        }

        [Client]
        private IEnumerator RunCastSpellOnObjectPassThroughRock(GameObject spellTarget)
        {
            yield return passThroughRockSpellCaster.CastSpell(spellTarget, ActiveSpell.GetItemId());
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same pattern, routed to the Rock Skin caster.
        /// </summary>
        [Client]
        private void CastSpellOnObjectRockSkin(GameObject spellTarget)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunCastSpellOnObjectRockSkin(spellTarget));
        }

        [Client]
        private IEnumerator RunCastSpellOnObjectRockSkin(GameObject spellTarget)
        {
            yield return rockSkinSpellCaster.CastSpell(spellTarget, ActiveSpell.GetItemId());
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same pattern, routed to the Heal Body caster.
        /// </summary>
        [Client]
        private void CastSpellOnObjectHealBody(GameObject spellTarget)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunCastSpellOnObjectHealBody(spellTarget));
        }

        [Client]
        private IEnumerator RunCastSpellOnObjectHealBody(GameObject spellTarget)
        {
            yield return healBodySpellCaster.CastSpell(spellTarget, ActiveSpell.GetItemId());
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same pattern, routed to the Swift Wind caster.
        /// </summary>
        [Client]
        private void CastSpellOnObjectSwiftWind(GameObject spellTarget)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunCastSpellOnObjectSwiftWind(spellTarget));
        }

        [Client]
        private IEnumerator RunCastSpellOnObjectSwiftWind(GameObject spellTarget)
        {
            yield return swiftWindSpellCaster.CastSpell(spellTarget, ActiveSpell.GetItemId());
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same pattern, routed to the Tempest caster.
        /// </summary>
        [Client]
        private void CastSpellOnObjectTempest(GameObject spellTarget)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunCastSpellOnObjectTempest(spellTarget));
        }

        [Client]
        private IEnumerator RunCastSpellOnObjectTempest(GameObject spellTarget)
        {
            yield return tempestSpellCaster.CastSpell(spellTarget, ActiveSpell.GetItemId());
            ClientSetIsBusy(false);
        }

        /// <summary>
        /// Same pattern, routed to the Genie caster.
        /// </summary>
        [Client]
        private void CastSpellOnObjectGenie(GameObject spellTarget)
        {
            ClientSetIsBusy(true);
            StartCoroutine(RunCastSpellOnObjectGenie(spellTarget));
        }

        [Client]
        private IEnumerator RunCastSpellOnObjectGenie(GameObject spellTarget)
        {
            // Busy is cleared only after the Genie caster's coroutine completes, as with every
            // other caster above.
            yield return genieSpellCaster.CastSpell(spellTarget, ActiveSpell.GetItemId());
            ClientSetIsBusy(false);
        }


    }
}
