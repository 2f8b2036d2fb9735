/*
 * Animates an end-of-round score screen. One bar per player grows in turn while its score counts
 * up, a running total updates, and a count sound follows a pitch curve. Once all bars finish, the
 * outcome appears: required points, shard collection or a new-best marker. Init reads Points and
 * Active, so each player is set with InitPlayer first; Evaluate is then called each frame with the
 * elapsed time until it returns true. Skip, or a re-enable with a pending skip, jumps straight to
 * the end.
 */
using UnityEngine;
using TMPro;
using System.Collections;

namespace SolvaVo.FreeBlades
{
  public class ScoreBarField : MonoBehaviour
  {
    public RectTransform[] PlayerFill;
    public RectTransform[] PlayerTargets;
    public RectTransform[] PlayerPivots;
    public TextMeshProUGUI[] PlayerNames;
    public TextMeshProUGUI[] PlayerScores;
    public TextMeshProUGUI TotalPoints;
    public TextMeshProUGUI RequiredPoints;
    public GameObject Coin;
    public float BarFillTime = 0.3f;
    public float BarFillSpace = 0.1f;
    public int ShardId = -1;

    public UIParticleSystem CoinParticle;

    public GameObject NewBest;

    public ScoreCoinShards Shards;

    public bool[] Active;
    public float[] Points;
    public float[] Offsets;
    float Length;
    public float masterTimeOffset;
    int Current;
    int Best = 0;
    bool isBest = false;
    bool isMastered;
    bool newMastered;
    int ToMaster;

    public bool PlaySounds = false;

    public AnimationCurve ScoreCountPitch;
    public AnimationCurve BarFillCurve;

    public void InitPlayer(int id, float points, string name, bool Active, int _playerPosition)
    {
      Points[id] = points;
      // Bar width equals the point value in UI units and is set on both the rect and its layout
      // element; the x scale starts at zero so Evaluate can grow it.
      PlayerFill[id].SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, points);

      PlayerFill[id].GetComponent<UnityEngine.UI.LayoutElement>().preferredWidth = points;

      PlayerFill[id].transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
      this.Active[id] = Active;
      MassUtils.SetActive(PlayerPivots[id].gameObject, false);
      MassUtils.SetActive(PlayerFill[id].gameObject, Active);

      PlayerNames[id].text = name;
      PlayerScores[id].text = "0";

      if (Active)
      {
        // The pivot moves to the target for the player's position, then snaps to whole anchored
        // units with z set to zero; it stays hidden until its bar starts filling.
        PlayerPivots[id].transform.position = PlayerTargets[_playerPosition].transform.position;
        Vector3 playerPivotPosition = PlayerPivots[id].anchoredPosition3D;
        playerPivotPosition.z = 0.0f;
        playerPivotPosition.x = Mathf.RoundToInt(playerPivotPosition.x);
        playerPivotPosition.y = Mathf.RoundToInt(playerPivotPosition.y);
        PlayerPivots[id].anchoredPosition3D = playerPivotPosition;
      }
    }

    public void Clear()
    {
      MassUtils.SetActive(NewBest, false);
      MassUtils.SetActive(Coin, false);
      MassUtils.SetActive(RequiredPoints.gameObject, false);

      for (int i = 0; i < PlayerFill.Length; i++)
      {
        MassUtils.SetActive(PlayerFill[i].gameObject, false);
        MassUtils.SetActive(PlayerPivots[i].gameObject, false);
      }

      TotalPoints.text = "0";

      SoundTimer = 0.0f;

      isSkip = false;
    }

    float Timer = 0.0f;
    bool SoundPlayed = false;
    float SoundTimer = 0.0f;

    public void Init(int Current, bool isBest, int Best, bool isMastered, bool newMastered, int ToMaster, bool highestBest)
    {
      Timer = 0.0f;
      float offset = 0.0f;
      HighestPlayer = -1;
      HighestPlayed = false;
      float highestPoint = 0.0f;

      for (int i = 0; i < PlayerFill.Length; i++)
      {
        // Each active bar starts after the earlier ones finish plus a gap. With the defaults 0.3
        // and 0.1 and three active players, the offsets are 0, 0.4 and 0.8 and Length is 1.2.
        // Inactive players get the current offset but do not advance it.
        Offsets[i] = offset;

        PlayerNames[i].GetComponent<Animator>().ResetTrigger("Best");
        PlayerNames[i].GetComponent<Animator>().SetTrigger("Normal");
        if (Active[i])
        {
          offset += BarFillTime + BarFillSpace;
          // Only the first four slots compete for the highlight: with highestBest the largest
          // points win, otherwise the smallest, and strict comparison keeps the earlier slot on
          // ties.
          if(i < 4)
          {
            if(HighestPlayer < 0)
            {
              highestPoint = Points[i];
              HighestPlayer = i;
            }
            else
            {
              if (highestBest)
              {
                if (highestPoint < Points[i])
                {
                  highestPoint = Points[i];
                  HighestPlayer = i;
                }
              }
              else
              {
                if (highestPoint > Points[i])
                {
                  highestPoint = Points[i];
                  HighestPlayer = i;
                }
              }
            }            
           }
        }
      }

      // With no active player in the first four slots, slot 0 gets the highlight.
      if(HighestPlayer < 0)
       HighestPlayer = 0;

      Length = offset;
      this.Current = Current;
      this.isBest = isBest;
      this.Best = Best;
      this.isMastered = isMastered;
      this.newMastered = newMastered;
      this.ToMaster = ToMaster; 
      NewBestPlayed = false;
      MassUtils.SetActive(NewBest, false);

      // mastered playing procedure
      MasteredPlayed = isMastered && !newMastered;
      // The coin shows at once only for a mastery earned before this round; that case also counts
      // the shard step as done, so only a new mastery collects the shard in Evaluate.
      MassUtils.SetActive(Coin, MasteredPlayed);
      MassUtils.SetActive(RequiredPoints.gameObject, false);
      RequiredPoints.text = ToMaster.ToString();
    }

    bool isSkip = false;
    bool MasteredPlayed = false;
    bool NewBestPlayed = false;

    bool HighestPlayed = false;
    int HighestPlayer = 0;

    public bool Evaluate(float deltaTime)
    {
      Timer += deltaTime;

      float total = 0.0f;

      bool soundPlayed = false;

      for (int i = 0; i < PlayerFill.Length; i++)
      {
        if (Active[i])
        {
          // The fill fraction for Timer 0.6, offset 0.4 and fill time 0.3 is 0.2 / 0.3, about
          // 0.67; before its offset a bar stays at 0.
          float fillPart = Mathf.Clamp01((Timer - Offsets[i]) / BarFillTime );

          PlayerFill[i].transform.localScale = new Vector3(BarFillCurve.Evaluate(fillPart), 1.0f, 1.0f);

          if(fillPart > 0.0f && fillPart < 1.0f)
          {
            soundPlayed = true;
            SoundTimer += Time.deltaTime;
          }

          if(i == HighestPlayer && HighestPlayed == false)
          {
            if(fillPart >= 1.0f)
            {
              HighestPlayed = true;

              // A skip passes 1000, and then the Best trigger is set one frame later through a
              // coroutine instead of at once.
              if (deltaTime >= 1000.0f)
              {
                StartCoroutine(DelayedBestSetTrigger(PlayerNames[i].GetComponent<Animator>()));
              }
              else
              {
                PlayerNames[i].GetComponent<Animator>().SetTrigger("Best");
              }
            }
          }

          float value = Points[i] * fillPart;
          total += value;

          if(fillPart > 0.0f)
          {
            if(!PlayerPivots[i].gameObject.activeSelf)
              MassUtils.SetActive(PlayerPivots[i].gameObject, true);
          }

          PlayerScores[i].text = string.Format("{0}", Mathf.RoundToInt(value));
        }
      }

      // The count sound starts on the first frame any bar is mid-fill and stops once none is, for
      // example in the gaps between bars.
      if(soundPlayed)
      {
        if(!SoundPlayed)
        {
          SoundPlayed = true;
          MenuSounds.StartScoreCount();

          MenuSounds.UpdateScorePitch(ScoreCountPitch.Evaluate(SoundTimer));
        }
        else
        {
          MenuSounds.UpdateScorePitch(ScoreCountPitch.Evaluate(SoundTimer));
        }
      }
      else if(SoundPlayed)
      {
        SoundPlayed = false;
        MenuSounds.StopScoreCount();
      }

      int totalInt = Mathf.RoundToInt(total);
      TotalPoints.text = totalInt.ToString();

      // When all bars and the extra masterTimeOffset have elapsed, the outcome shows: required
      // points if not mastered, or shard collection for a new mastery, plus the new-best marker.
      // Each one-time step is guarded by its played flag.
      if (Timer >= Length + masterTimeOffset)
      {
        if(isMastered == false)
        {
          MassUtils.SetActive(RequiredPoints.gameObject, true);
        }

        if(MasteredPlayed == false && isMastered)
        {
          MasteredPlayed = true;
          MassUtils.SetActive(RequiredPoints.gameObject, false);
          Shards.CollectShard(ShardId);
        }

        if(NewBestPlayed == false && isBest)
        {
          NewBestPlayed = true;
          MassUtils.SetActive(NewBest, true);
        }

        if(SoundPlayed)
        {
          SoundPlayed = false;

          MenuSounds.StopScoreCount();
        }

        return true;

      }

      return false;
    }
    IEnumerator DelayedBestSetTrigger(Animator animator)
    {
      yield return null;
      if (animator != null)
      {
       animator.SetTrigger("Best");
      }
    }

    public void Skip()
    {
      // While the object is inactive the skip waits in isSkip and OnEnable runs it; Evaluate(1000)
      // pushes Timer past every offset so all bars finish at once.
      isSkip = true;
      if(this.gameObject.activeInHierarchy)
      {
        isSkip = false;
        Evaluate(1000.0f);
      }
    }

    void OnEnable()
    {
      if(isSkip)
      {
        isSkip = false;
        Evaluate(1000.0f);
      }
    }
  }
}
