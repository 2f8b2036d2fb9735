/*
 * Counts a score up in a text field, for one player's value and a team value side by side.
 * SetAnimValue stores the targets, works out where the value sits between Low and High, sets the
 * animation length from that, resets the shown numbers to zero and hides the rating images. The
 * caller then passes elapsed time to Evaluate, which returns false once finished, having snapped
 * to the exact targets and shown the rating. A counter with Connected entries instead shows the
 * sum of their displayed numbers when ConnectedChanged is called.
 */
using UnityEngine;
using UnityEngine.Events;

using UnityEngine.UI;

public class UiTextScoreCounter : MonoBehaviour {

	public TextMeshProWithOutline Field;
	public int Minimum = 10;
	public float Low;
	public AnimationCurve AnimationLow;
	public float LowTime = 0.5f;
	public float High = 100000;
	public AnimationCurve AnimationHigh;
	public float HighTime = 1;
	public float RatingTime;
	public Image Rating;
	public Image RatingBlood;

    [Header("Connection")]
    public UiTextScoreCounter[] Connected;
    public UnityEvent OnValueChanged;

	float Value;
	float ValueLerp;
	float Length;
    float ValueTeam;

    [Tooltip("Pokazuje wartość drużynową a nie gracza, przydatne dla total graczy")]
    public bool showTeamValue = false;

	int LastValue;
    int LastValueTeam;

    public float LastLength { get { return Length; } }

    public void SetAnimValue(float Value, float ValueTeam, Sprite RatingImage, Sprite RatingBloodImage) {

		this.Value = Value;
        this.ValueTeam = ValueTeam;
        // With Low 0, High 100000 and Value 25000, ValueLerp is 0.25, so Length is Lerp(0.5, 1,
        // 0.25) = 0.625. Mathf.Lerp clamps, so values above High still get HighTime.
        ValueLerp = (Value-Low)/(High-Low);
		Length = Mathf.Lerp(LowTime, HighTime, ValueLerp);
        SetRatingValue(RatingImage, RatingBloodImage);
        // Resets the shown numbers so the next Evaluate counts up from zero.
        LastValue = 0;
        LastValueTeam = 0;
        UpdateText();
	}

	public void SetRatingValue(Sprite RatingImage, Sprite RatingBloodImage) {

		Rating.sprite = RatingImage;
		Rating.gameObject.SetActive(false);
		if (RatingBlood) {
			RatingBlood.sprite = RatingBloodImage;
			RatingBlood.gameObject.SetActive(false);
		}
	}

	void UpdateText() {

        Field.SetText(showTeamValue ? LastValueTeam.ToString() : LastValue.ToString());
        OnValueChanged.Invoke();
    }

    public void ConnectedChanged() {
        int valueAccumulate = 0;
        int valueAccumulateTeam = 0;
        // Sums the parts' displayed values, not their targets, so the total climbs along with them
        // mid-animation.
        for(int i = 0; i< Connected.Length; ++i) {
            valueAccumulate += Connected[i].LastValue;
            valueAccumulateTeam += Connected[i].LastValueTeam;
        }

        if (valueAccumulate != LastValue || valueAccumulateTeam != LastValueTeam) {
            LastValue = valueAccumulate;
            LastValueTeam = valueAccumulateTeam;
            UpdateText();
        }
    }

	public bool Evaluate(float time) {
		// Keeps the time / Length divisions below from dividing by zero.
		if (Length <= 0) {
			Length = 1;
		}
		// Scores at or below Minimum jump to the end on any positive time, while time 0 still
		// shows the starting value.
		if (time > 0 && Value <= Minimum) {
			time = Length;
		}

		// Blends the low and high curves by ValueLerp at progress time / Length. For example,
		// curve values 0.4 and 0.8 at ValueLerp 0.25 give 0.5, so 25000 shows as 12500.
		int _Value = Mathf.RoundToInt(Value*Mathf.Lerp(AnimationLow.Evaluate(time/Length),AnimationHigh.Evaluate(time/Length), ValueLerp));
        int _ValueTeam = Mathf.RoundToInt(ValueTeam * Mathf.Lerp(AnimationLow.Evaluate(time / Length), AnimationHigh.Evaluate(time / Length), ValueLerp));
        if (LastValue != _Value || _ValueTeam != LastValueTeam) {
			LastValue = _Value;
            LastValueTeam = _ValueTeam;
            UpdateText();
		}

		// Once finished, snaps to the exact targets in case the curves do not end at 1. The casts
		// drop any fraction.
		if (time >= Length) {
			if (LastValue != Value || ValueTeam != LastValueTeam) {
				LastValue = (int)Value;
                LastValueTeam = (int)ValueTeam;
				UpdateText();
			}
			ShowRating();
			return false;
		}

		return true;
	}

	public void Skip() {
		if (Length <= 0) {
			Length = 1;
		}

		// Runs Evaluate at full length, so the counter finishes and the rating appears
		// immediately.
		Evaluate(Length);

	}

	public void ShowRating() {
		Rating.gameObject.SetActive(true);
		// The blood image appears only if SetRatingValue gave it a sprite.
		if (RatingBlood && RatingBlood.sprite != null) {
			RatingBlood.gameObject.SetActive(true);
		}
	}

}
