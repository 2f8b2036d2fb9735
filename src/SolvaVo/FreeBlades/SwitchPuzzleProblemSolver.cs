using UnityEngine;

namespace SolvaVo.FreeBlades
{
    //tak można robić foldery
    [CreateAssetMenu(menuName = "Puzzle Solver/SwitchPuzzleProblemSolver")]
    public class SwitchPuzzleProblemSolver : ScriptableObject
    {

    }
}
