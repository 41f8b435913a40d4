/*
 * Tracks one special treasure spot: whether it is searched, and whether an optional trap is
 * discovered, triggered or disarmed. Quest code supplies the handler coroutines. The CanHandle
 * methods decide whether an action is allowed right now, and the Process methods update the flags
 * and then run the matching handler on Quest. Searching for traps must come before disarming.
 * Searching for treasure while the trap is armed sets it off instead of giving treasure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.quest.common;
using com.ixvoto.gameplay.traps;
using com.ixvoto.gameplay;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.quest {
    public class QuestRoomSpecialTreasure {

        public QuestBase Quest { get; set; }
        public bool TreasureTrapped { get; set; }

        /// <summary>
        /// When true, a search is accepted again after the first one.
        /// </summary>
        public bool UnlimitedSearchHandler { get; set; }
        public Func<GameObject, IEnumerator> TreasureSearchHandler { get; set; }
        public Func<GameObject, IEnumerator> TreasureSearchAndTriggerTrapHandler { get; set; }
        public Func<GameObject, IEnumerator> TreasureSearchForTrapsHandler { get; set; }
        public Func<GameObject, IEnumerator> TreasureDisarmSuccessfulHandler { get; set; }
        public Func<GameObject, IEnumerator> TreasureDisarmFailedHandler { get; set; }

        /// <summary>
        /// These flags are only set, never cleared. Once the trap is triggered or disarmed, no trap
        /// action is offered again.
        /// </summary>
        private bool trapHasBeenDiscovered;
        private bool trapHasBeenTriggered;
        private bool trapHasBeenDisarmed;
        private bool hasBeenSearched;

        public bool AllowTreasureCardFallback { get; set; } = true;

        [Server]
        public bool CanHandleSearchForTreasure(GameObject hero) {
            // The first search is always accepted, whatever the trap state.
            if (!this.hasBeenSearched) {
                return true;
            }
            if (this.UnlimitedSearchHandler) {
                return true;
            }
            return false;
        }

        [Server]
        public bool CanHandleSearchForTraps(GameObject hero) {
            // Earlier discovery does not block this, so the trap can be searched for repeatedly
            // until it is disarmed or triggered.
            if (!this.TreasureTrapped) {
                return false;
            }
            if (this.trapHasBeenDisarmed) {
                return false;
            }
            if (this.trapHasBeenTriggered) {
                return false;
            }
            return true;
        }

        [Server]
        public bool CanHandleDisarmFurnitureTraps(GameObject hero) {
            if (!this.TreasureTrapped) {
                return false;
            }
            // Disarming is offered only after ProcessSearchForTraps has marked the trap
            // discovered.
            if (!this.trapHasBeenDiscovered) {
                return false;
            }
            if (this.trapHasBeenDisarmed) {
                return false;
            }
            if (this.trapHasBeenTriggered) {
                return false;
            }
            return true;
        }

        #region Treasure Search Handling
        [Server]
        public IEnumerator ProcessSearchForTreasure(GameObject hero) {
            this.hasBeenSearched = true;
            // An armed trap takes the place of the treasure: TreasureSearchHandler is skipped. If
            // UnlimitedSearchHandler is set, a later search finds trapHasBeenTriggered true and
            // reaches TreasureSearchHandler.
            if (this.TreasureTrapped && !this.trapHasBeenDisarmed && !this.trapHasBeenTriggered) {
                this.trapHasBeenTriggered = true;
                if (this.TreasureSearchAndTriggerTrapHandler != null) {
                    // Yielding the Coroutine from Quest.StartCoroutine makes this method wait
                    // until the handler finishes, so Quest must be set.
                    yield return Quest.StartCoroutine(this.TreasureSearchAndTriggerTrapHandler(hero));
                }
                yield break;
            }
            if (this.TreasureSearchHandler != null) {
                yield return Quest.StartCoroutine(this.TreasureSearchHandler(hero));
            }
        }

        [Server]
        public IEnumerator ProcessSearchForTraps(GameObject hero) {
            this.trapHasBeenDiscovered = true;
            if (this.TreasureSearchForTrapsHandler != null) {
                yield return Quest.StartCoroutine(this.TreasureSearchForTrapsHandler(hero));
            }
        }

        #endregion

        public IEnumerator ProcessDisarmFurnitureTrap(GameObject hero) {
            HeroActor heroActor = hero.GetComponent<HeroActor>();
            if (heroActor == null) {
                yield break;
            }
            // If either component is missing, the method ends without changing any flag, so
            // disarming stays available.
            DisarmTrapUiProxy trapProxy = hero.GetComponent<DisarmTrapUiProxy>();
            if (trapProxy == null) {
                yield break;
            }
            yield return Quest.StartCoroutine(trapProxy.ServerStartDisarmTrap(hero));

            CombatDie.Faces lastFace = trapProxy.GetLastRoll();
            bool trapTriggered = false;
            // A Dwarf sets the trap off only on BlackShield and any other hero only on Skull. So a
            // Dwarf rolling Skull disarms it, and another hero rolling BlackShield disarms it too.
            if (heroActor.HeroType == HeroType.Dwarf) {
                trapTriggered = lastFace == CombatDie.Faces.BlackShield;
            } else {
                trapTriggered = lastFace == CombatDie.Faces.Skull;
            }

            // Exactly one of these becomes true. Either way, both trap CanHandle checks close.
            this.trapHasBeenDisarmed = !trapTriggered;
            this.trapHasBeenTriggered = trapTriggered;

            if (trapTriggered) {
                // A missing handler is skipped, but the flags set above still stand.
                if (this.TreasureDisarmFailedHandler != null) {
                    yield return Quest.StartCoroutine(this.TreasureDisarmFailedHandler(hero));
                }
            } else {
                if (this.TreasureDisarmSuccessfulHandler != null) {
                    yield return Quest.StartCoroutine(this.TreasureDisarmSuccessfulHandler(hero));
                }
            }
        }
    }
}
