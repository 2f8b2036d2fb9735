/*
 * Drives a sword's lower emission color from glow triggers and from the hero's missing guard
 * stamina, then writes it through a property block to this renderer and every connected one.
 * AddTrigger and RemoveTrigger only flip an instance's Active flag. Update advances each
 * instance's fade value, blends its glow in, and drops instances that are inactive and fully
 * faded. Stamina below maximum pushes the color further toward a gradient. A block set through
 * SetBuff replaces the own block and forces a write every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SwordStamina : MonoBehaviour
{
    public MeshRenderer Renderer;

    public SolvaVo.FreeBlades.GameCharacter Hero;
    public Gradient EmissionGradient;
    public AnimationCurve EmissionPower;
    public SwordStamina[] Connected;
    /// <summary>
    /// Guard stamina seen the last time it was below maximum; a change forces the block to be
    /// rewritten.
    /// </summary>
    float LastStamina;

    private static int _LowerEmit = Shader.PropertyToID(SHADER_LOWEREMIT);
    public MaterialPropertyBlock MPB;
    private const string SHADER_LOWEREMIT = "_LowerEmit";
    public Color EmissionColor;
    
    /// <summary>
    /// The highest fade value among trigger instances this frame.
    /// </summary>
    float MatLerp;
    bool MatInstantiated;
    bool HasBuff;
    MaterialPropertyBlock BuffMPB;

    /// <summary>
    /// Triggers that already have an instance, so AddTrigger never creates a second instance for
    /// the same trigger.
    /// </summary>
    HashSet<SwordTrigger> ConnectedTriggers = new HashSet<SwordTrigger>();
    List<SwordTriggerInstance> SwordTriggerInstances = new List<SwordTriggerInstance>();

    /// <summary>
    /// Set on the first AddTrigger and never cleared, so Update keeps scanning the instance list
    /// from then on.
    /// </summary>
    bool HasSwordTriggers;
    void Start()
    {
        MPB = new MaterialPropertyBlock();
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame starts from the gradient's zero-end color, so blends from earlier frames do
        // not build up.
        EmissionColor = EmissionGradient.Evaluate(0f);

        //Update Triggers
        bool ShouldUpdate = false;
        MatLerp = 0;
        if (HasSwordTriggers)
        {
            bool Remove = false;

            // Instances apply in list order, each blending the running color toward its glow by
            // its own fade value, so later instances dominate where they overlap.
            foreach (var Trigger in SwordTriggerInstances)
            {
                //Should update
                ShouldUpdate = Trigger.UpdateTrigger(Time.deltaTime, ref Remove, ref EmissionColor) | ShouldUpdate;
                MatLerp = Mathf.Max(MatLerp, Trigger.Lerp);
            }


            if (Remove)
            {
                // i holds the count, and both i and j step back after RemoveAt, so the element
                // that moves into slot j is checked next.
                for (int i = SwordTriggerInstances.Count, j = 0; j < i; j++)
                {
                    //Remove triggers
                    if (!SwordTriggerInstances[j].Active && SwordTriggerInstances[j].Lerp <= 0f)
                    {
                        ConnectedTriggers.Remove(SwordTriggerInstances[j].Connected);
                        SwordTriggerInstances.RemoveAt(j);
                        j--; i--;
                    }
                }
            }
        }

        if (Hero.GuardStamina < Hero.GuardStamina_Max)
        {
            // This is the missing fraction of stamina; for example, 30 of 100 gives 0.7. The curve
            // value at that point is both the blend weight toward the gradient color and its
            // brightness factor, clamped to 1..1000.
            float lerp = 1 - (Hero.GuardStamina / Hero.GuardStamina_Max);

            ShouldUpdate = (LastStamina != Hero.GuardStamina) | ShouldUpdate;

            float emissionlerp = EmissionPower.Evaluate(lerp);
            EmissionColor = Color.Lerp(EmissionColor, EmissionGradient.Evaluate(lerp) * Mathf.Clamp(EmissionPower.Evaluate(lerp), 1f, 1000f), emissionlerp);

            LastStamina = Hero.GuardStamina;
        }

        // With a buff set, the buff block takes the color and is rewritten every frame even when
        // nothing changed.
        if (ShouldUpdate || HasBuff)
        {
            MaterialPropertyBlock Target = MPB;
            if (HasBuff)
            {
                Target = BuffMPB;
            }

            Target.SetColor(_LowerEmit, EmissionColor);
            Renderer.SetPropertyBlock(Target);
            for (int i = 0; i < Connected.Length; i++)
            {
                Connected[i].Renderer.SetPropertyBlock(Target);
            }
            MatInstantiated = true;
        }
        else
        {
            if (MatInstantiated && MatLerp < 0f)
            {
                MatInstantiated = false;
                Renderer.SetPropertyBlock(null);
                for (int i = 0; i < Connected.Length; i++)
                {
                    Connected[i].Renderer.SetPropertyBlock(null);
                }
            }
        }
    }

    /// <summary>
    /// Passing null turns the buff off, and Update goes back to MPB.
    /// </summary>
    public void SetBuff(MaterialPropertyBlock BuffMPB)
    {
        this.BuffMPB = BuffMPB;
        HasBuff = BuffMPB != null;
    }

    /// <summary>
    /// A known trigger is not added again; its existing instance is reactivated and fades back in
    /// from its current value.
    /// </summary>
    public void AddTrigger(SwordTrigger tgg)
    {
        if (!ConnectedTriggers.Contains(tgg))
        {
            ConnectedTriggers.Add(tgg);

            HasSwordTriggers = true;

            SwordTriggerInstances.Add(new SwordTriggerInstance(tgg));
        }
        else
        {
            //No duplicates
            foreach (var sti in SwordTriggerInstances)
            {
                if (sti.Connected == tgg)
                {
                    sti.Active = true;
                    return;
                }
            }
            
        }
    }

    /// <summary>
    /// Only marks the instance inactive. It then fades out over EndGlowTime, and Update removes it
    /// afterwards.
    /// </summary>
    public void RemoveTrigger(SwordTrigger tgg)
    {
        if (ConnectedTriggers.Contains(tgg))
        {
            foreach (var sti in SwordTriggerInstances)
            {
                if (sti.Connected == tgg)
                {
                    sti.Active = false;
                    return;
                }
            }
        }
    }

    class SwordTriggerInstance
    {
        public SwordTrigger Connected;
        public bool Active;
        public float Lerp;
        public SwordTriggerInstance(SwordTrigger tgg)
        {
            this.Connected = tgg;
            Active = true;
            Lerp = 0;
        }
        /// <summary>
        /// Moves Lerp toward 1 while active and toward 0 while inactive, blends the caller's color
        /// toward the trigger glow by Lerp, and returns whether Lerp moved this frame.
        /// </summary>
        public bool UpdateTrigger(float deltaTime, ref bool Remove, ref Color EmissionColor)
        {
            // In Unity, a destroyed trigger compares equal to null, so this raises Remove for the
            // caller's sweep.
            if (Connected == null)
            {
                Remove = true;
                return true;
            }

            bool ChangeRes = false;
            if (Active)
            {
                ChangeRes = Lerp < 1f;
                if (ChangeRes)
                {
                    // For example, BeginGlowTime 0.5 with 0.1 s frames adds 0.2 per frame and
                    // reaches 1 after five frames. Lerp may step past 1, and Color.Lerp clamps the
                    // weight.
                    Lerp = Lerp + deltaTime / Connected.BeginGlowTime;
                }

                EmissionColor = Color.Lerp(EmissionColor, Connected.SwordColorGlow, Lerp);
                Remove |= false;
            }
            else
            {

                ChangeRes = Lerp > 0;
                if (ChangeRes)
                {
                    // Falls by deltaTime / EndGlowTime per frame and may go below 0, which then
                    // meets the sweep's Lerp <= 0 test.
                    Lerp = Lerp - deltaTime / Connected.EndGlowTime;
                }

                EmissionColor = Color.Lerp(EmissionColor, Connected.SwordColorGlow, Lerp);
                // Any inactive instance below 1 requests the sweep, but only those at or below 0
                // are removed.
                Remove |= Lerp < 1f;
            }
            return ChangeRes;
        }
    }
}
