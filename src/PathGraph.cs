using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Node links are held as object references at runtime but serialized as list indices, since
/// Unity's serializer cannot keep shared references between plain classes.
/// </summary>
public class PathGraph : MonoBehaviour, ISerializationCallbackReceiver {

    [Serializable]
    public class Connection {
        [NonSerialized]
        public Node target;
        [HideInInspector]
        public int _index;
        /// <summary> Curve tangent control point, determines the shape of the curve </summary>
        public Vector3 startTangent;
        /// <summary> Curve tangent control point, determines the shape of the curve </summary>
        public Vector3 endTangent;
    }

    [Serializable]
    public class Node {
        public GameObject gameObject;
        public List<Connection> connections = new List<Connection>();
    }

    [HideInInspector]
    public List<Node> nodes = new List<Node>();

    /// <summary> Used to instantiate new nodes </summary>
    public GameObject nodeType;

    /// <summary> Default node from where the graph travel begins, also can be modified by path traveller components </summary>
    [NonSerialized]
    public Node start;
    
    [HideInInspector]
    private int startIndex;

    public void OnBeforeSerialize() {
        foreach (var node in nodes) {
            foreach (var conn in node.connections) {
                // A target that is not in the list stores -1 here, which will throw on the next
                // deserialize.
                conn._index = nodes.IndexOf(conn.target);
            }
        }
        // The start node is stored by index; a missing or removed start falls back to the first
        // node.
        if (start != null && nodes.Contains(start)) {
            startIndex = nodes.IndexOf(start);
            if (startIndex == -1) startIndex = 0;
        } else {
            startIndex = 0;
        }
    }

    public void OnAfterDeserialize() {
        foreach (var node in nodes) {
            foreach (var conn in node.connections) {
                // Rebuilds references from indices, so indices must stay valid for the current
                // node order.
                conn.target = nodes[conn._index];
            }
        }
        // An empty list leaves start unset instead of throwing.
        if (startIndex < nodes.Count) {
            start = nodes[startIndex];
        }
    }

    /// <summary> Given a world position, return the Node instance nearest to it </summary>
    public Node NearestTo(Vector3 position) {
        float minDist = float.PositiveInfinity;
        Node nearest = null;
        foreach (var node in nodes) {
            float d = (node.gameObject.transform.position - position).magnitude;
            if (d < minDist) {
                nearest = node;
                minDist = d;
            }
        }
        return nearest;
    }

    /// <summary>
    /// Find all possible paths to a given destination, 
    /// any connection made from an outgoing node to another node is considered
    /// until reach the required destination.
    /// </summary>
    /// <param name="goal"> Destination </param>
    /// <param name="current"> Required</param>
    /// <param name="visited"> Internal use, passing one already visited node is enough </param>
    /// <param name="result"> List where every path is added </param>
    public void PathTo(Node goal, Node current, List<Node> visited, List<List<Node>> result) {
        // Each branch gets its own copy of visited, so cycles are cut per path while other
        // branches may still pass through the same node.
        if (!visited.Contains(current)) {
            visited.Add(current);
            int firstPath = result.Count;
            if (current == goal) {
                List<Node> newPath = new List<Node>();
                newPath.Add(goal);
                result.Add(newPath);
            } else {
                foreach (var conn in current.connections) {
                    // Paths are built backwards: the goal is placed first, then each caller
                    // prepends itself.
                    PathTo(goal, conn.target, new List<Node>(visited), result);
                }
                // Prepends current to the paths found from here whose head is one of its targets;
                // paths found through other branches are left alone.
                foreach (var conn in current.connections) {
                    foreach (var path in result.Skip(firstPath)) {
                        if (path[0] == conn.target) path.Insert(0, current);
                    }
                }
            }
        }
    }

    /// <summary> Get a point in the curve </summary>
    /// <remarks> Given 0 as t, p0 is returned. Given 1 as t, p3 is returned </remarks>
    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {

        // t outside 0..1 is clamped, so the curve never extrapolates past its end points.
        t = Mathf.Clamp01(t);
        float OneMinusT = 1f - t;
        return
            OneMinusT * OneMinusT * OneMinusT * p0 +
            3f * OneMinusT * OneMinusT * t * p1 +
            3f * OneMinusT * t * t * p2 +
            t * t * t * p3;
    }

    /// <summary> Get the first derivative of the curve </summary>
    public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
        t = Mathf.Clamp01(t);
        float OneMinusT = 1f - t;
        // Derivative of the cubic Bezier; at t = 0 it equals 3 * (p1 - p0).
        return
            3f * OneMinusT * OneMinusT * (p1 - p0) +
            6f * OneMinusT * t * (p2 - p1) +
            3f * t * t * (p3 - p2);
    }

}
