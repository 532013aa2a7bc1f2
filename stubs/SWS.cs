// Stand-in for Simple Waypoint System (SWS), the path movers: no path geometry, each mover keeps whether it moves or is paused.
using System.Collections;
using UnityEngine;

namespace SWS {
    public class splineMove : MonoBehaviour {
        public bool IsMoving { get; private set; }
        public bool IsPaused { get; private set; }

        public void StartMove()
        {
            IsMoving = true;
            IsPaused = false;
        }

        /// <summary>
        /// Stops the mover; where seconds is above 0 it goes on again after them.
        /// </summary>
        public void Pause(float seconds = 0f)
        {
            IsPaused = true;
            if (seconds > 0f) {
                StartCoroutine(ResumeAfter(seconds));
            }
        }

        public void Resume()
        {
            IsPaused = false;
        }

        private IEnumerator ResumeAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Resume();
        }
    }

    public class bezierMove : MonoBehaviour {
        public bool IsMoving { get; private set; }

        public void StartMove()
        {
            IsMoving = true;
        }
    }

    public class MoveAnimator : MonoBehaviour {
        public enum MovementType {
            splineMove,
            bezierMove,
            navMove
        }
    }
}
