/*
 * Supplies per-difficulty commitment values for an enemy, with one set for normal play and another
 * for when it is provoked. OnEnable reads the level difficulty from StoryData and copies one
 * DifficultyConfig row into private fields. Each getter then asks the GameCharacter on the same
 * object whether it is provoked and returns the matching field. Until OnEnable has copied a row,
 * every getter returns 0.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Unity adds a GameCharacter when this component is added, so the lazy lookup below has a
    /// component to find.
    /// </summary>
    [RequireComponent(typeof(GameCharacter))]
    public class GameEnemyCommitment : Commitment
    {

        [System.Serializable]
        public class DifficultyConfig
        {
            public int CommitmentWait;                  //Commitment Default
            public int CommitmentAttack;                //Commitment Default
            public int CommitmentAttackSupport;         //Commitment Default
            public int CommitmentWaitProvocation;       //Commitment Provocation
            public int CommitmentAttackProvocation;     //Commitment Provocation
            public int CommitmentAttackSupportProvocation; //Commitment Provocation
        }
        /// <summary>
        /// There is one entry per difficulty, indexed directly by the value StoryData returns; for
        /// example, difficulty 2 reads difficultyConfig[2].
        /// </summary>
        public DifficultyConfig[] difficultyConfig;

        int commitmentWait;
        int commitmentAttack;
        int commitmentAttackSupport;

        int commitmentWaitProvocation;
        int commitmentAttackProvocation;
        int commitmentAttackSupportProvocation;


        private void OnEnable()
        {
            var difficulty = StoryData.GetLevelDiffculty();
            // With no array, or a difficulty at or past its end, the copy is skipped and the
            // fields keep their earlier values, which are 0 if never set.
            if (difficultyConfig == null || difficulty >= difficultyConfig.Length)
            {
                return;
            }
            commitmentWait = difficultyConfig[difficulty].CommitmentWait;
            commitmentAttack = difficultyConfig[difficulty].CommitmentAttack;
            commitmentAttackSupport = difficultyConfig[difficulty].CommitmentAttackSupport;

            commitmentWaitProvocation = difficultyConfig[difficulty].CommitmentWaitProvocation;
            commitmentAttackProvocation = difficultyConfig[difficulty].CommitmentAttackProvocation;
            commitmentAttackSupportProvocation = difficultyConfig[difficulty].CommitmentAttackSupportProvocation;
        }

        GameCharacter gameCharacter_;
        /// <summary>
        /// GetComponent runs only until a component is found, and the result is then cached.
        /// </summary>
        GameCharacter gameCharacter
        {
            get
            {
                if (gameCharacter_ == null)
                {
                    gameCharacter_ = GetComponent<GameCharacter>();
                }
                return gameCharacter_;
            }
        }


        public bool IsProvoked()
        {
            return gameCharacter.IsProvoked();
        }

        /// <summary>
        /// All three getters branch the same way, checking provocation on every call, so the result
        /// can change mid-fight without a re-enable.
        /// </summary>
        public override int GetCommitmentWait()
        {
            if (!IsProvoked())
            {
                return commitmentWait;
            }
            else
            {
                return commitmentWaitProvocation;
            }
        }

        public override int GetCommitmentAttack()
        {
            if (!IsProvoked())
            {
                return commitmentAttack;
            }
            else
            {
                return commitmentAttackProvocation;
            }
        }

        public override int GetCommitmentAttackSupport()
        {
            if (!IsProvoked())
            {
                return commitmentAttackSupport;
            }
            else
            {
                return commitmentAttackSupportProvocation;
            }
        }
    }

}
