using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint {

    /// <summary>
    /// Keeps a looping list of patrol points and the index of the one being headed to.
    /// </summary>
    public class PatrolModule : MonoBehaviour {

        #region Fields

        /// <summary>
        /// Determines whether or not the patrol path should be visualized
        /// </summary>
        public bool visualizePatrolPath = true;

        /// <summary>
        /// The minimum distance each generated node will be from the
        /// previous generated node
        /// </summary>
        public float minDistance = 5.0f;

        /// <summary>
        /// The maximum distance each generated node will be from the
        /// previous generated node
        /// </summary>
        public float maxDistance = 15.0f;

        /// <summary>
        /// The amount of nodes this patrol path will have (not including the first node)
        /// </summary>
        public int patrolNodeCount = 3;

        private bool isInitialized;
        public bool IsInitialized {
            get { return isInitialized; }
        }

        private List<Vector3> destinations;

        private int currentDestinationIndex;
        public int CurrentDestinationIndex {
            get { return currentDestinationIndex; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the current destination object
        /// </summary>
        public Vector3 CurrentDestination {
            // Throws if Initialize never ran or the list is empty.
            get { return destinations[currentDestinationIndex]; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null array leaves the module uninitialized. An empty array still marks it initialized,
        /// but with no points CurrentDestination would throw.
        /// </summary>
        public void Initialize(params Vector3[] destinations) {
            if (destinations == null) {
                return;
            }
            this.destinations = new List<Vector3>(destinations);
            this.currentDestinationIndex = 0;

            isInitialized = true;
        }

        /// <summary>
        /// Returns the next destination position
        /// </summary>
        /// <returns></returns>
        public Vector3 GetNewDestination() {
            // Wraps to 0 after the last point, so with 3 points the index runs 0,1,2,0.
            currentDestinationIndex++;

            if (currentDestinationIndex >= destinations.Count) {
                currentDestinationIndex = 0;
            }

            return CurrentDestination;
        }

        public void AddDestination(Vector3 pos) {
            // Throws before Initialize because the list is still null.
            destinations.Add(pos);
        }

        public void ReplaceCurrentDestination(Vector3 pos) {
            destinations[currentDestinationIndex] = pos;
        }

        /// <summary>
        /// Visualizes the patrol path selection area in the game view
        /// </summary>
        void OnDrawGizmos() {

            if (visualizePatrolPath && Application.isPlaying && destinations != null && destinations.Count >= 1) {
                for (var i = 0; i < destinations.Count; i++) {
                    // The current point is drawn bright, the first point blue, and the others
                    // dimmed; the current colour wins when the current point is the first one.
                    if (i == currentDestinationIndex) {
                        Gizmos.color = Color.yellow;
                    } else if (i == 0) {
                        Gizmos.color = Color.blue;
                    } else {
                        Gizmos.color = Color.yellow / 2;
                    }

                    Gizmos.DrawSphere(destinations[i], 0.5f);

                    Gizmos.color = Color.yellow;

                    int lastIndex = i - 1;

                    // The first point is joined to the last, which draws the patrol as a closed
                    // loop.
                    if (lastIndex < 0) {
                        lastIndex = destinations.Count - 1;
                    }

                    Gizmos.DrawLine(destinations[i], destinations[lastIndex]);

                }
            }

        }

        #endregion

    }

}
