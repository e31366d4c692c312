/*
 * Runs the shared weather: a global Sun, Rain or Chaos state plus a separate sandstorm. UpdateTurn
 * picks the weather each turn and sends changes by name through RPCAllSelf to SetNewGlobalWeather
 * and StormToggle, which is why those two carry PunRPC. SetNewGlobalWeather switches rain effects
 * on every hex and starts TransitionRain. That coroutine moves m_TransitionAlpha between 0 and 1
 * over m_TransitionTimeTotal seconds and refreshes lighting each frame. The FTKSerialize fields
 * are saved, and after loading, the current weather is applied again from scratch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeatherManager : GameLogicManagerBase
{
	public override void Initialize(bool _isLoadGame)
	{
		// The integer Random.Range excludes its upper bound, so the clock starts at 4 to 7 turns.
		this.m_GlobalWeatherClock = UnityEngine.Random.Range(4, 8);
		this.m_IsInTransition = false;
		base.RPCAllSelf("SetNewGlobalWeather", new object[]
		{
			this.m_CurrentGlobalWeather,
			false
		});
	}

	public override void StateDataDeserializeDone()
	{
		base.StateDataDeserializeDone();
		// Forced, so the effects for the loaded weather are rebuilt as if the previous state were
		// Sun.
		base.RPCAllSelf("SetNewGlobalWeather", new object[]
		{
			this.m_CurrentGlobalWeather,
			true
		});
	}

	private IEnumerator TransitionRain(bool _toggle, WeatherManager.GlobalWeatherType _fromWeatherType)
	{
		if (_toggle)
		{
			bool playRainSound = true;
			// The rain sound is skipped only when the game definition overrides the rain type to
			// Snow.
			if (GameDefinition.Instance.m_OverrideRainType && GameDefinition.Instance.m_RainType == WeatherManager.RainType.Snow)
			{
				playRainSound = false;
			}
			if (playRainSound)
			{
				AudioManager.Instance.AudioEvent((int)AK.EVENTS.PLAY_AMB_EX_SPC_RAIN, null);
				this.m_IsRainSoundOn = true;
			}
			this.m_IsInTransition = true;
			this.m_TransitionTime = 0f;
			// Fade in: alpha climbs with elapsed time, so 2.5 s into a 5 s transition gives 0.5.
			while (this.m_TransitionTime < this.m_TransitionTimeTotal)
			{
				this.m_TransitionTime += Time.deltaTime;
				this.m_TransitionAlpha = Mathf.Clamp01(this.m_TransitionTime / this.m_TransitionTimeTotal);
				FTKHub.Instance.m_TimeOfDayProperties.CheckUpdateLighting();
				yield return null;
			}
		}
		else
		{
			this.m_IsInTransition = true;
			this.m_TransitionTime = this.m_TransitionTimeTotal;
			while (this.m_TransitionTime > 0f)
			{
				this.m_TransitionTime -= Time.deltaTime;
				this.m_TransitionAlpha = Mathf.Clamp01(this.m_TransitionTime / this.m_TransitionTimeTotal);
				FTKHub.Instance.m_TimeOfDayProperties.CheckUpdateLighting();
				yield return null;
			}
			// After fading out, the hex effect of the weather being left is switched off, and the
			// rain sound is stopped if this manager started it.
			if (_fromWeatherType == WeatherManager.GlobalWeatherType.Rain)
			{
				this.GlobalRainToggle(false);
			}
			else if (_fromWeatherType == WeatherManager.GlobalWeatherType.Chaos)
			{
				this.GlobalChaosRainToggle(false);
			}
			if (this.m_IsRainSoundOn)
			{
				this.m_IsRainSoundOn = false;
				AudioManager.Instance.AudioEvent((int)AK.EVENTS.STOP_AMB_EX_SPC_RAIN, null);
			}
		}
		this.m_IsInTransition = false;
		// The last frame may overshoot the total or drop below zero, so the clamp pins the final
		// alpha at exactly 1 or 0.
		this.m_TransitionAlpha = Mathf.Clamp01(this.m_TransitionTime / this.m_TransitionTimeTotal);
		FTKHub.Instance.m_TimeOfDayProperties.CheckUpdateLighting();
		yield break;
	}

	public bool IsInTransition()
	{
		return this.m_IsInTransition;
	}

	[PunRPC]
	public void StormToggle(bool _toggle)
	{
		foreach (HexInfo hexInfo in GameFlowMC.Instance.m_HexInfos)
		{
			hexInfo.EnableStorm(_toggle);
		}
		// Only the master client clears the storm clock; every client updates the hex effects and
		// the active flag.
		if (!_toggle && PhotonNetwork.isMasterClient)
		{
			this.m_SandStormClock = 0;
		}
		this.m_SandStormActive = _toggle;
	}

	public void GlobalChaosRainToggle(bool _toggle)
	{
		foreach (HexInfo hexInfo in GameFlowMC.Instance.m_HexInfos)
		{
			hexInfo.EnableChaosRain(_toggle);
		}
	}

	public void GlobalRainToggle(bool _toggle)
	{
		foreach (HexInfo hexInfo in GameFlowMC.Instance.m_HexInfos)
		{
			hexInfo.EnableRain(_toggle);
		}
	}

	[PunRPC]
	public void SetNewGlobalWeather(WeatherManager.GlobalWeatherType _weather, bool _forceUpdate)
	{
		// A repeat of the current weather is ignored unless forced.
		if (this.m_CurrentGlobalWeather == _weather && !_forceUpdate)
		{
			return;
		}
		WeatherManager.GlobalWeatherType currentGlobalWeather = this.m_CurrentGlobalWeather;
		if (_forceUpdate)
		{
			currentGlobalWeather = WeatherManager.GlobalWeatherType.Sun;
		}
		this.m_CurrentGlobalWeather = _weather;
		// From Rain: Chaos swaps rain for chaos rain and fades in, while Sun clears both and fades
		// out. From Sun: Rain or Chaos turns its own effect on and fades in. From Chaos: Sun
		// clears both and fades out, while Rain swaps chaos rain for rain and fades in. Leaving
		// Rain or Chaos also ends any sandstorm.
		if (currentGlobalWeather == WeatherManager.GlobalWeatherType.Rain)
		{
			WeatherManager.GlobalWeatherType currentGlobalWeather2 = this.m_CurrentGlobalWeather;
			if (currentGlobalWeather2 != WeatherManager.GlobalWeatherType.Rain)
			{
				if (currentGlobalWeather2 != WeatherManager.GlobalWeatherType.Sun)
				{
					if (currentGlobalWeather2 == WeatherManager.GlobalWeatherType.Chaos)
					{
						this.GlobalRainToggle(false);
						this.GlobalChaosRainToggle(true);
						// The from-type is read only when fading out, so passing Rain has no
						// effect on this fade in.
						base.StartCoroutine(this.TransitionRain(true, WeatherManager.GlobalWeatherType.Rain));
					}
				}
				else
				{
					this.GlobalRainToggle(false);
					this.GlobalChaosRainToggle(false);
					base.StartCoroutine(this.TransitionRain(false, WeatherManager.GlobalWeatherType.Rain));
				}
			}
			this.StormToggle(false);
		}
		else if (currentGlobalWeather == WeatherManager.GlobalWeatherType.Sun)
		{
			WeatherManager.GlobalWeatherType currentGlobalWeather3 = this.m_CurrentGlobalWeather;
			if (currentGlobalWeather3 != WeatherManager.GlobalWeatherType.Rain)
			{
				if (currentGlobalWeather3 != WeatherManager.GlobalWeatherType.Sun)
				{
					if (currentGlobalWeather3 == WeatherManager.GlobalWeatherType.Chaos)
					{
						this.GlobalRainToggle(false);
						this.GlobalChaosRainToggle(true);
						base.StartCoroutine(this.TransitionRain(true, WeatherManager.GlobalWeatherType.Sun));
					}
				}
			}
			else
			{
				this.GlobalRainToggle(true);
				this.GlobalChaosRainToggle(false);
				base.StartCoroutine(this.TransitionRain(true, WeatherManager.GlobalWeatherType.Sun));
			}
		}
		else if (currentGlobalWeather == WeatherManager.GlobalWeatherType.Chaos)
		{
			WeatherManager.GlobalWeatherType currentGlobalWeather4 = this.m_CurrentGlobalWeather;
			if (currentGlobalWeather4 != WeatherManager.GlobalWeatherType.Rain)
			{
				if (currentGlobalWeather4 == WeatherManager.GlobalWeatherType.Sun)
				{
					this.GlobalRainToggle(false);
					this.GlobalChaosRainToggle(false);
					// Fading out from Chaos switches chaos rain off again at the end of the fade.
					base.StartCoroutine(this.TransitionRain(false, WeatherManager.GlobalWeatherType.Chaos));
				}
			}
			else
			{
				this.GlobalRainToggle(true);
				this.GlobalChaosRainToggle(false);
				base.StartCoroutine(this.TransitionRain(true, WeatherManager.GlobalWeatherType.Chaos));
			}
			this.StormToggle(false);
		}
	}

	private void ApplyLightning()
	{
		// Lightning is skipped when the overworld camera is inactive. Otherwise the round is put
		// on hold until UnleashLightning resumes it.
		if (FTKHub.Instance.m_OverworldCamera.gameObject.activeSelf)
		{
			GameLogic.Instance.SetWaitRound();
			// The count is rolled as a float and then truncated, so a roll of 3.7 from (1, 4)
			// gives 3 strikes.
			float num = UnityEngine.Random.Range(this.m_LightningCountRange.x, this.m_LightningCountRange.y);
			int num2 = (int)num;
			base.StartCoroutine(this.UnleashLightning(num2));
		}
	}

	private IEnumerator UnleashLightning(int _count)
	{
		while (_count > 0)
		{
			// If no hex is found, this strike is skipped but still counted.
			HexLand hl = FTKHex.Instance.GetRandomHexNearPlayers(this.m_LightningDistanceToPlayer, 0f, true, true, false, true, false);
			if (hl)
			{
				GameObject le = PhotonNetwork.InstantiateSceneObject(this.m_LightningPrefab.name, hl.transform.position, Quaternion.identity, 0, null);
				// Unity's null check turns true once the spawned effect is destroyed, so strikes
				// play one after another.
				while (le != null)
				{
					yield return null;
				}
			}
			_count--;
			yield return null;
		}
		GameLogic.Instance.ResumeWaitRound();
		yield break;
	}

	private void CheckRain()
	{
		// Lightning can strike only while it is already raining.
		if (this.m_CurrentGlobalWeather == WeatherManager.GlobalWeatherType.Rain && UnityEngine.Random.value < this.m_ChanceOfLightning)
		{
			this.ApplyLightning();
		}
	}

	public override void UpdateTurn(bool _isNewRound)
	{
		// Priority each turn: full chaos forces Chaos, leaving chaos returns to Sun, an active
		// disciple forces Rain, and otherwise the clock decides. The chaos and disciple branches
		// pin the clock at 0, so it re-rolls on the first normal turn. Storm handling runs only in
		// the last branch.
		if (this.IsItChaosWeather())
		{
			this.m_GlobalWeatherClock = 0;
			if (this.m_CurrentGlobalWeather != WeatherManager.GlobalWeatherType.Chaos)
			{
				base.RPCAllSelf("SetNewGlobalWeather", new object[]
				{
					WeatherManager.GlobalWeatherType.Chaos,
					false
				});
			}
		}
		else if (this.m_CurrentGlobalWeather == WeatherManager.GlobalWeatherType.Chaos)
		{
			base.RPCAllSelf("SetNewGlobalWeather", new object[]
			{
				WeatherManager.GlobalWeatherType.Sun,
				false
			});
		}
		else if (HauntManager.IsDiscipleActive(false))
		{
			this.m_GlobalWeatherClock = 0;
			if (this.m_CurrentGlobalWeather != WeatherManager.GlobalWeatherType.Rain)
			{
				base.RPCAllSelf("SetNewGlobalWeather", new object[]
				{
					WeatherManager.GlobalWeatherType.Rain,
					false
				});
			}
		}
		else
		{
			// When the clock runs out, rain is rolled against the definition's chance and then
			// held for its rain or dry turn count. CheckRain runs before Rain is sent, so
			// lightning depends on the weather as it stood.
			this.m_GlobalWeatherClock--;
			if (this.m_GlobalWeatherClock <= 0)
			{
				if (UnityEngine.Random.value < GameDefinition.Instance.m_ChanceOfRain)
				{
					this.CheckRain();
					this.m_GlobalWeatherClock = GameDefinition.Instance.m_HoldRainForTurns;
					base.RPCAllSelf("SetNewGlobalWeather", new object[]
					{
						WeatherManager.GlobalWeatherType.Rain,
						false
					});
				}
				else
				{
					this.m_GlobalWeatherClock = GameDefinition.Instance.m_HoldNoRainForTurns;
					base.RPCAllSelf("SetNewGlobalWeather", new object[]
					{
						WeatherManager.GlobalWeatherType.Sun,
						false
					});
				}
			}
			else
			{
				this.CheckRain();
			}
			// A sandstorm starts only by chance while it is neither raining nor night, lasts 1 to
			// 3 turns, and is stopped when the clock counts down to 0.
			if (this.m_SandStormClock < 1)
			{
				if (UnityEngine.Random.value < GameDefinition.Instance.m_ChanceOfStorm && !this.IsItRaining() && !FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
				{
					base.RPCAllSelf("StormToggle", new object[]
					{
						true
					});
					this.m_SandStormClock = UnityEngine.Random.Range(1, 4);
				}
			}
			else
			{
				this.m_SandStormClock--;
				if (this.m_SandStormClock == 0)
				{
					base.RPCAllSelf("StormToggle", new object[]
					{
						false
					});
				}
			}
		}
	}

	public bool IsItStormy()
	{
		// Reads the storm clock, not m_SandStormActive.
		return this.m_SandStormClock > 0;
	}

	public bool IsItChaosWeather()
	{
		return uiStartGame.Instance.m_GameStarted && (!!GameFlow.Instance.FullChaos);
	}

	public bool IsItRaining()
	{
		return this.m_CurrentGlobalWeather == WeatherManager.GlobalWeatherType.Rain;
	}

	[FTKSerialize]
	public WeatherManager.GlobalWeatherType m_CurrentGlobalWeather;

	/// <summary>
	/// Turns left before the next rain roll.
	/// </summary>
	[FTKSerialize]
	public int m_GlobalWeatherClock;

	[FTKSerialize]
	public int m_SandStormClock;

	[FTKSerialize]
	public bool m_SandStormActive;

	public float m_ChanceOfLightning;

	public LightningEffect m_LightningPrefab;

	/// <summary>
	/// x is the lower and y the upper bound of the strike-count roll.
	/// </summary>
	public Vector2 m_LightningCountRange;

	public float m_LightningDistanceToPlayer;

	/// <summary>
	/// 0 at the end of a fade out and 1 at the end of a fade in; set on every transition frame.
	/// </summary>
	public float m_TransitionAlpha;

	/// <summary>
	/// Seconds for a full fade in or out.
	/// </summary>
	public float m_TransitionTimeTotal = 5f;

	private float m_TransitionTime;

	[NonSerialized]
	public bool m_IsInTransition;

	public TimeOfDayProperties.LightingValues m_DaytimeRainLighting;

	public TimeOfDayProperties.LightingValues m_NighttimeRainLighting;

	public TimeOfDayProperties.LightingValues m_ChaosRainLighting;

	[NonSerialized]
	public bool m_IsRainSoundOn;

	public enum EnviroDamageType
	{
		None,
		Cold
	}

	public enum GlobalWeatherType
	{
		Sun,
		Rain,
		Chaos
	}

	public enum RainType
	{
		None,
		Normal,
		Snow
	}

	public enum StormType
	{
		None,
		Sandstorm,
		Blizzard
	}
}
