/*
 * Moves a lift down each frame, easing its speed up to MoveSpeed and keeping a chain animation in
 * step with it. Once the lift reaches LoopBegin, and unless CanContinue is set, it is held there
 * and the environment scrolls up instead. Tiles in EnviroLoops are moved down one loop length as
 * they pass, so the shaft keeps going. Move is wound back by MoveClamp_Value from time to time to
 * keep positions small. OnEnable resets this state, so re-enabling starts the descent again from
 * zero speed.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades.Environment
{
    public class Lift : MonoBehaviour
    {
        private static int ANIMSPEED = Animator.StringToHash("AnimSpeed");

        public Transform LiftTransform;
        public bool Active = false;
        public bool CanContinue = false;

        public float MoveSpeed;
        public float AccelerationSpeed;
        public float DeaccelerationSpeed;

        public Vector3 StartPos;
        public float EndPos;
        
        public float LoopBegin;
        public float LoopTileOffset;
        public float LoopLength;
        public float UnloadBegin;

        public float MoveClamp;
        public float MoveClamp_Value;
        public int MoveClamp_Steps;

        public Transform Enviro;
        public Transform[] EnviroLoops;
        public Transform EnviroBegin;

        public Animator Chains;
        float CurrentSpeed;

        /// <summary>
        /// Total distance travelled since enable; it drives both the lift height and the
        /// environment scroll.
        /// </summary>
        float Move;
        /// <summary>
        /// Highest tile index already recycled; it starts at -1 so tile 0 is shifted on the first
        /// looping frame.
        /// </summary>
        int CurrentLoopStep;

        bool beginUnloaded;

        void OnEnable()
        {
            CurrentSpeed = 0f;
            Move = 0f;
            beginUnloaded = false;
            CurrentLoopStep = -1;
            if (Chains)
            {
                Chains.SetFloat(ANIMSPEED, CurrentSpeed/MoveSpeed);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Frame time is capped at 0.3 s so a long hitch cannot jump the lift far in one step.
            float deltatime = Mathf.Clamp(Time.deltaTime, 0f, 0.3f);

            //ACCELERATION
            if (CurrentSpeed < MoveSpeed)
            {
                CurrentSpeed = Mathf.Clamp(CurrentSpeed + AccelerationSpeed * deltatime, 0f, MoveSpeed);
                if (Chains)
                {
                    Chains.SetFloat(ANIMSPEED, CurrentSpeed/MoveSpeed);
                }
            }

            //MOVEMENT
            if (CurrentSpeed > 0f)
            {
                Vector3 pos = LiftTransform.position;

                if (pos.y > EndPos)
                {
                    Move += CurrentSpeed * deltatime;

                    float mv = StartPos.y - Move;

                    if (mv < LoopBegin && !CanContinue)
                    {
                        mv = LoopBegin;

                        float enviromv = Move + LoopBegin;

                        // Tile size is LoopLength split evenly across the tiles; e.g. LoopLength
                        // 30 with 3 tiles gives 10, so enviromv plus offset of 25 yields index 2.
                        int index = Mathf.FloorToInt((enviromv + LoopTileOffset) /
                            (LoopLength / EnviroLoops.Length));

                        // At most one tile is recycled per frame, since the step only advances by
                        // one.
                        if (index > CurrentLoopStep)
                        {
                            int shIndex = index % EnviroLoops.Length;
                            EnviroLoops[shIndex].transform.localPosition += Vector3.down * LoopLength;

                            CurrentLoopStep++;
                        }

                        Enviro.localPosition = Vector3.up * enviromv;
                        
                        pos.y = LoopBegin;
                        LiftTransform.position = pos;

                        // Enviro goes down and each tile goes up by the same amount, and the
                        // computed tile index drops by MoveClamp_Value over tile size, so
                        // MoveClamp_Steps has to equal that for recycling to stay in step.
                        if (Move > MoveClamp)
                        {
                            Move -= MoveClamp_Value;
                            CurrentLoopStep -= MoveClamp_Steps;

                            Enviro.localPosition -= Vector3.up * MoveClamp_Value;
                            for (int i = 0; i < EnviroLoops.Length; i++)
                            {
                                EnviroLoops[i].localPosition += Vector3.up * MoveClamp_Value;
                            }
                        }
                    }
                    else
                    {
                        pos.y = mv;
                        LiftTransform.position = pos;
                    }
                }
                else
                {
                    // At or below EndPos the lift is snapped to EndPos and Move stops growing.
                    if (pos.y != EndPos)
                    {
                        pos.y = EndPos;

                        LiftTransform.position = pos;
                    }
                }

                // EnviroBegin is hidden once, the first time Move reaches UnloadBegin.
                if (!beginUnloaded && Move >= UnloadBegin)
                {
                    EnviroBegin.gameObject.SetActive(false);
                    beginUnloaded = true;
                }
            }
        }        
    }
}
