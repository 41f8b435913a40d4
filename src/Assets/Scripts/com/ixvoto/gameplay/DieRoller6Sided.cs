using System;
using UnityEngine;

namespace com.ixvoto.gameplay
{
    /// <summary>
    /// This class contains the logic to roll 
    /// a 6 sided dice.  Because of the tight coupling 
    /// between what is displayed in game and what the
    /// rules expect, it was decided that all functionality
    /// to roll a die, animate the die, and set the correct
    /// display upon ending the roll would be handled at the 
    /// level of the die object itself instead of traditional
    /// implementation methods where the display is handled
    /// separately from the game logic.  Because this is more
    /// of a hard combat system, this decision should be fine.
    /// </summary>
    public class DieRoller6Sided : MonoBehaviour
    {
        /// <summary>
        /// Degrees per second about each axis while rolling. At 1000 and a 0.02 second frame, that
        /// is 20 degrees per axis per frame.
        /// </summary>
        [SerializeField]
        private float upRotation = 1000f;

        [SerializeField]
        private float rightRotation = 1000f;

        [SerializeField]
        private float forwardRotation = 1000f;

        /// <summary>
        /// Boolean flag indicating
        /// if the die is currently rolling.
        /// </summary>
        private bool isRolling;

        private void Update()
        {
            if (!isRolling) return;
            UpdateRotationRolling();
        }

        private void UpdateRotationRolling()
        {
            // Scaling by Time.deltaTime keeps spin speed independent of frame rate. The three
            // rotations do not commute, so reordering them changes the tumble.
            transform.Rotate(Vector3.up, upRotation * Time.deltaTime);
            transform.Rotate(Vector3.right, rightRotation * Time.deltaTime);
            transform.Rotate(Vector3.forward, forwardRotation * Time.deltaTime);
        }

        /// <summary>
        /// Only starts the spin animation. The result is decided by the value later passed to
        /// StopDie.
        /// </summary>
        public void StartRolling()
        {
            isRolling = true;
        }

        /// <summary>
        /// Stops the die from rolling.  Outcome is a integer
        /// value 1 - 6 since this is a 6-sided die.  The dice
        /// sides are mapped like this:
        /// 
        ///   * 1: X, 2 X, 3: E S
        ///   * 2: W, 3: E, N, S
        ///   * 3: W, 4 X, 3: E N
        ///   * 4: N, 3 X: S
        ///   * 5: W, 2: E
        ///   * 6: D
        /// 
        /// </summary>
        /// <param name="outcome">
        /// <see cref="int"/> value between 1 and 6
        /// inclusive.
        /// </param>
        public void StopDie(int outcome)
        {
            // Cleared before setting the pose so Update stops rotating and cannot move the die off
            // its final orientation.
            isRolling = false;
            // An outcome outside 1 to 6 matches no case: the die stops wherever the spin left it.
            switch (outcome)
            {
                case 1:
                    // The two fixed angles give this outcome's resting orientation, and the random
                    // angle varies the final pose between rolls of the same outcome.
                    transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(0, 360f), 90 ,270);
                    break;
                case 2:
                    transform.localRotation = Quaternion.Euler(0f, 180f, UnityEngine.Random.Range(0, 360f));
                    break;
                case 3:
                    transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(0, 360f), 270, 0f);
                    break;
                case 4:
                    transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(0, 360f), 90f, 0f);
                    break;
                case 5:
                    transform.localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360f));
                    break;
                case 6:
                    transform.localRotation = Quaternion.Euler(UnityEngine.Random.Range(0, 360f), 90f, 90f);
                    break;
            }
        }
    }
}
