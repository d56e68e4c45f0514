using System.Collections.Generic;
using UnityEngine;

namespace GaldaRix.GameObjects.Components.Maps.Spawner
{
    /// <summary>
    /// A route made of this object's child nodes, in their order: enemies spawn at the first and
    /// then loop through the rest (with no rest they stay at the first), so a route needs a node.
    /// </summary>
    public class SimpleRouteNodes : MonoBehaviour
    {
        /// <summary>
        /// The world positions of the child nodes, in order.
        /// </summary>
        public List<Vector3> GetPoints()
        {
            var points = new List<Vector3>();
            for (int i = 0; i < transform.childCount; i++)
            {
                points.Add(transform.GetChild(i).position);
            }
            return points;
        }
    }
}
