/*
 * Chooses which attack to play from a button press, the buttons already pressed in the current
 * combo and the player's state. ComboSequences lists button sequences with state flags.
 * GetNextCombo and NextIsCombo look for a sequence whose opening buttons match the buffer and
 * whose next step uses the pressed button, and GetFirstCombo picks a sequence to start from.
 * CompareComboTypes must approve the player's state for each candidate step, and step ids become
 * indices in AttacksKonfig.Attacks through a linear UnicalId search.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ComboConfig : MonoBehaviour
{
	/// <summary>
	/// Order matters: in each search the first matching sequence wins.
	/// </summary>
	public ComboSequence[] ComboSequences;

    public AttacksConfig AttacksKonfig;

    public bool LogCombos = false;

    public string[] Buttons;
    public Color[] ButtonColors;
    public const int BUTTON_ID_HORIZONTAL_DIRECTION = 0;
    public const int BUTTON_ID_VERTICAL_UP = 1;
    public const int BUTTON_ID_DIAGONAL_DOWN = 2;
    public const int BUTTON_ID_DIAGONAL_UP = 3;
    public const int BUTTON_ID_SPINNING = 4;
    public const int BUTTON_ID_AIR_HORIZONTAL_DIRECTION = 5;
    public const int BUTTON_ID_AIR_VERTICAL_UP = 6;
    public const int BUTTON_ID_AIR_DIAGONAL_DOWN = 7;
    public const int BUTTON_ID_AIR_DIAGONAL_UP = 8;
    public const int BUTTON_ID_AIR_SPINNING = 9;
    public const int BUTTON_ID_AIR_DOWN = 10;
    public const int BUTTON_ID_SPECIAL_1 = 11;
    public const int BUTTON_ID_SPECIAL_2 = 12;
    public const int BUTTON_ID_SPECIAL_3 = 13;
    public const int BUTTON_ID_SHOULDER_L = 14;
    public const int BUTTON_ID_SHOULDER_R = 15;
    public const int BUTTON_ID_HEAVY_ATTACK_HORIZONTAL_DIRECTION = 16;
    public const int BUTTON_ID_HEAVY_ATTACK_VERTICAL_UP = 17;
    public const int BUTTON_ID_HEAVY_ATTACK_DOWN = 18;
    /// <summary>
    /// One more than the highest button id above.
    /// </summary>
    public const int BUTTON_ID_MAX = 19;


    [Serializable]
	public class ComboAttack
	{
		public int Id;
		public int ButtonId;
		public float MinTimePause;
        public bool NeedPreviousHit;
        public bool Used;


        /// <summary>
        /// Builds a newline-separated listing of the fields.
        /// </summary>
        public string Text()
        {
            string ret = "";
            ret += "Id: "+Id.ToString() + "\n";
            ret += "ButtonId: " + ButtonId.ToString() + "\n";
            ret += "MinTimePause: " + MinTimePause.ToString() + "\n";
            ret += "NeedPreviousHit: " + NeedPreviousHit.ToString() + "\n";
            ret += "Used: " + Used.ToString() + "\n";
            return ret;
        }
	}

	/// <summary>
	/// CompareComboTypes checks these sequence-level state flags against the player's ComboType;
	/// Combos holds the steps in press order.
	/// </summary>
	[Serializable]
	public class ComboSequence
	{
		public string Name;
        public bool Stand;
        public bool Move;
        public bool Run;
        public bool Guard;
        public int ParryFinisher;
        public bool Air;

        public bool NoWeapon;

		public ComboAttack[] Combos;

    }

    /// <summary>
    /// Snapshot of the player's state passed into each search; timePause and Hit are compared with
    /// a step's MinTimePause and NeedPreviousHit.
    /// </summary>
    [Serializable]
    public class ComboType
    {
        public bool Stand;
        public bool Move;
        public bool Run;
        public bool Guard;
        public int ParryFinisher;
        public bool Air;

        public float timePause;
        public bool Hit;

        public bool NoWeapon;

        public string Text()
        {
            string ret = "";
            ret += "Stand: " + Stand.ToString() + "\n";
            ret += "Move: " + Move.ToString() + "\n";
            ret += "Run: " + Run.ToString() + "\n";
            ret += "Guard: " + Guard.ToString() + "\n";
            ret += "ParryFinisher: " + ParryFinisher + "\n";
            ret += "Air: " + Air.ToString() + "\n";
            ret += "timePause: " + timePause + "\n";
            ret += "Hit: " + Hit.ToString() + "\n";
            ret += "NoWeapon: " + NoWeapon.ToString() + "\n";

            return ret;
        }
    }






    #region Configuration

    /// <summary>
    /// Linear search by UnicalId. When nothing matches it returns 0, the first attack's index,
    /// rather than -1.
    /// </summary>
    public int GetAttackId(int uniqueid)
    {
        for (int i = 0, iMax = AttacksKonfig.Attacks.Length; i < iMax; i++)
        {
            if (AttacksKonfig.Attacks[i].UnicalId == uniqueid) return i;
        }


        return 0;        
    }

    #endregion

    #region Actions

    //return Combo.Id
    public int GetNextCombo(List<ComboAttack> ComboBufor, int buttonId, ComboType PlayerState, int probableStartComboId)
    {
        // Returns an index into AttacksKonfig.Attacks, or -1 from GetFirstCombo. An empty buffer
        // or a negative probableStartComboId goes straight to GetFirstCombo. Otherwise sequences
        // are scanned from probableStartComboId, and if none continues the buffer, the press is
        // treated as the start of a new combo.
        int ComboBuforCount = ComboBufor.Count;
        if(ComboBuforCount==0 || probableStartComboId<0)
        {
            return GetFirstCombo(buttonId, PlayerState);
        }

        int ComboSequencesCount = ComboSequences.Length;
        int ComboCount;
        int ComboButtonId;

        // Only the buffer's first button is compared before the inner loop; the loop checks the
        // rest.
        int Ccombo0 = ComboBufor[0].ButtonId;

        for (int s = probableStartComboId; s < ComboSequencesCount; s++)
        {
            ComboCount = ComboSequences[s].Combos.Length;
            // Only sequences longer than the buffer can have a next step. Example: buffer buttons
            // [0, 0], press 1, sequence buttons [0, 0, 1]. Steps 0 and 1 match the buffer and step
            // 2 matches the press, so CompareComboTypes(s, 2) decides and the attack index for
            // Combos[2].Id is returned.
            if (ComboBuforCount < ComboCount)
            {
                ComboButtonId = ComboSequences[s].Combos[0].ButtonId;
                if(ComboButtonId != Ccombo0)
                {
                    continue;
                }
                for (int i = 1; i < ComboCount; i++)
                {
                    ComboButtonId = ComboSequences[s].Combos[i].ButtonId;                    
                    // Reached when i equals the buffer length, at the step that would follow; the
                    // steps before it are compared with the buffer below.
                    if (ComboBuforCount <= i) {
                        if (ComboButtonId != buttonId) break;
                        if (CompareComboTypes(s, i, PlayerState))
                        {
                            return GetAttackId(ComboSequences[s].Combos[ComboBuforCount].Id);
                        }
                        break;
                    }

                    if (ComboButtonId != ComboBufor[i].ButtonId)
                    {
                        break;
                    }
                }
            }
        }
        return GetFirstCombo(buttonId, PlayerState);
    }



    //return Sequence.Id
    public int NextIsCombo(List<ComboAttack> ComboBufor, int buttonId, ComboType PlayerState)
    {
        // Uses the same matching as GetNextCombo but always starts from the first sequence. It
        // returns the matching sequence's index or -1, and has no fallback to a new combo.
        int ComboBuforCount = ComboBufor.Count;
        if (ComboBuforCount == 0)
        {
            return -1;
        }

        int ComboSequencesCount = ComboSequences.Length;
        int ComboCount;
        int ComboButtonId;

        int Ccombo0 = ComboBufor[0].ButtonId;

        for (int s = 0; s < ComboSequencesCount; s++)
        {
            ComboCount = ComboSequences[s].Combos.Length;
            if (ComboBuforCount < ComboCount)
            {
                ComboButtonId = ComboSequences[s].Combos[0].ButtonId;
                if (ComboButtonId != Ccombo0)
                {
                    continue;
                }
                for (int i = 1; i < ComboCount; i++)
                {
                    ComboButtonId = ComboSequences[s].Combos[i].ButtonId;
                    if (ComboBuforCount <= i) {
                        if (ComboButtonId != buttonId) break;
                        if (CompareComboTypes(s, i, PlayerState))
                        {
                            return s;
                        }
                        break;
                    }

                    if (ComboButtonId != ComboBufor[i].ButtonId)
                    {
                        break;
                    }
                }
            }
        }
        return -1;
    }


    /// <summary>
    /// The step's MinTimePause and NeedPreviousHit and the sequence's NoWeapon are hard
    /// requirements; after those, one shared state flag is enough. ParryFinisher matches only when
    /// the player's value is above 0 and equals the sequence's. Example: a player who is both
    /// standing and guarding passes a sequence that has Guard set, even if its Stand is not set.
    /// </summary>
    private bool CompareComboTypes(int s, int i, ComboType PlayerState)
    {
        if (PlayerState.timePause < ComboSequences[s].Combos[i].MinTimePause)
        {
            return false;
        }
        if (!PlayerState.Hit && ComboSequences[s].Combos[i].NeedPreviousHit)
        {
            return false;
        }
        if (PlayerState.NoWeapon != ComboSequences[s].NoWeapon)
        {
            return false;
        }

        if (PlayerState.Stand && ComboSequences[s].Stand)
        {
            return true;
        }
        if (PlayerState.Move && ComboSequences[s].Move)
        {
            return true;
        }
        if (PlayerState.Run && ComboSequences[s].Run)
        {
            return true;
        }
        if (PlayerState.Guard && ComboSequences[s].Guard)
        {
            return true;
        }
        if (PlayerState.ParryFinisher > 0 && PlayerState.ParryFinisher == ComboSequences[s].ParryFinisher)
        {
            return true;
        }
        if (PlayerState.Air && ComboSequences[s].Air)
        {
            return true;
        }

        return false;
    }


    //return Combo.Id
    public int GetFirstCombo(int buttonId, ComboType PlayerState)
    {
        // Scans the sequences in order, skips empty ones, and returns the attack index of the
        // first whose opening step uses buttonId and passes CompareComboTypes for step 0, or -1 if
        // none does.
        int ComboSequencesCount = ComboSequences.Length;        

        for (int s = 0; s < ComboSequencesCount; s++)
        {
            if (ComboSequences[s].Combos.Length > 0 && ComboSequences[s].Combos[0].ButtonId == buttonId)
            {
                if (CompareComboTypes(s, 0, PlayerState))
                {
                    return GetAttackId(ComboSequences[s].Combos[0].Id);
                }
            }
        }
        return -1;
    }
    #endregion
}
