/*
 * Represents one level marker on the map. Init looks up the level by LevelKey through
 * GameConfigManager and hides the marker when the key, config or level config is missing.
 * Otherwise it fills in the number, name, dots and medallions from the mode's save data in
 * StoryData. LateUpdate keeps the marker over its Pivot by projecting the pivot through MapCamera
 * into the root canvas each frame. Selection and navigation become Animator triggers on the
 * button, and static listeners hear of each visibility change that MassUtils.SetActive reports.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace SolvaVo.FreeBlades
{
    public class MapLevel : MonoBehaviour
    {
        [Header("Config")]
        public string LevelKey;
        public Sprite[] Ratings;
        public GameObject[] Medalions;

        [Header("UI")]
        public EnchancedButton Btn;
        public TextMeshProUGUI LevelName;
        public TextMeshProUGUI LevelNumber;
        public TextMeshProUGUI BestScore;
        public Image Rating;
        public GameObject[] DotActive;
        public GameObject[] DotSelected;
        public GameObject[] DotInactive;
        public Camera MapCamera;
        public Transform Pivot;

        public MassTextId bestScoreText = null;

        public const string BEST_SCORE_REPLACE_TEXT = "{$score}";

        /// <summary>
        /// Unlocked state stored by Set. SetSelected shows dots only while it is true.
        /// </summary>
        private bool _Active;

        public bool IsActive
        {
            get { return _Active; }
        }

        private GameMode levelGameMode;

        private int levelId;

        /// <summary>
        /// Cached root canvas. It is cleared in OnEnable so a new parent hierarchy is looked up
        /// again.
        /// </summary>
        private Canvas hudCanvas_;

        private void OnEnable()
        {
            hudCanvas_ = null;
            OnEnter();
        }

        /// <summary>
        /// Called from MapCategoryPage.SetGroupActive(true) each time a page is shown, so markers
        /// refresh from current save data.
        /// </summary>
        public void Init()
        {
            if (string.IsNullOrEmpty(LevelKey))
            {
                // Listeners are told only when MassUtils.SetActive returns true.
                if (MassUtils.SetActive(gameObject, false))
                {
                    SetActiveAction(this, false);
                }
                return;
            }
            GameConfigManager.ConfigData config = GameConfigManager.GetConfigData(LevelKey);
            if (config == null)
            {
                if (MassUtils.SetActive(gameObject, false))
                {
                    SetActiveAction(this, false);
                }
                return;
            }
            LevelConfig level = GameConfigManager.GetLevelConfig(config);
            // Uses mapNumber when it is set, otherwise config.number + 1; for example, number 0
            // shows "1". The text is written before the level null check, so it is set even on a
            // marker that is then hidden.
            if (level == null || string.IsNullOrEmpty(level.mapNumber))
            {
                LevelNumber.text = (config.number + 1).ToString();
            }
            else
            {
                LevelNumber.text = level.mapNumber.ToString();
            }
            if (level == null)
            {
                if (MassUtils.SetActive(gameObject, false))
                {
                    SetActiveAction(this, false);
                }
                return;
            }
            if (MassUtils.SetActive(gameObject, true))
            {
                SetActiveAction(this, true);
            }
            // config.type picks the filler. A type not listed leaves the name, dots and medallions
            // as they were.
            switch (config.type)
            {
                case LevelFlowConfig.ConfigType.Story:
                    SetStoryButton(level);
                    break;
                case LevelFlowConfig.ConfigType.Lore:
                    SetLoreButton(level);
                    break;
                case LevelFlowConfig.ConfigType.Challenge:
                    SetChallengeButton(level);
                    break;
                case LevelFlowConfig.ConfigType.Survival:
                    SetSurvivalButton(level);
                    break;
                case LevelFlowConfig.ConfigType.TimeAttack:
                    SetTimeAttackButton(level);
                    break;
            }
        }

        /// <summary>
        /// Root canvas above the nearest parent Canvas, cached after the first lookup. It stays
        /// null when there is no parent canvas, and LateUpdate then skips.
        /// </summary>
        public Canvas hudCanvas
        {
            get
            {
                if (hudCanvas_ == null)
                {
                    hudCanvas_ = GetComponentInParent<Canvas>();
                    if (hudCanvas_ != null)
                    {
                        hudCanvas_ = hudCanvas_.rootCanvas;
                    }
                }
                return hudCanvas_;
            }
        }

        private void LateUpdate()
        {
            var uiParentCanvas = hudCanvas;
            if (uiParentCanvas == null)
            {
                return;
            }
            // Converts the pivot to viewport space, then to canvas space. z is dropped and x and y
            // are rounded to whole units before the position is set.
            Vector3 cameraViewportPosition = MapCamera.WorldToViewportPoint(Pivot.position);
            Vector3 uiCanvasPosition = MainMenuCanvas.GetCanvasPositionFromViewportPosition(uiParentCanvas, cameraViewportPosition);
            uiCanvasPosition.z = 0;

            uiCanvasPosition.x = Mathf.RoundToInt(uiCanvasPosition.x);
            uiCanvasPosition.y = Mathf.RoundToInt(uiCanvasPosition.y);

            transform.localPosition = uiCanvasPosition;
        }

        private static void SetGameobjectArrayActive(GameObject[] array, bool on)
        {
            for (int a = 0; a < array.Length; a++)
                array[a].SetActive(on);
        }

        /// <summary>
        /// Last highlight state, so animator triggers fire only when it changes.
        /// </summary>
        bool IsSelected = false;

        public void SetSelected(bool on)
        {
            // Dots show only for unlocked markers: DotSelected while selected, DotActive
            // otherwise.
            SetGameobjectArrayActive(DotActive, !on && _Active);
            SetGameobjectArrayActive(DotSelected, on && _Active);
            // The opposite trigger is reset first so a pending, unconsumed one cannot play after
            // the new one.
            if (on != IsSelected)
            {
                IsSelected = on;
                if (IsSelected)
                {
                    ResetEvent("Normal");
                    RunEvent("Highlighted");
                }
                else
                {
                    ResetEvent("Highlighted");
                    RunEvent("Normal");
                }
            }
        }
        public void OnClick()
        {
            RunEvent("Select");
        }
        /// <summary>
        /// Replays the trigger for the current highlight state.
        /// </summary>
        public void OnReturn()
        {
            if (IsSelected)
                RunEvent("Highlighted");
            else
                RunEvent("Normal");
        }
        public void OnEnter()
        {
            RunEvent("Enter");
        }
        public void OnExit()
        {
            RunEvent("Exit");
        }

        /// <summary>
        /// Triggers are skipped while the marker's own GameObject is inactive, or when Btn or its
        /// animator is null.
        /// </summary>
        public void RunEvent(string eventName)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            if (Btn != null && Btn.animator != null)
            {
                Btn.animator.SetTrigger(eventName);
            }
        }

        public void ResetEvent(string eventName)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            if (Btn != null && Btn.animator != null)
            {
                Btn.animator.ResetTrigger(eventName);
            }
        }

        /// <summary>
        /// Static listeners are told when any marker is shown or hidden by Init or Set.
        /// </summary>
        private static System.Action<MapLevel, bool> setActiveActions;

        private static void SetActiveAction(MapLevel mapLevel, bool active)
        {
            setActiveActions?.Invoke(mapLevel, active);
        }
        /// <summary>
        /// Removing before adding prevents a listener from being subscribed twice.
        /// </summary>
        public static void RegisterSetActiveAction(System.Action<MapLevel, bool> _event)
        {
            setActiveActions -= _event;
            setActiveActions += _event;
        }

        public static void UnregisterSetActiveAction(System.Action<MapLevel, bool> _event)
        {
            setActiveActions -= _event;
        }

        private void SetStoryButton(LevelConfig levelConfig)
        {
            // Przywracamy do porządku rekordy zbiorników rekordów
            StoryData.RefreshHighscore(LevelKey);
            // The highscore is refreshed before the save is read, so the data below reflects it.
            StoryData.LevelDataSave data = StoryData.GetLevelDataSave(LevelKey);
            StoryModeConfig.StoryLevelConfig storyLevelConfig = levelConfig as StoryModeConfig.StoryLevelConfig;
            bool unlocked = data.IsUnlocked();
            string name = levelConfig.mapName;

            bestScoreText.Init();
            bestScoreText.Text();
            string best = "";

            int medalionScore = -1;

            Sprite rating = null;
            // medalionScore is -1, so the range check fails and rating stays null, which makes Set
            // clear BestScore.
            if (medalionScore >= 0 && medalionScore < Ratings.Length)
            {
                rating = Ratings[medalionScore];
            }
            Set(unlocked, name, best, rating);
            // Slots 0–3 each stand for one difficulty. A slot is shown when scores are not hidden
            // and difficultySave has that entry; for example, a length of 2 shows slots 0 and 1.
            // If none qualify, a single medallion from difficultySave[0] is shown instead.
            bool hideScoreInformation = storyLevelConfig.levelScoreboardConfig.disableScore;
            bool easyValid = !hideScoreInformation && data.difficultySave.Length > 0;
            bool normalValid = !hideScoreInformation && data.difficultySave.Length > 1;
            bool hardValid = !hideScoreInformation && data.difficultySave.Length > 2;
            bool masterValid = !hideScoreInformation && data.difficultySave.Length > 3;
            if (!easyValid && !normalValid && !hardValid && !masterValid)
            {
                SetLoreMedalions(data.difficultySave[0].mastered);
            }
            else
            {
                Medalions[0].transform.parent.gameObject.SetActive(easyValid);
                Medalions[1].transform.parent.gameObject.SetActive(normalValid);
                Medalions[2].transform.parent.gameObject.SetActive(hardValid);
                Medalions[3].transform.parent.gameObject.SetActive(masterValid);

                Medalions[0].SetActive(easyValid && data.difficultySave[0].mastered);
                Medalions[1].SetActive(normalValid && data.difficultySave[1].mastered);
                Medalions[2].SetActive(hardValid && data.difficultySave[2].mastered);
                Medalions[3].SetActive(masterValid && data.difficultySave[3].mastered);
                Medalions[4].transform.parent.gameObject.SetActive(false);
                Medalions[5].transform.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows only slot 0's holder, filled when Mastered, and hides the holders of slots 1–5, so
        /// Medalions needs at least six entries.
        /// </summary>
        private void SetLoreMedalions(bool Mastered)
        {
            Medalions[0].transform.parent.gameObject.SetActive(true);
            Medalions[1].transform.parent.gameObject.SetActive(false);
            Medalions[2].transform.parent.gameObject.SetActive(false);
            Medalions[3].transform.parent.gameObject.SetActive(false);
            Medalions[4].transform.parent.gameObject.SetActive(false);
            Medalions[5].transform.parent.gameObject.SetActive(false);
            Medalions[0].SetActive(Mastered);
        }

        private void SetLoreButton(LevelConfig levelConfig)
        {
            StoryData.LoreDataSave data = StoryData.GetLoreDataSave(LevelKey);
            bool unlocked = data.IsUnlocked();
            string best = "";
            string name = levelConfig.mapName;
            Sprite rating = null;

            Set( unlocked, name, best, rating );

            SetLoreMedalions(data.mastered);
        }

        private void SetChallengeButton(LevelConfig levelConfig)
        {
            StoryData.ChallengeDataSave data = StoryData.GetChallengeDataSave(LevelKey);
            bool unlocked = data.IsUnlocked();
            string best = "";
            string name = levelConfig.mapName;
            Sprite rating = null;

            Set(unlocked, name, best, rating);

            SetLoreMedalions(data.mastered);
        }

        /// <summary>
        /// Survival and TimeAttack do not touch the medallions.
        /// </summary>
        private void SetSurvivalButton(LevelConfig levelConfig)
        {
            StoryData.SurvivalDataSave data = StoryData.GetSurvivalDataSave(LevelKey);
            bool unlocked = data.IsUnlocked();
            string best = "";
            string name = levelConfig.mapName;
            Sprite rating = null;

            Set(unlocked, name, best, rating);
        }

        private void SetTimeAttackButton(LevelConfig levelConfig)
        {
            StoryData.TimeAttackDataSave data = StoryData.GetTimeAttackDataSave(LevelKey);
            bool unlocked = data.IsUnlocked();
            string best = "";
            string name = levelConfig.mapName;
            Sprite rating = null;

            Set(unlocked, name, best, rating);
        }

        /// <summary>
        /// Locked markers are hidden entirely through MassUtils.SetActive. On unlocked ones, the
        /// best text and rating sprite apply only when Rating is non-null; otherwise BestScore is
        /// cleared and the image sprite is left as it was.
        /// </summary>
        public void Set(bool active, string Name, string Best, Sprite Rating)
        {
            _Active = active;
            if (MassUtils.SetActive(gameObject, active))
            {
                SetActiveAction(this, active);
            }
            LevelName.text = Name;

            SetGameobjectArrayActive(DotActive, active);
            SetGameobjectArrayActive(DotInactive, !active);

            if (active)
            {
                if (Rating == null)
                {
                    BestScore.text = "";
                }
                else
                {
                    BestScore.text = Best;
                    this.Rating.sprite = Rating;
                }
            }
            else
            {
                BestScore.text = "";
            }
        }
    }
}
