/*
 * Moves a networked character along a path one cell at a time. The owning client calls ClientMove,
 * which sends the path to the server through CmdMove and then waits until the server clears the
 * busy flag with RpcEndIsBusy. The server checks the remaining movement, may raise a trap-approach
 * event, and then ProcessMove walks the path. For each step it tells clients to focus the camera,
 * tweens the move in ServerMoveActor, raises ServerMovementStepCompleted and asks the quest what
 * entering the cell triggers. Hero steps are reported to turn management, but a step from one
 * stairway cell to another does not advance the scheduler.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.quest.common;
using com.ixvoto.menu.common;
using com.ixvoto.gameplay.combat;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.map;

namespace com.ixvoto.gameplay.movement
{
    public class CharacterMover : NetworkBehaviour
    {
        [Tooltip("Amount of time to dwell at a given cell before moving on to the next cell in the path")]
        [SerializeField] private float stepDwellTime = 0.25f;
        [Tooltip("Amount of time to allow to pass for each step in hero movement")]
        [SerializeField] private float movementTime = 0.5f;
        [Tooltip("Audio clip to play for a single character move")]
        [SerializeField] private AudioClip moveCharacterAudio;
        /// <summary>
        /// Found in Awake only on clients, because of ClientCallback, and used only by
        /// RpcMoveCharacterStarted, which also runs on clients.
        /// </summary>
        private SoundEffectPlayer soundEffectPlayer;
        /// <summary>
        /// A client side indicator that movement is in-progress - only applies for the controlling player
        /// </summary>
        private bool clientMovementInProgress;

        /// <summary>
        /// Raised on the server after each tweened step, before the dwell pause and before the
        /// quest reacts to the entered cell.
        /// </summary>
        public static event System.Action<CharacterMover> ServerMovementStepCompleted;

        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        [ClientCallback]
        private void Awake()
        {
            soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();
        }

        [Client]
        public IEnumerator ClientMove(Queue<Vector3Int> path, bool jumpingTrap, bool disarmingTrap)
        {
            // Set before the command is sent so the WaitUntil below does not end at once; only
            // RpcEndIsBusy clears it.
            clientMovementInProgress = true;
            CmdMove(path.ToArray(), jumpingTrap, disarmingTrap);

            yield return new WaitUntil(() => !clientMovementInProgress);
        }

        [TargetRpc]
        private void RpcEndIsBusy()
        {
            clientMovementInProgress = false;
        }

        [Command]
        private void CmdMove(Vector3Int[] path, bool jumpingTrap, bool disarmingTrap)
        {
            // Movement is checked on the server. A rejected path still sends RpcEndIsBusy, so the
            // client's ClientMove ends without any movement.
            var stepsRemaining = GetMovementRemainingTurnValidator.GetMovementStepsRemaining(this.gameObject);
            if (stepsRemaining <= 0 || !GetMovementRemainingTurnValidator.IsPathWithinMovement(gameObject, path, stepsRemaining))
            {
                // do not allow player to change target cell if they have no movement remaining, or to go beyond it
                RpcEndIsBusy();
                return;
            }
            if(jumpingTrap || disarmingTrap){
                // The last cell of the path is passed as the trap cell, with the same jump and
                // disarm flags the client sent.
                ApproachingTrapEventCreator.ApproachTrap(this.gameObject , path[path.Length - 1] , jumpingTrap , disarmingTrap);
            }
            StartCoroutine(ProcessMove(new Queue<Vector3Int>(path)));
        }

        [Server]
        public IEnumerator ProcessMove(Queue<Vector3Int> path)
        {
            // The quest is looked up once per move and asked about every cell that is entered.
            var quest = FindObjectOfType<QuestBase>();
            while(path.Count > 0)
                {
                var destination = path.Dequeue();
                // A path entry equal to the actor's current rounded cell, such as the starting
                // cell, gets no camera move, tween, event or quest check.
                if(destination == Vector3Int.RoundToInt(gameObject.transform.position))
                {
                    continue;
                }
                RpcFocusCamera(destination);
                yield return StartCoroutine(ServerMoveActor(destination));
                ServerMovementStepCompleted?.Invoke(this);
                if(path.Count > 0)
                {
                    // The pause happens only between steps, not after the last one. It uses real
                    // time, so Time.timeScale does not change it.
                    yield return new WaitForSecondsRealtime(stepDwellTime);
                }
                // The quest's optional coroutine runs to the end before the next step. An
                // EndMovement result drops the rest of the path.
                var enteredCellFeedback = quest.ActorEnteredCell(gameObject , destination);
                if(enteredCellFeedback.Method != null)
                {
                    yield return StartCoroutine(enteredCellFeedback.Method(gameObject , destination));
                }
                if(enteredCellFeedback.Type == QuestBase.ActorEnterCellFeedbackType.EndMovement)
                {
                    break;
                }
            }
            // Only non-enemy actors send RpcEndIsBusy. As a TargetRpc, it goes to the connection
            // that owns this object.
            if(GetComponent<EnemyActor>() == null)
            {
                RpcEndIsBusy();
            }
        }

        [ClientRpc]
        public void RpcFocusCamera(Vector3 position)
        {
            CameraController cameraController = FindObjectOfType<CameraController>();
            if (cameraController != null)
            {
                StartCoroutine(cameraController.MoveCameraFocusTo(position));
            }
        }

         [Server]
        private IEnumerator ServerMoveActor(Vector3Int destination)
        {
            // t adds up frame time and is used as the Lerp fraction t/movementTime. For example,
            // with movementTime 0.5 and t at 0.25, the character is halfway.
            float t = 0;
            Vector3 start = transform.position;
            Vector3 end = destination;

            // Always rotate the character to face the direction of travel
            transform.LookAt(end, Vector3.up);

            // With movementTime at or near zero, there is no tween and no move sound, and the
            // character jumps straight to the cell.
            if (movementTime > Mathf.Epsilon)
            {
                RpcMoveCharacterStarted();
                while (t < movementTime)
                {
                    // interpolate new position
                    transform.position = Vector3.Lerp(start, end, t / movementTime);

                    yield return new WaitForEndOfFrame();

                    t += Time.deltaTime; // movement
                }
            }

            

            // The loop stops once t reaches movementTime, and its last Lerp used a fraction below
            // 1, so this line puts the character exactly on the cell.
            transform.position = end;
            
            ReportHeroCellMoveEvent(start, end);
        }

        [Server]
        private void ReportHeroCellMoveEvent(Vector3 startPosition, Vector3 endPosition)
        {
            if (GetComponent<HeroActor>() == null) return;

            var advanceScheduler = true;
            // Both the start cell and the end cell must hold a Stairway for the step to leave the
            // scheduler unadvanced.
            if (CollisionTest.CellContains(Vector3Int.RoundToInt(startPosition), "Stairway")
                && CollisionTest.CellContains(Vector3Int.RoundToInt(endPosition), "Stairway"))
            {
                advanceScheduler = false;
            }

            MovementStepCompletedEventCreator.MovementStep(this.gameObject, advanceScheduler);
        }

        [ClientRpc]
        private void RpcMoveCharacterStarted()
        {
            soundEffectPlayer.PlayAudio(moveCharacterAudio);
        }
    }
}
