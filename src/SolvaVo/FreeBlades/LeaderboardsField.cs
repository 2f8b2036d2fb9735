using TMPro;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// One leaderboard row: position, player name and score, with the local player's row
    /// highlighted and alternate rows shaded.
    /// </summary>
    public class LeaderboardsField : MonoBehaviour
    {
        public TMP_Text Position;
        public TMP_Text Name;
        public TMP_Text Score;
        public GameObject Mine;
        public GameObject OddBackground;

        /// <summary>
        /// The menu passes the same rank twice; the first is the place shown.
        /// </summary>
        public void Set(int place, int rank, string name, int score, bool isMine, int line)
        {
            Position.text = place.ToString();
            Name.text = name;
            Score.text = score.ToString();
            MassUtils.SetActive(Mine, isMine);
            MassUtils.SetActive(OddBackground, (line & 1) == 1);
        }
    }
}
