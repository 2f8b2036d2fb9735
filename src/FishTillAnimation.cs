/*
 * Swims a set of fish back and forth along local Z inside a looping range, each at its own fixed
 * speed and direction. Start records each fish's start position, direction, random seed and
 * depth-based speed factor. LateUpdate then moves the fish, sets X and yaw from curves keyed on Z,
 * and wraps Z between the bounds.
 */
using UnityEngine;

public class FishTillAnimation : MonoBehaviour
{
    public Transform[] fishes;
    public Vector2 MoveSpeed;
    public Vector2 MoveSpeedLeft;
    public AnimationCurve DepthAnimationPosX;
    public AnimationCurve DepthAnimationRotY;

    public AnimationCurve DepthToSpeed;
    public Vector2 Bounds;
    Vector3[] startPositions;
    bool[] moveLeft;
    float[] seed;
    float[] speedMultiply;

    void Start()
    {
        startPositions = new Vector3[fishes.Length];
        moveLeft = new bool[fishes.Length];
        seed = new float[fishes.Length];
        speedMultiply = new float[fishes.Length];
        for (int i = 0; i < fishes.Length; i++)
        {
            startPositions[i] = fishes[i].localPosition;
            // Direction is fixed at start, so a fish that first faces toward negative Z keeps
            // moving that way.
            moveLeft[i] = fishes[i].forward.z < 0;
            // This per-fish value picks a speed between the two ends of MoveSpeed or
            // MoveSpeedLeft; for example, seed 0.5 with the range (1, 3) gives 2.
            seed[i] = Random.Range(0f, 1f);
            // The factor is read from the curve at the start X, so fish placed at different depths
            // move at different rates.
            speedMultiply[i] = DepthToSpeed.Evaluate(startPositions[i].x);
        }
    }


    void LateUpdate()
    {
        for (int i = 0; i < fishes.Length; i++)
        {
            Vector3 pos = fishes[i].localPosition;
            if (moveLeft[i])
            {
                pos.z -= Time.deltaTime * Mathf.Lerp(MoveSpeedLeft.x, MoveSpeedLeft.y, seed[i]) * speedMultiply[i];

                pos.x = startPositions[i].x + DepthAnimationPosX.Evaluate(pos.z);
                // Fish moving left get a 180 degree turn on top of the curve's yaw.
                fishes[i].localRotation = Quaternion.Euler(Vector3.up * (180 + DepthAnimationRotY.Evaluate(pos.z)));
            }
            else
            {
                pos.z += Time.deltaTime * Mathf.Lerp(MoveSpeed.x, MoveSpeed.y, seed[i]) * speedMultiply[i];

                pos.x = startPositions[i].x + DepthAnimationPosX.Evaluate(pos.z);
                fishes[i].localRotation = Quaternion.Euler(Vector3.up * (DepthAnimationRotY.Evaluate(pos.z)));
            }

            // Z wraps by whole range widths; with Bounds (-10, 10), a fish at z 10.5 moves to
            // -9.5.
            if (pos.z < Bounds.x)
            {
                while(pos.z < Bounds.x)
                {
                    pos.z += (Bounds.y - Bounds.x);
                }
            }
            else if (pos.z > Bounds.y)
            {
                while (pos.z > Bounds.y)
                {
                    pos.z -= (Bounds.y - Bounds.x);
                }
            }
            fishes[i].localPosition = pos;
        }
    }
}
