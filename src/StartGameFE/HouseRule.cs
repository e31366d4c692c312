/*
 * Builds the house-rule screen with one pooled slider row for each rule that the selected
 * difficulty lets the player customize, and writes slider moves into the live GameFlow rules.
 * Awake maps each supported rule ID to a handler. Show spawns and wires the rows, chains
 * controller navigation, then calls ResetSliderValue, which pushes the stored rule values through
 * those same handlers. Each handler moves its slider, writes the rule, may tint the row against
 * the difficulty default, and refreshes the game-config difficulty display. OnBack returns the
 * rows to the pool and gives focus back to game config.
 */
using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace StartGameFE
{
	public class HouseRule : uiScreen
	{
		private void Awake()
		{
			// The template slider seeds the pool, and new rows are parented beside it; the
			// template itself is hidden so only spawned rows show.
			m_SliderPools = new ObjectBuffer<HouseRuleSlider>(m_DefaultSlider, m_DefaultSlider.transform.parent, 4, null);
			m_DefaultSlider.gameObject.SetActive(false);
			// Only these four rule IDs have handlers; Show looks up every customizable rule here,
			// so any other key in a difficulty's customizable rules throws KeyNotFoundException.
			m_OnChange = new Dictionary<FTK_gameParams.ID, Action<float>>
			{
				{
					FTK_gameParams.ID.chaos,
					new Action<float>(this.UpdateChaos)
				},
				{
					FTK_gameParams.ID.lifepool,
					new Action<float>(this.UpdateLife)
				},
				{
					FTK_gameParams.ID.inflation,
					new Action<float>(this.UpdateInflation)
				},
				{
					FTK_gameParams.ID.deliver_gold,
					new Action<float>(this.UpdateGold)
				}
			};
		}

		public override void Show()
		{
			base.Show();
			GameDefinition instance = GameDefinition.Instance;
			// The difficulty dropdown's index picks the GameDifficulty whose defaults the rows are
			// compared against; the handlers read m_GameDifficulty, so Show must run before any of
			// them.
			GameDifficulty.DifficultyType diffTypeByIndex = instance.GetDiffTypeByIndex(uiStartGame.Instance.m_GameConfig.m_Difficulty.value);
			this.m_GameDifficulty = instance.m_GameDifficulties[diffTypeByIndex];
			// Holds the previous row's slider transform for navigation chaining; it is null for
			// the first row.
			Transform transform = null;
			this.m_Sliders.Clear();
			int siblingIndex = 0;
			foreach (FTK_gameParams.ID key in this.m_GameDifficulty.m_CustomizableRules.m_Params.Keys)
			{
				HouseRuleSlider houseRuleSlider = this.m_SliderPools.Spawn();
				houseRuleSlider.transform.localScale = Vector3.one;
				// Rows follow the enumeration order of the customizable rules.
				houseRuleSlider.transform.SetSiblingIndex(siblingIndex++);
				this.m_Sliders.Add(key, houseRuleSlider);
				FTK_gameParams gameParams = FTK_gameParamsDB.Get(key);
				// Under the Kraken chaos type, the chaos rule takes the flood-frequency title and
				// info instead of its own.
				if (key == FTK_gameParams.ID.chaos && this.m_GameDifficulty.m_ChaosType == GameLogic.EventType.Kraken)
				{
					houseRuleSlider.m_TitleText.text = FTKHub.Localized<Google2u.TextMenu>("STR_floodFrequency");
					houseRuleSlider.m_InfoText.text = FTKHub.Localized<Google2u.TextMenu>("STR_floodFrequencyInfo");
				}
				else
				{
					houseRuleSlider.m_TitleText.text = FTKHub.Localized<Google2u.TextMenu>(gameParams.m_Title);
					houseRuleSlider.m_InfoText.text = FTKHub.Localized<Google2u.TextMenu>(gameParams.m_Info);
				}
				// Pooled rows may still carry a handler from an earlier Show, so listeners are
				// cleared before the new one is added.
				houseRuleSlider.m_Slider.onValueChanged.RemoveAllListeners();
				// The slider range is the rule's range times its slider scale; for example, min 0,
				// max 3 and scale 10 give 0 to 30.
				houseRuleSlider.m_Slider.minValue = (float)gameParams.m_Min * gameParams.m_SliderScale;
				houseRuleSlider.m_Slider.maxValue = (float)gameParams.m_Max * gameParams.m_SliderScale;
				Action<float> action = this.m_OnChange[key];
				houseRuleSlider.m_Slider.onValueChanged.AddListener(new UnityAction<float>(action.Invoke));
				uiItemIcon.SetNavigatePairUpDown(transform, houseRuleSlider.m_Slider.transform);
				transform = houseRuleSlider.m_Slider.transform;
			}
			// Initial values are set only after every row is in m_Sliders, because each handler
			// looks up its own row there.
			this.ResetSliderValue();
			// The reset and back buttons are both linked below the last row.
			uiItemIcon.SetNavigatePairUpDown(transform, this.m_ResetBtn.transform);
			uiItemIcon.SetNavigatePairUpDown(transform, this.m_BackBtn.transform);
		}

		private void ResetSliderValue()
		{
			// Converts each value stored in m_Params to slider units and runs it through the row's
			// handler, which sets the slider, label, rule and, for three of the rules, the tint.
			// Setting the slider raises onValueChanged only when the value changes, so the
			// re-entry this triggers stops after one pass.
			foreach (KeyValuePair<FTK_gameParams.ID, HouseRuleSlider> keyValuePair in this.m_Sliders)
			{
				FTK_gameParams gameParams = FTK_gameParamsDB.Get(keyValuePair.Key);
				this.m_OnChange[keyValuePair.Key](GameFlow.Instance.m_Rules.m_Params[keyValuePair.Key] * gameParams.m_SliderScale);
			}
		}

		public void OnReset()
		{
			// Restores the rules to the current difficulty's defaults before reading them back
			// into the sliders.
			GameFlow.Instance.SetRulesFromGameDifficulty(GameFlow.Instance.m_GameDifficultyType);
			this.ResetSliderValue();
			uiStartGame.Instance.m_GameConfig.RefreshDiff();
		}

		public void OnBack()
		{
			// Returns every spawned row to the pool.
			this.m_SliderPools.RetireAll();
			foreach (HouseRuleSlider houseRuleSlider in this.m_SliderPools.GetUnused())
			{
				houseRuleSlider.m_OnChangeEvent.RemoveAllListeners();
			}
			uiScreen.CloseCurrent();
			// Re-enables the game-config screen and hands it input focus after this screen closes.
			uiStartGame.Instance.m_GameConfig.m_CanvasGroup.interactable = true;
			uiStartGame.Instance.m_GameConfig.enabled = true;
			FTKInput.Instance.SetFocus(uiStartGame.Instance.m_GameConfig, null, false, null, false);
		}

		public void UpdateChaos(float _f)
		{
			HouseRuleSlider houseRuleSlider = this.m_Sliders[FTK_gameParams.ID.chaos];
			houseRuleSlider.m_Slider.value = _f;
			// When the difficulty's chaos frequency is zero, the slider is locked and the stored
			// frequency is forced to 0.
			bool hasChaos = this.m_GameDifficulty.m_ChaosFrequency > 0;
			this.m_Sliders[FTK_gameParams.ID.chaos].m_Slider.interactable = hasChaos;
			// The value is truncated toward zero, so 3.7 becomes 3; chaos is stored in slider
			// units without dividing by the slider scale.
			int frequency = (int)_f;
			if (!hasChaos)
			{
				frequency = 0;
			}
			houseRuleSlider.m_ValueText.text = frequency.ToString();
			GameFlow.Instance.m_Rules.m_ChaosFrequency = frequency;
			// A frequency below the difficulty default is tinted as harder, one above it as
			// easier, and an equal one white; for example, default 4 and slider 2 give the harder
			// color.
			if (GameFlow.Instance.m_Rules.m_ChaosFrequency < this.m_GameDifficulty.m_ChaosFrequency)
			{
				houseRuleSlider.m_DifficultyColor.color = this.m_HarderColor;
			}
			else if (GameFlow.Instance.m_Rules.m_ChaosFrequency > this.m_GameDifficulty.m_ChaosFrequency)
			{
				houseRuleSlider.m_DifficultyColor.color = this.m_EasierColor;
			}
			else
			{
				houseRuleSlider.m_DifficultyColor.color = Color.white;
			}
			uiStartGame.Instance.m_GameConfig.RefreshDiff();
		}

		public void UpdateLife(float _f)
		{
			HouseRuleSlider houseRuleSlider = this.m_Sliders[FTK_gameParams.ID.lifepool];
			houseRuleSlider.m_Slider.value = _f;
			// With infinite lives the slider is locked, the label shows ∞, and the stored start
			// life pool is left unchanged.
			if (this.m_GameDifficulty.IsInfiniteLives())
			{
				houseRuleSlider.m_Slider.interactable = false;
				houseRuleSlider.m_DifficultyColor.color = Color.white;
				houseRuleSlider.m_ValueText.text = "∞";
			}
			else
			{
				houseRuleSlider.m_Slider.interactable = true;
				// The label shows the raw slider value, while the rule keeps the truncated
				// integer.
				houseRuleSlider.m_ValueText.text = _f.ToString();
				GameFlow.Instance.m_Rules.m_StartLifePool = (int)_f;
				// Fewer starting lives than the default count as harder, and more count as easier.
				if ((float)GameFlow.Instance.m_Rules.m_StartLifePool < this.m_GameDifficulty.m_StartLifePool)
				{
					houseRuleSlider.m_DifficultyColor.color = this.m_HarderColor;
				}
				else if ((float)GameFlow.Instance.m_Rules.m_StartLifePool > this.m_GameDifficulty.m_StartLifePool)
				{
					houseRuleSlider.m_DifficultyColor.color = this.m_EasierColor;
				}
				else
				{
					houseRuleSlider.m_DifficultyColor.color = Color.white;
				}
			}
			uiStartGame.Instance.m_GameConfig.RefreshDiff();
		}

		public void UpdateInflation(float _f)
		{
			HouseRuleSlider houseRuleSlider = this.m_Sliders[FTK_gameParams.ID.inflation];
			houseRuleSlider.m_Slider.value = _f;
			FTK_gameParams gameParams = FTK_gameParamsDB.Get(FTK_gameParams.ID.inflation);
			// Converts slider units back to rule units and then to display units; for example,
			// slider 20 with slider scale 100 and display scale 100 stores 0.2 and shows "20".
			float value = _f / gameParams.m_SliderScale;
			houseRuleSlider.m_ValueText.text = (value * gameParams.m_DisplayScale).ToString();
			GameFlow.Instance.m_Rules.m_Inflation = value;
			// Unlike chaos and lives, a value above the default counts as harder here.
			if (GameFlow.Instance.m_Rules.m_Inflation > this.m_GameDifficulty.m_Inflation)
			{
				houseRuleSlider.m_DifficultyColor.color = this.m_HarderColor;
			}
			else if (GameFlow.Instance.m_Rules.m_Inflation < this.m_GameDifficulty.m_Inflation)
			{
				houseRuleSlider.m_DifficultyColor.color = this.m_EasierColor;
			}
			else
			{
				houseRuleSlider.m_DifficultyColor.color = Color.white;
			}
			uiStartGame.Instance.m_GameConfig.RefreshDiff();
		}

		public void UpdateGold(float _f)
		{
			HouseRuleSlider houseRuleSlider = this.m_Sliders[FTK_gameParams.ID.deliver_gold];
			houseRuleSlider.m_Slider.value = _f;
			FTK_gameParams gameParams = FTK_gameParamsDB.Get(FTK_gameParams.ID.deliver_gold);
			// Uses the same unit conversion as inflation, but stores the value in the generic
			// parameter table and applies no tint.
			float value = _f / gameParams.m_SliderScale;
			houseRuleSlider.m_ValueText.text = (value * gameParams.m_DisplayScale).ToString();
			GameFlow.Instance.m_Rules.m_Params[FTK_gameParams.ID.deliver_gold] = value;
			uiStartGame.Instance.m_GameConfig.RefreshDiff();
		}

		public uiFTKButton m_BackBtn;

		public uiFTKButton m_ResetBtn;

		/// <summary>
		/// Row tint used when the chosen value makes the game harder than the difficulty default.
		/// </summary>
		public Color m_HarderColor;

		public Color m_EasierColor;

		public HouseRuleSlider m_DefaultSlider;

		public ObjectBuffer<HouseRuleSlider> m_SliderPools;

		/// <summary>
		/// Difficulty chosen in Show; its defaults drive locking and tinting in the handlers.
		/// </summary>
		private GameDifficulty m_GameDifficulty;

		/// <summary>
		/// Rows spawned by the latest Show, keyed by rule ID; each handler finds its row here.
		/// </summary>
		private Dictionary<FTK_gameParams.ID, HouseRuleSlider> m_Sliders = new Dictionary<FTK_gameParams.ID, HouseRuleSlider>();

		private Dictionary<FTK_gameParams.ID, Action<float>> m_OnChange;
	}
}
