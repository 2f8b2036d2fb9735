/*
 * Caps the frame rate by sleeping the main thread in LateUpdate until 1/frameRate seconds of real
 * time have passed since the previous LateUpdate finished.
 */
using System.Threading;
using UnityEngine;

public class FPSCap : MonoBehaviour {
    public int frameRate = 30;
    private float oldTime;
    private float theDeltaTime;
    private float curTime;
    private float timeTaken;

	void Start () {
        theDeltaTime = 1.0f / frameRate;
        oldTime = Time.realtimeSinceStartup;
    }

    void LateUpdate() {
        // Adjust to overal framerate / 'sleep'
        curTime = Time.realtimeSinceStartup;
        timeTaken = curTime - oldTime;
        if (timeTaken < theDeltaTime) {
            // At frameRate 30, a 0.010 s frame sleeps (int)23.3 = 23 ms.
            Thread.Sleep((int)(1000 * (theDeltaTime - timeTaken))); // sec => ms
        }

        oldTime = Time.realtimeSinceStartup;
    }
}
