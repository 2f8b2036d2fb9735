/*
 * Watches the parent's local x against FogX and reacts on the frame it crosses that line in either
 * direction. It then moves tr to world x PivotWorldX and, if enabled for that direction, plays
 * effect FxId at pivot PivotId through cfm; falling below FogX counts as entering.
 */
using UnityEngine;

namespace FX
{
  public class KamaitachiFog : MonoBehaviour
  {
    public float PivotWorldX;

    public float FogX;

    public Transform tr;

    public Transform parent;

    public CharacterFxManager cfm;

    public int FxId;
    public int PivotId;

    private bool MoveOver;

    public bool PlayOnFogEnter;
    public bool PlayOnFogExit;

    void OnEnable()
    {
      // Starts from the current side, so being enabled inside or outside the fog is not counted as
      // a crossing.
      MoveOver = parent.localPosition.x < FogX;
    }
 
    void LateUpdate()
    {

      bool currentMoveOver = parent.localPosition.x < FogX;
      if (MoveOver != currentMoveOver)
      {
        Vector3 pos = tr.position;
        pos.x = PivotWorldX;
        tr.position = pos;

        if (PlayOnFogEnter && currentMoveOver)
        {
           cfm.PlayAtPivot(PivotId,FxId);
        }
        else if (PlayOnFogExit && !currentMoveOver)
        {
           cfm.PlayAtPivot(PivotId,FxId);
        }
      }
        
      MoveOver = currentMoveOver;
    }

    private void OnDrawGizmosSelected()
    {
      Vector3 pos = parent.position;
      pos.x = PivotWorldX;
      Gizmos.color = new Color(1,1,0,0.3f);
      Gizmos.DrawCube(pos,new Vector3(0,5,5));

      pos.x = FogX;
      Gizmos.color = new Color(0,0,1,0.3f);
      Gizmos.DrawCube(pos,new Vector3(0,5,5));
    }
  }
}
