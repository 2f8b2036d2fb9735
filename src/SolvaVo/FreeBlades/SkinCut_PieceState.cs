/*
 * Base GameState for SkinCut_Piece states. Owner holds the piece that the derived states read and
 * drive.
 */
using UnityEngine;
using BrataDor;

namespace SolvaVo.FreeBlades
{

    public class SkinCut_PieceState : GameState
    {
        public SkinCut_Piece Owner { get; set; }

        public SkinCut_PieceState()
        {
        }
    }
}
