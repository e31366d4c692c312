/*
 * Runs the day and night lighting cycle over the rounds of a game day. UpdateLightingValues turns
 * the per-phase presets in m_TODLightingValues into round spans, with day phases sharing the day
 * rounds and Night taking the rest. It then precomputes a lighting state, a phase and a colour for
 * every round. On a round change, SetTimeOfDay or CheckUpdateLighting start LerpToTime, which
 * blends the live scene state toward that round's values over m_Transition seconds. ApplyToGame
 * mixes in weather lighting, and ApplyRaw writes lights, ambient, shader globals and audio
 * parameters. m_InTransition and m_IsRoundUpdated let a round change during a running blend
 * restart it rather than launch a second coroutine.
 */
using FullInspector;
using UnityEngine.Rendering;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeOfDayProperties : BaseBehavior
{ 
	/// <summary>
	/// One complete lighting state: sun, moon and town lights, trilight ambient, water shading and
	/// day ambience level; methods mutate the instance in place and return it for chaining.
	/// </summary>
	[Serializable]
    public class LightingValues
    {
        public Color LightColor;
		public float Intensity;
        public float m_MoonIntensity;
		public float m_RealMoonIntensity;
        public float m_TownLightIntensity;
		public Vector3 Rotation;

        public Color SkyColor;
        public Color EquatorColor;
		public Color GroundColor;
		public float AmbientIntensity;
		public Color WaterReflectionColor;
		public float WaterShininess;
        /// <summary>
        /// ApplyRaw sends this as the day ambience RTPC and 100 minus it as the evening one, so 70
        /// yields 70 and 30.
        /// </summary>
        public float DaySoundAmount;

        public LightingValues()
        {

        }

        /// <summary>
        /// Each line reads only the field it writes, so this may be passed as _from or _to. Unity's
        /// Lerp and Slerp clamp _alpha to 0..1.
        /// </summary>
        public LightingValues Lerp(LightingValues _from, LightingValues _to, float _alpha)
        {
            LightColor = Color.Lerp(_from.LightColor, _to.LightColor, _alpha);
            Intensity = Mathf.Lerp(_from.Intensity, _to.Intensity, _alpha);
            m_MoonIntensity = Mathf.Lerp(_from.m_MoonIntensity, _to.m_MoonIntensity, _alpha);
			m_RealMoonIntensity = Mathf.Lerp(_from.m_RealMoonIntensity, _to.m_RealMoonIntensity, _alpha);
            m_TownLightIntensity = Mathf.Lerp(_from.m_TownLightIntensity, _to.m_TownLightIntensity, _alpha);
            
            // Blending through quaternions takes the shortest arc, so 350 to 10 degrees passes
            // through 0 rather than 180; the result comes back as 0..360 Euler angles.
            var rotFrom = Quaternion.Euler(_from.Rotation);
            var rotTo = Quaternion.Euler(_to.Rotation);
            var rotResult = Quaternion.Slerp(rotFrom, rotTo, _alpha);
            Rotation = rotResult.eulerAngles;
            
            SkyColor = Color.Lerp(_from.SkyColor, _to.SkyColor, _alpha);
            GroundColor = Color.Lerp(_from.GroundColor, _to.GroundColor, _alpha);
            EquatorColor = Color.Lerp(_from.EquatorColor, _to.EquatorColor, _alpha);
            AmbientIntensity = Mathf.Lerp(_from.AmbientIntensity, _to.AmbientIntensity, _alpha);
            WaterReflectionColor = Color.Lerp(_from.WaterReflectionColor, _to.WaterReflectionColor, _alpha);
            WaterShininess = Mathf.Lerp(_from.WaterShininess, _to.WaterShininess, _alpha);
            DaySoundAmount = Mathf.Lerp(_from.DaySoundAmount, _to.DaySoundAmount, _alpha);

            return this;
        }

        public LightingValues CopyFrom(LightingValues _src)
        {
            LightColor = _src.LightColor;
            Intensity = _src.Intensity;
            m_MoonIntensity = _src.m_MoonIntensity;
			m_RealMoonIntensity = _src.m_RealMoonIntensity;
            m_TownLightIntensity = _src.m_TownLightIntensity;
            Rotation = _src.Rotation;

            SkyColor = _src.SkyColor;
            GroundColor = _src.GroundColor;
            EquatorColor = _src.EquatorColor;
            AmbientIntensity = _src.AmbientIntensity;
            WaterReflectionColor = _src.WaterReflectionColor;
            WaterShininess = _src.WaterShininess;
            DaySoundAmount = _src.DaySoundAmount;

            return this;
        }

        /// <summary>
        /// Reads the live state: sun and moon lights, the current RenderSettings ambient (which may
        /// hold indoor diorama colours), and the water, town and sound values stored on _prop.
        /// </summary>
        public void RetrieveFromGame(TimeOfDayProperties _prop)
        {
            LightColor = _prop.m_Sun.color;
            Intensity = _prop.m_Sun.intensity;
            m_MoonIntensity = _prop.m_MoonLight.intensity;
			m_RealMoonIntensity = _prop.m_RealMoonLight.intensity;
            m_TownLightIntensity = _prop.m_TownLightIntensity;
            Rotation = _prop.m_Sun.transform.rotation.eulerAngles;

            SkyColor = RenderSettings.ambientSkyColor;
            GroundColor = RenderSettings.ambientGroundColor;
            EquatorColor = RenderSettings.ambientEquatorColor;
            AmbientIntensity = RenderSettings.ambientIntensity;

            WaterReflectionColor = _prop.m_WaterReflectionColor;
            WaterShininess = _prop.m_WaterShininess;
            DaySoundAmount = _prop.DaySoundAmount;
        }

        /// <summary>
        /// Pushes this state into the scene; RetrieveFromGame reads the same fields back.
        /// </summary>
        public void ApplyRaw(TimeOfDayProperties _prop)
        {
            _prop.m_Sun.color = LightColor;
            _prop.m_Sun.intensity = Intensity;
            _prop.m_MoonLight.intensity = m_MoonIntensity;
			_prop.m_RealMoonLight.intensity = m_RealMoonIntensity;
            _prop.m_Sun.transform.rotation = Quaternion.Euler(Rotation);

            // Trilight mode is forced so that the sky, equator and ground colours below take
            // effect.
            RenderSettings.ambientMode = AmbientMode.Trilight;
            RenderSettings.ambientSkyColor = SkyColor;
            RenderSettings.ambientGroundColor = GroundColor;
            RenderSettings.ambientEquatorColor = EquatorColor;
            RenderSettings.ambientIntensity = AmbientIntensity;

            _prop.m_WaterReflectionColor = WaterReflectionColor;
            _prop.m_WaterShininess = WaterShininess;

            Shader.SetGlobalColor("_ReflectColor", _prop.m_WaterReflectionColor);
            Shader.SetGlobalFloat("_Shininess", _prop.m_WaterShininess);

            // A light with intensity 0 or less is disabled rather than left on at zero.
            _prop.m_Sun.enabled = Intensity > 0;
            _prop.m_MoonLight.enabled = m_MoonIntensity > 0;
			_prop.m_RealMoonLight.enabled = m_RealMoonIntensity > 0;
            _prop.m_TownLightIntensity = m_TownLightIntensity;

            // Outside play mode only the stored field changes and GameLogic is not touched.
            if (Application.isPlaying)
            {
                GameLogic.Instance.m_TownManager.SetTownLight(m_TownLightIntensity);
            }

            // Runs after the outdoor values are written, so an active indoor diorama overrides
            // them: all three lights go off and the diorama's own ambient colours apply.
            if (FTKHub.Instance.m_ActiveDiorama && FTKHub.Instance.m_ActiveDiorama.gameObject.activeSelf)
            {
                var indoorDiorama = FTKHub.Instance.m_ActiveDiorama.GetComponent<DioramaIndoor>();

                if (indoorDiorama)
                {
                    FTKHub.Instance.m_TimeOfDayProperties.m_Sun.enabled = false;
                    FTKHub.Instance.m_TimeOfDayProperties.m_MoonLight.enabled = false;
					FTKHub.Instance.m_TimeOfDayProperties.m_RealMoonLight.enabled = false;
                    RenderSettings.ambientSkyColor = indoorDiorama.m_SkyColor;
                    RenderSettings.ambientGroundColor = indoorDiorama.m_GroundColor;
                    RenderSettings.ambientEquatorColor = indoorDiorama.m_EquatorColor;
                    RenderSettings.ambientIntensity = indoorDiorama.m_AmbientIntensity;
                }
            }

            _prop.DaySoundAmount = DaySoundAmount;
            AkSoundEngine.SetRTPCValue("AMB_DAY_VOLUME", DaySoundAmount);
            AkSoundEngine.SetRTPCValue("AMB_EVENING_VOLUME", 100 - DaySoundAmount);
            // Rain ambience volume follows the weather blend only while a weather transition runs;
            // an alpha of 0.4 sends 40.
            if (GameLogic.Instance.m_WeatherManager.m_IsInTransition)
            {
                AkSoundEngine.SetRTPCValue("Amb_Rain_Volume", GameLogic.Instance.m_WeatherManager.m_TransitionAlpha * 100);
            }
        }

        /// <summary>
        /// Picks the rain preset: chaos weather takes precedence, then night (checked on the hub's
        /// current phase, not _prop's), otherwise the daytime preset. This state is blended toward
        /// it by the weather alpha, so 0 applies this unchanged and 1 applies the rain preset.
        /// </summary>
        public void ApplyToGame(TimeOfDayProperties _prop)
        {
            WeatherManager ctrl = GameLogic.Instance.m_WeatherManager;
            LightingValues applyValue = ctrl.m_DaytimeRainLighting;
            if (ctrl.m_CurrentGlobalWeather == WeatherManager.GlobalWeatherType.Chaos)
            {
                applyValue = ctrl.m_ChaosRainLighting;
            }
            else if (FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD == TimeOfDay.Night)
            {
                applyValue = ctrl.m_NighttimeRainLighting;
            }

            // A fresh instance keeps this state unmodified across frames.
            LightingValues result = new LightingValues();
            result.Lerp(this, applyValue, ctrl.m_TransitionAlpha);
            // The sun keeps this state's rotation, so weather never moves it.
            result.Rotation = Rotation;
            result.ApplyRaw(_prop);
        }

	}
    /// <summary>
    /// Order matters: the round walk advances phases by incrementing the value and wraps Night back
    /// to Dawn.
    /// </summary>
    public enum TimeOfDay
    {
        Dawn,
        Morning,
        MidDay,
        Evening,
        Dusk,
        Night
    }
    /// <summary>
    /// TimeAmount is a relative weight; RoundSpan is the number of rounds FitToRounds assigns from
    /// it.
    /// </summary>
    [Serializable]
    public class LightingDuration
    {
        public float TimeAmount;
        public int RoundSpan;
    }
    [Serializable]
    public class TODLightingValue
    {
        public LightingDuration m_LightingDuration;
        public LightingValues m_LightingValues;
    }
    /// <summary>
    /// Every phase reached by the round walk, and the phase before m_GameLevelStartTime, must have
    /// an entry, since lookups index it directly.
    /// </summary>
    public Dictionary<TimeOfDay, TODLightingValue> m_TODLightingValues;

    /// <summary>
    /// Registers this instance with the hub and builds the tables with 10 day rounds; the remaining
    /// rounds of the day go to Night.
    /// </summary>
    void Start()
    {
        FTKHub.Instance.m_TimeOfDayProperties = this;
        UpdateLightingValues(10);
    }

    /// <summary>
    /// Spans must be computed first, because the per-round tables are laid out from them.
    /// </summary>
    public void UpdateLightingValues(int _dayRoundCount)
    {
        CalculateLightingValues(m_TODLightingValues, _dayRoundCount);
        CalculateLightingEachRound();
    }
	
	/// <summary>
	/// Splits the presets into day phases and Night, sums their weights (each truncated to int),
	/// and fits each group into its share. With 14 rounds per day and 10 day rounds, Night gets 4
	/// rounds.
	/// </summary>
	static void CalculateLightingValues(Dictionary<TimeOfDay, TimeOfDayProperties.TODLightingValue> _values, int _useDayRound)
    {
        float fullDayRound = GameFlow.Instance.RoundsPerDay;
        int nightRound = GameFlow.Instance.RoundsPerDay - _useDayRound;
        int totalTOD = 0;
        int totalNight = 0;
        List<TimeOfDayProperties.TODLightingValue> lightTODs = new List<TODLightingValue>();
        List<TimeOfDayProperties.TODLightingValue> lightNights = new List<TODLightingValue>();

        foreach (var k in _values.Keys)
        {
            if (k != TimeOfDay.Night)
            {
                totalTOD += (int)_values[k].m_LightingDuration.TimeAmount;
                lightTODs.Add(_values[k]);
            }
            else
            {
                totalNight += (int)_values[k].m_LightingDuration.TimeAmount;
                lightNights.Add(_values[k]);
            }
        }
        FitToRounds(lightTODs, totalTOD, _useDayRound);
        FitToRounds(lightNights, totalNight, nightRound);
    }

    /// <summary>
    /// Each entry gets TimeAmount / _rounds * _allocRounds, scaled by the multiplier and rounded.
    /// If the rounded spans exceed the allocation, the multiplier drops by 0.1 and all spans are
    /// recomputed. Weights 2, 1, 1 summing to 4 with 8 rounds give 4, 2, 2 on the first pass. A
    /// total below the allocation is not padded.
    /// </summary>
    static void FitToRounds(List<TimeOfDayProperties.TODLightingValue> _lightValues, int _rounds, int _allocRounds)
    {
		float multiplier = 1;
        int totalSpan;
        do
        {
            totalSpan = 0;
            foreach (var lig in _lightValues)
            {
                var span = lig.m_LightingDuration.TimeAmount / _rounds * _allocRounds;
                lig.m_LightingDuration.RoundSpan = FTKUtil.RoundToInt(span * multiplier);
                totalSpan += lig.m_LightingDuration.RoundSpan;
            }
            multiplier -= 0.1f;
        } while (totalSpan > _allocRounds && multiplier > 0);

        // Reached when the multiplier has stepped down to zero or below.
        if (multiplier <= 0)
        {
            Debug.LogError("Cannot Fit Round Span");
        }
    }

    /// <summary>
    /// Sum of all phase spans; after a successful fit it is at most RoundsPerDay.
    /// </summary>
    int GetTotalRoundSpans()
    {
        int total = 0;
        foreach (var time in m_TODLightingValues.Keys)
        {
            total += m_TODLightingValues[time].m_LightingDuration.RoundSpan;
        }
        return total;
    }

    /// <summary>
    /// Walks the rounds of the day from m_GameLevelStartTime, staying in each phase for its
    /// RoundSpan rounds. Each day round blends from the previous round toward the phase preset by
    /// tempRound / RoundSpan, so the phase's last round lands exactly on the preset. With Morning
    /// span 2, round one goes halfway, and round two (alpha 1) reaches the Morning preset.
    /// </summary>
    void CalculateLightingEachRound()
    {
        m_LightingValuesEachRound = new LightingValues[GameFlow.Instance.RoundsPerDay];
        m_TimeOfDayForRound = new TimeOfDay[GameFlow.Instance.RoundsPerDay];
        m_RoundColor = new Color[GameFlow.Instance.RoundsPerDay];

        TimeOfDay currentTime = m_GameLevelStartTime;
        int tempRound = 1;
        LightingValues preValue = new LightingValues();

        //Calculate from dawn
        for (int i = 0; i < GameFlow.Instance.RoundsPerDay; i++)
        {
            //Find next time of day with round span more than 0
            //Skip 0 round span time
            while (m_TODLightingValues[currentTime].m_LightingDuration.RoundSpan == 0)
            {
                // A phase with a RoundSpan of 0 is passed over entirely.
                currentTime++;
            }

            m_LightingValuesEachRound[i] = new LightingValues();
            m_TimeOfDayForRound[i] = currentTime;

            //First round
            if (i == 0)
            {
                // Seeds preValue with the preset of the phase before the start phase, wrapping
                // Dawn (0) to Night (5). preTime 0 makes the Lerp a plain copy.
                int preTod = 0;
                if (currentTime == 0)
                {
                    preTod = 5;
                }
                else
                {
                    preTod = (int)currentTime - 1;
                }
                float preTime = 0;
                preValue.Lerp(m_TODLightingValues[(TimeOfDay)preTod].m_LightingValues, m_TODLightingValues[currentTime].m_LightingValues, preTime);
            }

			// Night rounds take the Night preset as-is, with no gradual blend.
			if(currentTime == TimeOfDayProperties.TimeOfDay.Night)
			{
				m_LightingValuesEachRound[i].CopyFrom(m_TODLightingValues[TimeOfDayProperties.TimeOfDay.Night].m_LightingValues);
                m_RoundColor[i] = VisualParams.Instance.m_NightColor;
			}else{
                float alpha = (float)tempRound / (float)m_TODLightingValues[currentTime].m_LightingDuration.RoundSpan;
            	m_LightingValuesEachRound[i].Lerp(preValue, m_TODLightingValues[currentTime].m_LightingValues, alpha);
				// These provisional colours are replaced further down for day-phase rounds when
				// the matching boundary rounds are found.
				if (currentTime == TimeOfDay.Dawn || currentTime == TimeOfDay.Morning || currentTime == TimeOfDay.MidDay)
				{
                    Color col = Color.Lerp(VisualParams.Instance.m_DawnColor, VisualParams.Instance.m_MidDayColor, alpha);
					m_RoundColor[i] = col;
				}else{
                    Color col = Color.Lerp(VisualParams.Instance.m_DawnColor, VisualParams.Instance.m_MidDayColor, alpha);
					m_RoundColor[i] = col;
				}
			}

            // Carries this round forward as the starting point for the next round's blend.
            preValue.CopyFrom(m_LightingValuesEachRound[i]);

            tempRound++;
            // Once a phase has used its span, the walk moves to the next phase, and Night wraps to
            // Dawn.
            if (tempRound > m_TODLightingValues[currentTime].m_LightingDuration.RoundSpan)
            {
                tempRound = 1;
                if (currentTime == TimeOfDay.Night)
                {
                    currentTime = TimeOfDay.Dawn;
                }
                else
                {
                    currentTime++;
                }
            }
        }
        // Cyclic scan for boundaries: the first day round after night, the first and last MidDay
        // rounds, and the last round before night. A later match overwrites an earlier one, and
        // each index stays -1 when its boundary does not occur.
        int noMoonIndex = -1;
		int morningIndex = -1;
		int eveningIndex = -1;
        int firstMoonIndex = -1;
        for (int i=0; i < m_TimeOfDayForRound.Length; i++)
        {
            //Find index not moon;
            int nextIndex = (i + 1) % m_TimeOfDayForRound.Length;
            // The modulo makes the last round the predecessor of round 0.
            int preIndex = (i - 1 + m_TimeOfDayForRound.Length) % m_TimeOfDayForRound.Length;
            if (m_TimeOfDayForRound[i] != TimeOfDay.Night && m_TimeOfDayForRound[preIndex] == TimeOfDay.Night)
            {
                noMoonIndex = i;
            }
			if (m_TimeOfDayForRound[i] == TimeOfDay.MidDay && m_TimeOfDayForRound[preIndex] != TimeOfDay.MidDay)
            {
				morningIndex = i;
			}
			if (m_TimeOfDayForRound[i] == TimeOfDay.MidDay && m_TimeOfDayForRound[nextIndex] != TimeOfDay.MidDay)
            {
                eveningIndex = i;
            }
			if (m_TimeOfDayForRound[i] != TimeOfDay.Night && m_TimeOfDayForRound[nextIndex] == TimeOfDay.Night)
            {
                firstMoonIndex = i;
            }
        }
		
        for (int i=0; i < m_TimeOfDayForRound.Length; i++)
        {
            if (m_TimeOfDayForRound[i] == TimeOfDay.Night)
            {
                m_RoundColor[i] = VisualParams.Instance.m_NightColor;
            }
        }

		int roundCount = m_TimeOfDayForRound.Length;
		//Morning No Moon
		int morningMid = (eveningIndex + morningIndex)/2;
		if(noMoonIndex != -1)
		{
	        // Rounds from the first day round through morningMid, inclusive and wrapping:
	        // noMoonIndex 0, morningMid 5 and 14 rounds give (5+14-0)%14+1 = 6.
	        int noMoonRoundCount = ((morningMid + roundCount - noMoonIndex)%roundCount) + 1;
			for(int i=0; i<m_TimeOfDayForRound.Length; i++)
	        {
				if(((m_TimeOfDayForRound[i] == TimeOfDay.MidDay && i <= morningMid))
					|| m_TimeOfDayForRound[i] == TimeOfDay.Dawn || m_TimeOfDayForRound[i] == TimeOfDay.Morning)
	            {
					// Distance back from morningMid sets the colour: round 5 gets alpha 1 (midday
					// colour), and round 0 gets 1 - 5/6 = 1/6, near the dawn colour.
					float alpha = 1.0f - (float)((morningMid + roundCount - i) % roundCount)/(float)noMoonRoundCount;
	                Color col = Color.Lerp(VisualParams.Instance.m_DawnColor, VisualParams.Instance.m_MidDayColor, alpha);
	                m_RoundColor[i] = col;
	            }
	        }
		}

		//Dusk before Moon
        if (firstMoonIndex != -1)
        {
	        // Rounds from morningMid through the last round before night: firstMoonIndex 9 and
	        // morningMid 5 with 14 rounds give (9+14-5)%14+1 = 5.
	        int b4MoonRoundCount = ((firstMoonIndex + roundCount - morningMid)%roundCount) + 1;
			
            for (int i = 0; i < m_TimeOfDayForRound.Length; i++)
            {
				
				if((m_TimeOfDayForRound[i] == TimeOfDay.MidDay && i > morningMid)
					|| m_TimeOfDayForRound[i] == TimeOfDay.Evening || m_TimeOfDayForRound[i] == TimeOfDay.Dusk)
				{
					// Distance past morningMid moves the colour from midday back toward dawn:
					// round 6 gets 1/5 and round 9 gets 4/5.
					float alpha = (float)((i + (roundCount) - morningMid)%roundCount)/(float)b4MoonRoundCount;
					Color col = Color.Lerp(VisualParams.Instance.m_MidDayColor, VisualParams.Instance.m_DawnColor, alpha);
					m_RoundColor[i] = col;
				}
            }
        }
    }

    /// <summary>
    /// Responds to the round index from GameFlow, which must lie within m_TimeOfDayForRound.
    /// Passing from Night into Dawn shows the localized new-day alert. Any active diorama turns the
    /// moon light off, and an indoor one also turns off the sun and real moon and applies its own
    /// ambient.
    /// </summary>
    public void SetTimeOfDay()
    {
        LightingValues currentValue = new LightingValues();
        currentValue.RetrieveFromGame(this);
        int roundIndex = GameFlow.Instance.TimeIndex;
        if (m_CurrentTOD == TimeOfDay.Dusk && m_TimeOfDayForRound[roundIndex] == TimeOfDay.Night)
        {
        }
        else if (m_CurrentTOD == TimeOfDay.Night && m_TimeOfDayForRound[roundIndex] == TimeOfDay.Night)
        {

        }
        else if(m_CurrentTOD == TimeOfDay.Night && m_TimeOfDayForRound[roundIndex] == TimeOfDay.Dawn)
        {
            string newDayTextmisc = FTKHub.Localized<Google2u.TextMisc>("STR_newDayBegun");
            FTKUI.Instance.DisplayMessageAlert(new string[] { newDayTextmisc, string.Empty });
        }

        if (FTKHub.Instance.m_ActiveDiorama && FTKHub.Instance.m_ActiveDiorama.gameObject.activeSelf)
        {
            FTKHub.Instance.m_TimeOfDayProperties.m_MoonLight.enabled = false;
            if (FTKHub.Instance.m_ActiveDiorama is DioramaIndoor)
            {
                DioramaIndoor indoor = (DioramaIndoor)FTKHub.Instance.m_ActiveDiorama;
                FTKHub.Instance.m_TimeOfDayProperties.m_Sun.enabled = false;
                FTKHub.Instance.m_TimeOfDayProperties.m_RealMoonLight.enabled = false;
                RenderSettings.ambientSkyColor = indoor.m_SkyColor;
                RenderSettings.ambientGroundColor = indoor.m_GroundColor;
                RenderSettings.ambientEquatorColor = indoor.m_EquatorColor;
                RenderSettings.ambientIntensity = indoor.m_AmbientIntensity;
            }
        }

        // While a blend runs, flagging the update makes that coroutine restart from the current
        // scene state instead of starting a second one.
        if (m_InTransition)
        {
            m_IsRoundUpdated = true;
        }
        else
        {
            StartCoroutine(LerpToTime());
        }
    }

    /// <summary>
    /// Starts a blend only when none is running; unlike SetTimeOfDay, it does not flag a running
    /// blend to restart.
    /// </summary>
    public void CheckUpdateLighting()
    {
        if(!m_InTransition)
        {
            StartCoroutine(LerpToTime());
        }
    }

    /// <summary>
    /// Per frame, blends from the scene state captured at the start toward the current round's
    /// precomputed values, then snaps to them at the end.
    /// </summary>
    IEnumerator LerpToTime()
    {
        if (GameLogic.Instance.m_DayManager.m_IsTimeLapseMovie)
        {
            // In a time-lapse movie, the blend duration comes from the day manager's round time.
            FTKHub.Instance.m_TimeOfDayProperties.m_Transition = GameLogic.Instance.m_DayManager.m_TimeLapseRoundTime;
        }
        // Round index within the day: round 17 with 14 rounds per day gives index 3.
        m_TimeIndex = GameFlow.Instance.m_RoundCount % GameFlow.Instance.RoundsPerDay;

        LightingValues currentSunValue = new LightingValues();
        currentSunValue.RetrieveFromGame(this);

        TimeOfDay currentTOD = m_CurrentTOD;
        LightingValues newSunValue = new LightingValues();

        float currentTime = 0;
		
		// Set before the first yield so calls made meanwhile see a blend in progress.
		m_InTransition = true;
        do
        {
            if (m_IsRoundUpdated)
            {
                // Restart: recapture the live state and phase and reset the clock.
                currentSunValue.RetrieveFromGame(this);
                currentTOD = m_CurrentTOD;
                currentTime = 0;
                m_IsRoundUpdated = false;
            }

            // Elapsed fraction of the transition, clamped: 0.5 s into a 2 s transition gives 0.25.
            float alpha = Mathf.Clamp01(currentTime / m_Transition);
            // Recomputed each frame so that a round advance during the blend retargets it.
            m_TimeIndex = GameFlow.Instance.m_RoundCount % GameFlow.Instance.RoundsPerDay;

            newSunValue.Lerp(currentSunValue, m_LightingValuesEachRound[m_TimeIndex], alpha);
            // Dusk into Night: the moons fade in toward 1.18 and 1.0, and the sun rotation is held
            // where it started.
            if (currentTOD == TimeOfDay.Dusk && m_TimeOfDayForRound[m_TimeIndex] == TimeOfDay.Night)
            {
                m_MoonLight.intensity = Mathf.Lerp(0, 1.18F, alpha);
				m_RealMoonLight.intensity = Mathf.Lerp(0, 1.0f, alpha);
                newSunValue.Rotation = currentSunValue.Rotation;
            }
            else if (currentTOD == TimeOfDay.Night && m_TimeOfDayForRound[m_TimeIndex] == TimeOfDay.Dawn)
            {
				m_RealMoonLight.intensity = Mathf.Lerp(1, 0, alpha);
                // Night into Dawn: the sun swings from m_PreDuskRotation rather than its current
                // rotation.
                newSunValue.Rotation = Quaternion.Slerp(Quaternion.Euler(m_PreDuskRotation), Quaternion.Euler(m_LightingValuesEachRound[m_TimeIndex].Rotation), alpha).eulerAngles;
            }
            else if (currentTOD == TimeOfDay.Dawn && m_TimeOfDayForRound[m_TimeIndex] == TimeOfDay.Morning)
            {
                m_MoonLight.intensity = Mathf.Lerp(1.18F, 0, alpha);
            }
            else if (currentTOD == TimeOfDay.Morning)
            {
            }
            newSunValue.ApplyToGame(this);
            // currentTOD keeps the starting phase, so the special cases above stay fixed for the
            // whole blend while m_CurrentTOD already reports the target.
            m_CurrentTOD = m_TimeOfDayForRound[m_TimeIndex];

            currentTime += Time.deltaTime;
            yield return null;
        } while (currentTime <= m_Transition || GameLogic.Instance.m_WeatherManager.IsInTransition());
		
		m_InTransition = false;
        m_IsRoundUpdated = false;
        // Snaps to the exact precomputed round values once the blend ends.
        m_LightingValuesEachRound[m_TimeIndex].ApplyToGame(this);
        m_CurrentTOD = m_TimeOfDayForRound[m_TimeIndex];

        if (currentTOD == TimeOfDay.Dusk && m_TimeOfDayForRound[m_TimeIndex] == TimeOfDay.Night)
        {
            // After Dusk into Night, the sun returns to its rotation from the start of the blend.
            m_Sun.transform.rotation = Quaternion.Euler(currentSunValue.Rotation);
        }
    }

    /// <summary>
    /// Returns 0 when no round is Night, which is indistinguishable from night at round 0.
    /// </summary>
    public int GetFirstNightIndex()
    {
        for (int i = 0; i < m_TimeOfDayForRound.Length; i++)
        {
            if (m_TimeOfDayForRound[i] == TimeOfDay.Night)
            {
                return i;
            }
        }
        return 0;
    }

    public bool IsFirstNightIndex()
    {
        return GameFlow.Instance.TimeIndex == GetFirstNightIndex();
    }
    
    public bool IsFirstDayIndex()
    {
        // The first test uses GameFlow's TimeIndex, while the phase lookup uses this component's
        // m_TimeIndex.
        return GameFlow.Instance.TimeIndex == 0 && m_TimeOfDayForRound[m_TimeIndex] != TimeOfDay.Night;
    }

    /// <summary>
    /// Returns 0 when the current time of day is night.
    /// </summary>
    public int GetRoundsTillNight()
    {
        if (m_CurrentTOD == TimeOfDay.Night)
        {
            return 0;
        }

        // Counts day rounds from the current round, inclusive, to the end of the day without
        // wrapping: phases Dawn, Morning, Morning, Night, Night at index 1 give 2.
        int roundSpan = 0;
        for (int i = m_TimeIndex; i < m_TimeOfDayForRound.Length; i++)
        {
            if (m_TimeOfDayForRound[i] != TimeOfDay.Night)
            {
                roundSpan++;
            }
        }
        return roundSpan;
    }

    public int GetRoundsTillDusk()
    {
        // Rounds left after the current one until the end of the day array, whatever their phase:
        // 14 rounds at index 3 gives 10.
        return m_TimeOfDayForRound.Length - 1 - m_TimeIndex;
    }

    public void HardSetTimeOfDay(int _timeIndex)
    {
        // Jumps with no blend; 20 with 14 rounds per day gives 6. m_TimeIndex is not changed and a
        // running blend is not stopped.
        _timeIndex %= GameFlow.Instance.RoundsPerDay;

        m_CurrentTOD = m_TimeOfDayForRound[_timeIndex];
        m_LightingValuesEachRound[_timeIndex].ApplyToGame(this);

        // The moon light is turned on for Night only when no diorama is active.
        if (m_CurrentTOD == TimeOfDay.Night)
        {
            if (FTKHub.Instance.m_ActiveDiorama && FTKHub.Instance.m_ActiveDiorama.gameObject.activeSelf)
            {
                //Nothing
            }
            else
            {
                m_MoonLight.enabled = true;
            }
        }
        else
        {
            m_MoonLight.enabled = false;
        }
    }

    /// <summary>
    /// Shared by SetTimeOfDay, CheckUpdateLighting and LerpToTime to keep a single blend coroutine
    /// running.
    /// </summary>
    bool m_InTransition;
    bool m_IsRoundUpdated;

    public int mm_TransitionCycleValue = 1;

    /// <summary>
    /// Indexed by round within the day and rebuilt by CalculateLightingEachRound.
    /// </summary>
    [NonSerialized]
    public LightingValues[] m_LightingValuesEachRound;
    [NonSerialized]
    public TimeOfDay[] m_TimeOfDayForRound;
    /// <summary>
    /// Serialized, but rebuilt together with the other per-round tables.
    /// </summary>
    public Color[] m_RoundColor;

    public Light m_Sun;
	public Light m_RealMoonLight;
    /// <summary>
    /// LerpToTime fades this light toward 1.18 and m_RealMoonLight toward 1.0 at Dusk into Night.
    /// </summary>
    public Light m_MoonLight;
    [NonSerialized]
    public float m_WaterShininess;
    [NonSerialized]
    public Color m_WaterReflectionColor;
	/// <summary>
	/// Blend duration in seconds used by LerpToTime.
	/// </summary>
	public float m_Transition;
    [NonSerialized]
    public float m_TownLightIntensity;
	/// <summary>
	/// Phase assigned to round 0 of each day.
	/// </summary>
	public TimeOfDay m_GameLevelStartTime;
    public TimeOfDay m_CurrentTOD;
    public int m_TimeIndex;
    /// <summary>
    /// Sun rotation that the Night into Dawn blend starts from.
    /// </summary>
    public Vector3 m_PreDuskRotation;
    [NonSerialized]
    public float DaySoundAmount;

    /// <summary>
    /// Needs only the phase presets, not the per-round tables, but still reads the weather manager
    /// through ApplyToGame.
    /// </summary>
    public void PreviewSetTimeOfDay(TimeOfDay _tod)
    {
        m_CurrentTOD = _tod;
        m_TODLightingValues[_tod].m_LightingValues.ApplyToGame(this);
    }

    public bool IsItNight()
    {
        // The cheat flag forces a night result whatever the current phase.
        if (m_CurrentTOD == TimeOfDay.Night || GameCheat.Instance.m_IsNight)
        {
            return true;
        }
        return false;
    }
}
