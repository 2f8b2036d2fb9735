/*
 * Keeps a priority-sorted list of Buff objects. DoUpdate ticks every buff and drops the finished
 * ones. Add first offers a new buff to the existing entries for merging, and appends it only if
 * none accepts it. The list is sorted with Buff.CompareTo after changes, so higher-priority buffs
 * come first. The damage methods return fixed values and do not consult the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class BuffCollection
    {
        private List<Buff> buffList;

        public BuffCollection()
        {
            buffList = new List<Buff>();
        }

        public void DoUpdate(float _time)
        {
            bool sort = false;
            // Iterates backwards so that RemoveAt does not shift elements that have not been
            // visited yet.
            for (int i = buffList.Count -1; i >= 0; i--)
            {
                buffList[i].DoUpdate(_time);
                if (buffList[i].Finished)
                {
                    sort = true;
                    buffList.RemoveAt(i);
                }
            }

            if (sort)
                Sort();
        }

        private void Sort()
        {
            if (buffList.Count > 1)
                buffList.Sort();
        }

        public bool Add(Buff _buff)
        {
            // Scans from the end. The first buff whose AddBuff accepts the new one absorbs it, and
            // the new buff itself is not stored.
            for (int i = buffList.Count - 1; i >= 0; i--)
            {
                if (buffList[i].AddBuff(_buff))
                {
                    Sort();
                    return true;
                }
            }

            buffList.Add(_buff);
            Sort();
            // Both paths return true, so the result never signals a rejection.
            return true;
        }

        public float AddDamage(float _damage, IBuffTarget _damageDealer)
        {
            return _damage;
        }

        public float GetCutDamage(float _damage)
        {
            return _damage;
        }

        public float GetHealthDamage(float _damage, IBuffTarget _damageDealer)
        {
            return 0;
        }

        public override string ToString()
        {
            string text = "";

            // An empty collection yields an empty string, with no header line.
            if (buffList.Count > 0)
            {
                text += "Buffs (" + buffList.Count + ")\n";

                for (int i = 0; i < buffList.Count; i++)
                {
                    text += buffList[i].ToString() + "\n";
                }
            }

            return text;
        }
    }
}
