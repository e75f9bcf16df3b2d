using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LINK system object.
/// </summary>
public class LinkSystemObject : MonoBehaviour {
    private static LinkSystemObject theObject;

    private Queue<Action> m_postActions = new Queue<Action>();

    /// <summary>
    /// Initialize system.
    /// </summary>
    public static void Initialize() {
        // Skipped outside play mode, so no GameObject is left behind in the editor scene.
        if (!Application.isPlaying) {
            return;
        }

        // The name check stops a second object from being made; theObject is only set when this
        // method creates the object.
        if (GameObject.Find("LinkWrapper") != null) {
            return;
        }

        GameObject o = new GameObject("LinkWrapper");
        o.AddComponent<LinkSystemObject>();
        theObject = o.GetComponent<LinkSystemObject>();
    }

    /// <summary>
    /// Return system object.
    /// </summary>
    /// <returns>System object.</returns>
    public static LinkSystemObject Instance() {
        return theObject;
    }

    /// <summary>
    /// Call on each update event.
    /// </summary>
    private void Update() {
        // Drains the queue on the main thread. The queue is locked on both sides, since background
        // threads enqueue.
        while (true) {
            Action a;
            lock (m_postActions) {
                if (m_postActions.Count == 0) {
                    break;
                }
                a = m_postActions.Dequeue();
            }
            // An action that throws stops the drain, and the rest wait for the next frame.
            a();
        }
    }

    /// <summary>
    /// Post action ussually for callback to main thread.
    /// </summary>
    /// <param name="action">Action.</param>
    public void PostAction(Action action) {
        // Called from worker threads so that callbacks run later inside Update.
        lock (m_postActions) {
            m_postActions.Enqueue(action);
        }
    }
}
