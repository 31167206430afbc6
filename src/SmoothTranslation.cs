/*
 * Moves the transform from its current position to a target over a fixed time, driven by Update.
 * An optional start delay and end callback are supported. Each MoveTo call replaces any move in
 * progress.
 */
using UnityEngine;

public class SmoothTranslation : MonoBehaviour {
    public delegate void OnMoveEnded();
    private bool running;
    private Vector3 startPos;
    private Vector3 targetPos;
    private float elapsedTime;
    private float duration;
    /// <summary>
    /// Public, so other code can see whether a delayed move has begun.
    /// </summary>
    public bool started;
    private float timeToStart;
    private OnMoveEnded onMoveEnded;

    private void Update() {
        if (running) {
            elapsedTime += Time.deltaTime;
            // When not yet started, elapsedTime counts the delay. Once started, it counts the move
            // itself.
            if (started) {
                // Past the duration the position snaps to the target and the callback runs. A
                // duration of zero finishes on the first started Update.
                if (elapsedTime > duration) {
                    transform.position = targetPos;
                    running = false;
                    if (onMoveEnded != null) {
                        onMoveEnded();
                    }
                } else {
                    transform.position = Vector3.LerpUnclamped(startPos, targetPos, elapsedTime / duration);
                }
                
            } else {
                // The start position is taken again when the delay ends, so any motion during the
                // delay is kept. elapsedTime restarts at zero for the move.
                if (elapsedTime >= timeToStart) {
                    startPos = transform.position;
                    elapsedTime = 0;
                    started = true;
                }
            }
        }
    }

    public void MoveTo(Vector3 position, float time) {
        startPos = transform.position;
        targetPos = position;
        running = true;
        duration = time;
        elapsedTime = 0;
        onMoveEnded = null;
        started = true;
    }

    /// <summary>
    /// For example, MoveTo(p, 0.5f, 1f) waits 1 s, then spends 0.5 s moving from wherever the
    /// object is at that moment.
    /// </summary>
    public void MoveTo(Vector3 position, float time, float startDelay) {
        startPos = transform.position;
        targetPos = position;
        running = true;
        duration = time;
        elapsedTime = 0;
        onMoveEnded = null;
        started = false;
        timeToStart = startDelay;
    }

    public void MoveTo(Vector3 position, float time, OnMoveEnded onMoveEnded) {
        startPos = transform.position;
        targetPos = position;
        running = true;
        duration = time;
        elapsedTime = 0;
        // Only this overload keeps a callback. The others clear it.
        this.onMoveEnded = onMoveEnded;
    }
}
