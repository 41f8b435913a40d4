/*
 * Moves a camera rig over the board: held keys pan, rotate and zoom it, a two-finger pinch zooms
 * it, and at the start of each local player's turn it glides to the hero. The component's own
 * transform is the rig that pans and rotates, while zoom moves Camera.main along its view axis, so
 * the zoom limits are distances between the two transforms. OnEnable registers HandleKeyboard with
 * an InputProcessor and subscribes to TurnManager.ClientTurnStarted, and OnDisable undoes both.
 * Panning or keyboard zoom cancels a running glide.
 */
using System.Collections;
using UnityEngine;
using com.ixvoto.gameplay.turnmanagement;

namespace com.ixvoto.gameplay
{
    public class CameraController : MonoBehaviour
    {
        #region instance variables

        /// <summary>
        /// Units per second for panning and for keyboard zoom, scaled by Time.deltaTime each frame.
        /// </summary>
        [SerializeField] private float movementSpeed = 1f;

        /// <summary>
        /// Seconds MoveCameraFocusTo takes to glide from its start to its target.
        /// </summary>
        [SerializeField] private float totalTimeToScroll = 3f;

        [SerializeField] private float rotateSpeed = 10f;

        /// <summary>
        /// Multiplier that turns the change in pixel distance between two touches into camera
        /// travel.
        /// </summary>
        [SerializeField] private float pinchZoomSpeed = 0.01f;

        #endregion instance variables


        #region Mono Behaviors

        private void OnEnable()
        {
            // The handler is registered only if an InputProcessor exists when this component is
            // enabled; without one, keyboard control stays off.
            var inputProcessor = FindObjectOfType<InputProcessor>();
            if (inputProcessor != null)
            {
                inputProcessor.AddKeyboardHandler(100, HandleKeyboard);
            }

            //  subscribe to turn manager event
            TurnManager.ClientTurnStarted += TurnManager_ClientTurnStarted;
            
        }


        private void OnDisable()
        {
            // Looks the processor up again instead of keeping a reference, so if none is found the
            // handler is not removed.
            var inputProcessor = FindObjectOfType<InputProcessor>();
            if (inputProcessor != null)
            {
                inputProcessor.RemoveKeyboardHandler(HandleKeyboard);
            }

            //  unsubscribe
            TurnManager.ClientTurnStarted -= TurnManager_ClientTurnStarted;
        }


        private void Update()
        {
            PinchToZoom();
        }

        #endregion Mono Behaviors

        #region pinch zoom

        /// <summary>
        /// Compares the distance between two touches this frame with their distance last frame,
        /// where each previous position is position minus deltaPosition. Example: touches 200 px
        /// apart now and 180 px before give deltaMagDiff 20, which moves the camera 20 × 0.01 ×
        /// deltaTime along its forward axis.
        /// </summary>
        private void PinchToZoom()
        {
            if(Input.touchCount == 2)
            {
                var touchZero = Input.GetTouch(0);
                var touchOne = Input.GetTouch(1);

                var touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                var touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                var prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                var touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                var deltaMagDiff = touchDeltaMag - prevTouchDeltaMag;

                // Pinching in gives a negative diff and backs the camera off, but only while it is
                // nearer than 10 units to the rig; spreading moves it in only while it is farther
                // than 1.5. Both checks use the distance before the move.
                if(deltaMagDiff < 0 && Vector3.Distance(transform.position, Camera.main.transform.position) < 10f)
                {
                    Camera.main.transform.Translate(0f, 0f, deltaMagDiff * pinchZoomSpeed * Time.deltaTime);

                }
                if(deltaMagDiff > 0 && Vector3.Distance(transform.position, Camera.main.transform.position) > 1.5f)
                {
                    Camera.main.transform.Translate(0f, 0f, deltaMagDiff * pinchZoomSpeed * Time.deltaTime);
                }
            }
        }

        #endregion pinch zoom

        #region event handling

        /// <summary>
        /// Starts a glide only on the local player's turn and only when a hero object exists; a
        /// glide already running is not stopped here.
        /// </summary>
        private void TurnManager_ClientTurnStarted(TurnManager.GameTurn obj)
        {
            //  check for null, and center game board on local hero
            if(obj.IsPlayerTurn && obj.HeroGameObject != null)
            {
                StartCoroutine(MoveCameraFocusTo(obj.HeroGameObject.transform.position));
            }
        }

        #endregion event handling

        #region rotation and movement logic

        /// <summary>
        /// Moves the rig in a straight line from where it is when started to the target flattened
        /// to y = 0 over totalTimeToScroll seconds. Example: with 3 s, start (0,0,0) and target
        /// (6,2,9), after 1.5 s the rig is at (3,0,4.5). It must be run with StartCoroutine.
        /// </summary>
        public IEnumerator MoveCameraFocusTo(Vector3 targetPosition)
        {
            var startPosition = transform.position;
            targetPosition.y = 0f;
            var timePassed = 0f;
            do
            {                
                transform.position = Vector3.Lerp(startPosition, targetPosition, timePassed / totalTimeToScroll);
                // Time is added after the wait, so the first frame sets t = 0 and leaves the rig
                // at its start.
                yield return new WaitForEndOfFrame();
                timePassed += Time.deltaTime;
            } while(timePassed < totalTimeToScroll);
            // The last frame inside the loop has t below 1, so this assignment lands exactly on
            // the target.
            transform.position = targetPosition;
        }

        private bool HandleKeyboard()
        {
            bool handled = false;
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
            {
                MoveForward();
                handled = true;
            }
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                MoveLeft();
                handled = true;
            }
            if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
            {
                MoveDown();
                handled = true;
            }
            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                MoveRight();
                handled = true;
            }
            // Q moves the camera toward the rig while it is farther than 1.5 units, and E backs it
            // away while it is nearer than 10, the same limits the pinch uses.
            if (Input.GetKey(KeyCode.Q))
            {
                if (Vector3.Distance(transform.position, Camera.main.transform.position) > 1.5f)
                {
                    Camera.main.transform.Translate(0f, 0f, movementSpeed * Time.deltaTime);
                }
                handled = true;
            }
            if (Input.GetKey(KeyCode.E))
            {
                if (Vector3.Distance(transform.position, Camera.main.transform.position) < 10f)
                {
                    Camera.main.transform.Translate(0f, 0f, -movementSpeed * Time.deltaTime);                }
                handled = true;
            }
            // Rotation keys leave handled false, so rotating neither reports the input as used nor
            // cancels a glide.
            if (Input.GetKey(KeyCode.Z))
            {
               RotateRight();
            }
            if (Input.GetKey(KeyCode.C))
            {
                RotateLeft();
            }
            // Runs on every call, even when no key is held, to keep the rig inside the board
            // rectangle after panning.
            ClampPosition();
            if(handled)
            {
                
                // Stops a running MoveCameraFocusTo so the glide does not undo manual panning;
                // this stops every coroutine on this component.
                StopAllCoroutines();
            }
            return handled;
        }

        public void RotateLeft()
        {
            transform.RotateAroundLocal(Vector3.up, Time.deltaTime * -rotateSpeed);
        }

        public void RotateRight()
        {
            transform.RotateAroundLocal(Vector3.up, Time.deltaTime * rotateSpeed);
        }

        public void MoveRight()
        {
            // Translate without a Space argument works in local space, so panning follows the
            // rig's current rotation.
            transform.Translate(new Vector3(1f, 0f, 0f) * movementSpeed * Time.deltaTime);
        }

        public void MoveDown()
        {
            transform.Translate(new Vector3(0f, 0f, -1f) * movementSpeed * Time.deltaTime);
        }

        public void MoveLeft()
        {
            transform.Translate(new Vector3(-1f, 0f, 0f) * movementSpeed * Time.deltaTime);
        }

        public void MoveForward()
        {
            transform.Translate(new Vector3(0f, 0f, 1f) * movementSpeed * Time.deltaTime);
        }

        /// <summary>
        /// Clamps x to [-1, 26] and z to [-1, 19] in world space by translating back by the
        /// overshoot, leaving y unchanged. Example: x = 27.5 gives a shift of -1.5 and lands on 26.
        /// </summary>
        private void ClampPosition()
        {
            var xMin = -1f;
            var xMax = 26f;
            if (transform.position.x < xMin)
            {
                transform.Translate(xMin - transform.position.x, 0f, 0f, Space.World);
            }
            if (transform.position.x > xMax)
            {
                transform.Translate(xMax - transform.position.x, 0f, 0f, Space.World);
            }

            var zMin = -1f;
            var zMax = 19f;
            if (transform.position.z < zMin)
            {
                transform.Translate(0f, 0f, zMin - transform.position.z, Space.World);
            }
            if (transform.position.z > zMax)
            {
                transform.Translate(0f, 0f, zMax - transform.position.z, Space.World);
            }
        }

        #endregion rotation and movement logic
    }
}
