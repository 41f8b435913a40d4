/*
 * Moves a character cell by cell along a grid path on the server while the owning client waits.
 * ClientMove sets isBusy, sends the path through CmdMove and yields until the server's targeted
 * RpcEndIsBusy clears the flag. The server checks the path against the movement left this turn,
 * then ProcessMove walks it: ServerMoveActor interpolates each step and reports hero step events,
 * the static ServerMovementStepCompleted event fires, and the quest is asked whether entering the
 * cell ends the move. The busy flag is cleared on rejection and after a move by a character that
 * has no EnemyActor.
 */
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using com.ixvoto.menu.common;
using com.ixvoto.quest.common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class CharacterMover : NetworkBehaviour
    {
        /// <summary>
        /// Real-time pause in seconds between consecutive steps; it is skipped after the last cell
        /// of the path.
        /// </summary>
        [SerializeField]
        private float stepDwellTime = 0.25f;


        /// <summary>
        /// Seconds taken to slide across one cell; a value at or below Mathf.Epsilon makes each
        /// step an instant snap.
        /// </summary>
        [SerializeField]
        private float movementTime = 0.50f;

        [SerializeField]
        private AudioClip moveCharacterAudio;

        private SoundEffectPlayer soundEffectPlayer;
        /// <summary>
        /// Set by ClientMove and cleared only by RpcEndIsBusy, so ClientMove's wait ends only when
        /// the server sends that RPC.
        /// </summary>
        private bool isBusy = false;

        /// <summary>
        /// Static, so one subscriber hears every mover; raised on the server after each completed
        /// step.
        /// </summary>
        public static event Action<CharacterMover> ServerMovementStepCompleted;

        [ClientCallback]
        void Awake()
        {
            if (!NetworkClient.active)
            {
                return;
            }

            // The sound player is looked up on clients, where RpcMoveCharacterStarted plays the
            // move sound.
            soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();
        }

        public override void OnStartServer()
        {
        }

        public override void OnStopServer()
        {
        }

        public override void OnStartClient()
        {
        }

        public override void OnStopClient()
        {
        }

        public override void OnStartLocalPlayer()
        {
        }

        public override void OnStartAuthority()
        {
        }

        public override void OnStopAuthority()
        {
        }

        [Client]
        public IEnumerator ClientMove(Queue<Vector3Int> path)
        {
            isBusy = true;
            // The queue is sent as an array and rebuilt into a queue on the server in CmdMove.
            CmdMove(path.ToArray());

            yield return new WaitUntil(() => !isBusy);
        }

        [TargetRpc]
        private void RpcEndIsBusy()
        {
            isBusy = false;
        }

        [Command]
        private void CmdMove(Vector3Int[] path)
        {
            var remainingSteps = GetMovementRemainingTurnValidator.GetMovementStepsRemaining(gameObject);
            // A rejected path still sends RpcEndIsBusy, otherwise the client's ClientMove would
            // keep waiting.
            if (remainingSteps <= 0 || !GetMovementRemainingTurnValidator.IsPathWithinMovement(gameObject, path, remainingSteps))
            {
                // The character got into the command bus, but doesn't actually have moves remaining (or not this many).
                RpcEndIsBusy();
                return;
            }

            // A fresh queue is built from the received array, and ProcessMove consumes it by
            // dequeuing.
            StartCoroutine(ProcessMove(new Queue<Vector3Int>(path)));
        }

        [Server]
        public IEnumerator ProcessMove(Queue<Vector3Int> path)
        {
            var quest = FindObjectOfType<QuestBase>();
            Vector3Int lastDestination = new Vector3Int();
            while (path.Count > 0)
            {
                lastDestination = path.Dequeue();
                yield return StartCoroutine(ServerMoveActor(lastDestination));

                ServerMovementStepCompleted?.Invoke(this);

                if (path.Count > 0)
                {
                    yield return new WaitForSecondsRealtime(stepDwellTime);
                }

                // The quest check runs after the dwell, so a step that ends movement early still
                // waits stepDwellTime when cells remain; for example, with three cells and a stop
                // on the first, the hero moves, waits 0.25 s, then stops.
                if (quest.ActorEnteredCell(gameObject, lastDestination).Type == QuestBase.ActorEnterCellFeedbackType.EndMovement)
                {
                    break;
                }
            }

            // Characters with an EnemyActor get no RpcEndIsBusy from here; their wait is handled
            // elsewhere.
            if (GetComponent<EnemyActor>() == null)
            {
                RpcEndIsBusy();
            }
        }

        [Server]
        private IEnumerator ServerMoveActor(Vector3Int destination)
        {
            var time = 0f;
            var startPosition = transform.position;
            var endPosition = (Vector3)destination;

            // Turn to face the cell before sliding toward it.
            transform.LookAt(endPosition, Vector3.up);

            if (movementTime > Mathf.Epsilon)
            {
                RpcMoveCharacterStarted();
                // With movementTime 0.5 and 0.1 s frames, the lerp factor goes 0, 0.2, 0.4, 0.6,
                // 0.8, and the loop ends once time reaches 0.5.
                while (time < movementTime)
                {
                    transform.position = Vector3.Lerp(startPosition, endPosition, time / movementTime);
                    yield return new WaitForEndOfFrame();
                    time += Time.deltaTime;
                }
            }

            // Snaps to the exact cell, since the loop stops short of a lerp factor of 1.
            transform.position = endPosition;
            ReportHeroCellMoveEvent(startPosition, endPosition);
            yield break;
        }

        [Server]
        private void ReportHeroCellMoveEvent(Vector3 startPosition, Vector3 endPosition)
        {
            var heroActor = GetComponent<HeroActor>();
            if (heroActor == null)
            {
                return;
            }

            // Positions are rounded to integer cells so the collision tests can look up the
            // stairway at each end.
            var startCellPosition = Vector3Int.RoundToInt(startPosition);
            var endCellPosition = Vector3Int.RoundToInt(endPosition);

            bool fireMovementStepCompleted = true;
            // A step from one stairway cell to another is still reported, but with the fire flag
            // set to false.
            if (CollisionTest.CellContains(startCellPosition, "Stairway") &&
                CollisionTest.CellContains(endCellPosition, "Stairway"))
            {
                fireMovementStepCompleted = false;
            }

            MovementStepCompletedEventCreator.MovementStep(gameObject, fireMovementStepCompleted);

        }

        //
        // Animations/Presentation
        //

        #region Rpc Methods

        [ClientRpc]
        void RpcMoveCharacterStarted()
        {
            soundEffectPlayer.PlayAudio(moveCharacterAudio);
        }

        #endregion
    }
}
