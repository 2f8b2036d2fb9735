/*
 * Drives several hazards as one unit by forwarding state changes and attack start or stop commands
 * to each member. On first use it builds the list from the serialized hazards array, keeping only
 * entries that implement IHazardGroup, in their original order. Every command then loops over that
 * list. IsInState is true only when all members report the state, so an empty group reports true.
 */
using UnityEngine;


namespace SolvaVo.FreeBlades
{
    public class HazardGroup : MonoBehaviour
    {
        /// <summary>
        /// Hazardy w danej grupie
        /// </summary>
        [SerializeField]
        [Tooltip("Hazardy w danej grupie")]
        private Hazard[] hazards = new Hazard[0];

        /// <summary>
        /// Hazardy w danej grupie
        /// </summary>
        [SerializeField]
        [Tooltip("Hazardy w danej grupie")]
        private IHazardGroup[] ihazards = new IHazardGroup[0];

        /// <summary>
        /// The list is built only once. Members added to hazards after the first call are not
        /// picked up, and any serialized contents of ihazards are replaced.
        /// </summary>
        private bool initialized = false;

        private void Initialize()
        {
            if(!initialized)
            {
                // Built once from the hazards array. Entries that do not implement IHazardGroup
                // are left out here.
                System.Array.Resize(ref ihazards, hazards.Length);
                int count = 0;
                // With hazards [A, B, C] where B does not implement IHazardGroup, the array ends
                // as [A, C] after being trimmed to a count of 2. Null entries are skipped the same
                // way.
                for(int i = 0, j = hazards.Length; i < j; i ++)
                {
                    IHazardGroup ihazard = hazards[i] as IHazardGroup;
                    if(ihazard != null)
                    {
                        ihazards[count++] = ihazard;
                    }
                }
                System.Array.Resize(ref ihazards, count);

                initialized = true;
            }
        }

        public void GoToState(Hazard.State state)
        {
            Initialize();

            foreach(IHazardGroup ihazard in ihazards)
            {
                ihazard.GoToState(state);
            }
        }

        public void SynchronizeGoToState(Hazard.State state)
        {
            Initialize();

            foreach (IHazardGroup ihazard in ihazards)
            {
                ihazard.SynchronizeGoToState(state);
            }
        }

        public bool IsInState(Hazard.State state)
        {
            Initialize();

            foreach (IHazardGroup ihazard in ihazards)
            {
                // Stops at the first member that is not in the state.
                if(!ihazard.IsInState(state))
                {
                    return false;
                }
            }

            return true;
        }

        public void StartAttack(float anticipationTime, float attackTime)
        {
            Initialize();

            foreach (IHazardGroup ihazard in ihazards)
            {
                ihazard.StartAttack(anticipationTime, attackTime);
            }
        }

        public void StopAttack()
        {
            Initialize();

            foreach (IHazardGroup ihazard in ihazards)
            {
                ihazard.StopAttack();
            }
        }
    }
}
