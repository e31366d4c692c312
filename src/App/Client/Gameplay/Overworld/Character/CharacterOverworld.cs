/*
 * Animates a character's move from one hex to the next on the overworld. MoveCoroutine first sorts
 * the move into a kind: flying, sailing, changing carrier, or walking. Each frame it then moves
 * either the character or its carrier with every passenger until the mover reaches the target. At
 * the end it hands hex membership, the portrait holder and the animation over to the destination
 * hex and calls OnMoveOneHexFinish. MicroMove repositions a character inside a hex, and
 * AttackMoveCoroutine walks or sails it into m_HexLand, then waits on m_SyncWalkingCow before
 * continuing the given FSM. The remaining methods rebuild state after deserialization and answer
 * small queries about the current hex, its POI and visibility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;

public partial class CharacterOverworld : FTKNetworkNonMC
{
	/// <summary>
	/// Moves one step of a path. _moveCount is this step's index in a path of _pathLength steps, so
	/// only step 0 starts at minimum speed and only the last step slows down. In this method
	/// m_HexLand is the hex being left; _encounter and _decActionPoint are passed through to
	/// OnMoveOneHexFinish.
	/// </summary>
	private IEnumerator MoveCoroutine(HexLand _destLand, Vector3 _dest, Vector3 _startPos, Vector3 _startLook, float _startTime, int _moveCount, int _pathLength, Vector3 _destLookTarget, string _encounter, bool _decActionPoint)
	{
		// This initial value is replaced in every branch below.
		MoveType moveType = MoveType.LeaveBoat;
		bool inBoat = IsInBoat();
		bool destIsLand = !_destLand.IsWater();
		bool inAir = IsInAir();
		bool inAirShip = IsInAirShip();
		bool destIsBoat = _destLand.m_POI && _destLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Boat;
		MiniHexInfo carrier = null;
		BoatPrefab boatPrefab = null;
		Vector3 boatStartLook = Vector3.forward;
		bool playWalkAnim = false;
		bool stopBoatSound = false;
		if (inAir)
		{
			// With an air POI at the destination, the move is a transfer between airship and air
			// dock. Without one, the airship itself flies and carries its passengers.
			if (_destLand.m_AirPOI != null)
			{
				if (inAirShip)
				{
					if (_destLand.m_AirPOI.m_MiniHexType == MiniHexInfo.MiniHexType.AirShip)
					{
						moveType = MoveType.AirShipToAirShip;
					}
					else
					{
						moveType = MoveType.AirShipToAirDock;
					}
				}
				else if (_destLand.m_AirPOI.m_MiniHexType == MiniHexInfo.MiniHexType.AirShip)
				{
					moveType = MoveType.AirDockToAirShip;
				}
				else
				{
					moveType = MoveType.AirDockToAirDock;
				}
			}
			else
			{
				AudioManager.Instance.PlayAirShipMoveSound(true);
				moveType = MoveType.MoveAirShip;
				// Setting carrier switches the frame loop to moving the carrier and keeping the
				// passengers at fixed offsets from it.
				carrier = m_HexLand.m_AirPOI;
				MiniHexAirShip airShip = (MiniHexAirShip)carrier;
				airShip.m_Animator.SetTrigger("move");
			}
		}
		else if (inBoat)
		{
			// In Attack mode a boat passenger is treated as leaving the boat even when the
			// destination is water.
			if (destIsLand || m_MovementMode == MovementMode.Attack)
			{
				moveType = MoveType.LeaveBoat;
				stopBoatSound = true;
				playWalkAnim = true;
			}
			else if (destIsBoat)
			{
				moveType = MoveType.BoatToBoat;
				stopBoatSound = true;
			}
			else
			{
				moveType = MoveType.MoveBoat;
				carrier = m_HexLand.m_POI;
				// The hull's current facing is kept so its turn toward the travel direction can be
				// slerped from it.
				boatStartLook = carrier.transform.forward;
				boatPrefab = carrier.m_AttachedObject.GetComponent<BoatPrefab>();
				boatPrefab.ParticleEmit(true);
				boatPrefab.GetComponent<Animator>().SetTrigger("boatMove");
				// The sound starts only on the first step of a path and is stopped on the last, so
				// it plays through a multi-hex sail.
				if (_moveCount == 0)
				{
					AudioManager.Instance.PlayBoatMoveSound(boatPrefab);
				}
			}
		}
		else if (destIsBoat)
		{
			moveType = MoveType.EnterBoat;
			playWalkAnim = true;
		}
		else
		{
			moveType = MoveType.LandMove;
			playWalkAnim = true;
		}
		if (playWalkAnim)
		{
			SetOverworldAnimRPC("walk");
		}
		else
		{
			SetOverworldAnimRPC("idle");
		}
		Vector3 direction = _dest - _startPos;
		float moveDistance = direction.magnitude;
		direction /= moveDistance;
		// Carriers travel along the vector between the two hex transforms, not along _startPos to
		// _dest.
		Vector3 miniHexDiff = _destLand.transform.position - m_HexLand.transform.position;
		Vector3 boatDirection = miniHexDiff.normalized;
		float boatMoveDist = miniHexDiff.magnitude;
		float actualMoveSpeed = GameFlow.Instance.m_MoveSpeed;
		float acc = GameFlow.Instance.m_MoveAcceleration;
		float dec = GameFlow.Instance.m_MoveDecceleration;
		float maxSpeed = GameFlow.Instance.m_MoveSpeed;
		float minSpeed = GameFlow.Instance.m_MoveSpeedMin;
		if (moveType == MoveType.MoveBoat || moveType == MoveType.MoveAirShip)
		{
			actualMoveSpeed = GameFlow.Instance.m_BoatMoveSpeed;
			acc = GameFlow.Instance.m_BoatMoveAcceleration;
			dec = GameFlow.Instance.m_BoatMoveDecceleration;
			maxSpeed = GameFlow.Instance.m_BoatMoveSpeed;
			minSpeed = GameFlow.Instance.m_BoatMoveSpeedMin;
		}
		// Only the first step starts from minSpeed and accelerates. Later steps start at maxSpeed,
		// because actualMoveSpeed was initialised to the same setting as maxSpeed.
		if (_moveCount == 0)
		{
			actualMoveSpeed = minSpeed;
		}
		float positionAlpha = 0f;
		bool needScale = false;
		Vector3 startScale = Vector3.one;
		Vector3 endScale = Vector3.one;
		List<CharacterOverworld> passengerList = null;
		List<Vector3> cowPosInCarrier = null;
		uiPortraitHolder carrierPortraitHolder = null;
		bool arrangePlayersInDestHex = false;
		bool visible = true;
		bool visibleEnd = true;
		// This branch covers a character moving itself or transferring into an airship or boat.
		// Example: walking from a hex that shows full-scale ground players into one that does not
		// gives startScale one, endScale SCALE_TINY_VEC, visible during the move and hidden at the
		// end.
		if (!carrier || moveType == MoveType.AirShipToAirShip || moveType == MoveType.AirDockToAirShip || moveType == MoveType.BoatToBoat)
		{
			if (moveType != MoveType.AirShipToAirShip && moveType != MoveType.AirDockToAirShip && m_HexLand.IsFullscaleGroundPlayer())
			{
				startScale = Vector3.one;
				visible = true;
				visibleEnd = true;
			}
			else if (moveType == MoveType.AirShipToAirShip || moveType == MoveType.AirDockToAirShip)
			{
				// Transfers into an airship keep the character hidden for the whole move and skip
				// scaling.
				needScale = false;
				visible = false;
				visibleEnd = false;
			}
			else
			{
				needScale = true;
				startScale = SCALE_TINY_VEC;
				visible = true;
				visibleEnd = false;
			}
			if (moveType != MoveType.AirShipToAirShip && moveType != MoveType.AirDockToAirShip && _destLand.IsFullscaleGroundPlayer())
			{
				visible = true;
				endScale = Vector3.one;
				visibleEnd = true;
			}
			else
			{
				if (moveType == MoveType.AirShipToAirShip || moveType == MoveType.AirDockToAirShip)
				{
					visible = false;
					needScale = false;
					visibleEnd = false;
				}
				else
				{
					visible = true;
					needScale = true;
					endScale = SCALE_TINY_VEC;
					visibleEnd = false;
				}
				arrangePlayersInDestHex = true;
			}
		}
		else
		{
			// Passengers are hidden while the carrier travels. Each passenger's offset from the
			// carrier is captured so the group keeps its formation.
			needScale = false;
			visible = false;
			visibleEnd = false;
			// The copy is taken before the OnPlayerExit calls below, so the loop and all later
			// position updates use the passengers present at departure.
			passengerList = new List<CharacterOverworld>(carrier.m_CarryingPlayers);
			cowPosInCarrier = new List<Vector3>(carrier.m_CarryingPlayers.Count);
			foreach (CharacterOverworld passenger in passengerList)
			{
				cowPosInCarrier.Add(passenger.transform.position - carrier.transform.position);
				// If the source hex's only player is this passenger and the hex owns a portrait
				// holder, that holder is detached and reused to follow the carrier. Otherwise the
				// code after the loop creates a new holder.
				if (m_HexLand.m_PlayersInHex.Count == 1 && m_HexLand.m_PlayersInHex[0] == passenger && m_HexLand.m_PortraitHolder)
				{
					carrierPortraitHolder = m_HexLand.m_PortraitHolder;
					m_HexLand.m_PortraitHolder = null;
				}
				m_HexLand.OnPlayerExit(passenger);
			}
			if (carrierPortraitHolder == null)
			{
				carrierPortraitHolder = uiPortraitHolderManager.Instance.Create(carrier, passengerList);
			}
			else
			{
				carrierPortraitHolder.SetFollowCarrierPOI(carrier, passengerList, true);
			}
		}
		if (carrier)
		{
			foreach (CharacterOverworld passenger in passengerList)
			{
				passenger.SetVisible(visible);
			}
		}
		else
		{
			SetVisible(visible);
		}
		// Runs once per frame. Speed ramps up until positionAlpha reaches m_FullSpeedAt, falls
		// toward minSpeed only on the path's final step, and otherwise stays at maxSpeed. Sneak
		// mode replaces all of this with a fixed speed.
		while (true)
		{
			if (positionAlpha < GameFlow.Instance.m_FullSpeedAt)
			{
				actualMoveSpeed += acc * Time.deltaTime;
				actualMoveSpeed = Mathf.Min(actualMoveSpeed, maxSpeed);
			}
			else if (positionAlpha >= GameFlow.Instance.m_FullSpeedAt && _moveCount == _pathLength - 1)
			{
				actualMoveSpeed -= dec * Time.deltaTime;
				actualMoveSpeed = Mathf.Max(actualMoveSpeed, minSpeed);
			}
			else
			{
				actualMoveSpeed = maxSpeed;
			}
			if (m_MovementMode == MovementMode.Sneak)
			{
				actualMoveSpeed = GameFlow.Instance.m_MoveSneakSpeed;
			}
			if (carrier)
			{
				carrier.transform.position += actualMoveSpeed * Time.deltaTime * boatDirection;
				int j = 0;
				foreach (CharacterOverworld passenger in passengerList)
				{
					passenger.transform.position = carrier.transform.position + cowPosInCarrier[j++];
				}
			}
			else if (moveDistance > 0.001f)
			{
				// When _dest equals _startPos, moveDistance is zero and this step is skipped.
				base.transform.position += actualMoveSpeed * Time.deltaTime * direction;
			}
			// dot projects the remaining vector onto the travel direction and the loop ends once
			// it is 0.01 or less. Example: with direction (1,0,0) and 0.05 units of overshoot, the
			// remaining vector is (-0.05,0,0), so dot is -0.05 and the loop breaks.
			float dot = 0f;
			if (moveType == MoveType.MoveBoat || moveType == MoveType.MoveAirShip)
			{
				miniHexDiff = _destLand.transform.position - carrier.transform.position;
				// positionAlpha is the fraction of the distance covered. Example: boatMoveDist 4
				// with 1 unit remaining gives proj 0.25 and alpha 0.75.
				float proj = miniHexDiff.magnitude / boatMoveDist;
				positionAlpha = 1f - proj;
				if (moveType == MoveType.MoveBoat)
				{
					// The facing reaches the travel direction once alpha hits m_LookCompleteAt.
					// Example: with m_LookCompleteAt 0.5 and alpha 0.25, the slerp parameter is
					// 0.5, so the turn is half done.
					Vector3 lookAt = Vector3.Slerp(boatStartLook, boatDirection, Mathf.Clamp01(positionAlpha / GameFlow.Instance.m_LookCompleteAt));
					carrier.transform.LookAt(carrier.transform.position + lookAt);
					dot = Vector3.Dot(boatDirection, miniHexDiff);
				}
				else
				{
					// The airship's stop test projects onto direction, the character's _startPos
					// to _dest vector, rather than boatDirection.
					dot = Vector3.Dot(direction, miniHexDiff);
				}
			}
			else
			{
				Vector3 diff = _dest - base.transform.position;
				float proj = diff.magnitude / moveDistance;
				positionAlpha = 1f - proj;
				Vector3 lookAt = Vector3.Slerp(_startLook, direction, Mathf.Clamp01(positionAlpha / GameFlow.Instance.m_LookCompleteAt));
				if (m_MovementMode == MovementMode.Sneak)
				{
					// When sneaking, the character turns toward _destLookTarget instead of its
					// travel direction.
					Vector3 sneakPeekDir = _destLookTarget - base.transform.position;
					sneakPeekDir.Normalize();
					lookAt = Vector3.Slerp(_startLook, sneakPeekDir, Mathf.Clamp01(positionAlpha / GameFlow.Instance.m_LookCompleteAt));
				}
				base.transform.LookAt(base.transform.position + lookAt);
				dot = Vector3.Dot(direction, diff);
			}
			// Overshooting can push alpha outside 0 to 1. Clamping keeps the scale lerp below from
			// extrapolating.
			positionAlpha = Mathf.Clamp01(positionAlpha);
			if (needScale)
			{
				if (carrier)
				{
					Vector3 scale = Vector3.Lerp(startScale, endScale, positionAlpha);
					foreach (CharacterOverworld passenger in passengerList)
					{
						passenger.m_Navigator.localScale = scale;
					}
				}
				else
				{
					m_Navigator.localScale = Vector3.Lerp(startScale, endScale, positionAlpha);
				}
			}
			if (dot <= 0.01f)
			{
				break;
			}
			yield return null;
		}
		if (carrier)
		{
			foreach (CharacterOverworld passenger in passengerList)
			{
				passenger.SetVisible(visibleEnd);
			}
		}
		else
		{
			SetVisible(visibleEnd);
		}
		// Carrier sounds are stopped only when this is the last step of the path.
		bool lastMove = _moveCount == _pathLength - 1;
		if (carrier)
		{
			if (boatPrefab)
			{
				boatPrefab.ParticleEmit(false);
				boatPrefab.GetComponent<Animator>().SetTrigger("boatStop");
				if (lastMove)
				{
					AudioManager.Instance.StopBoatMoveSound();
				}
			}
			else
			{
				MiniHexAirShip airShip = (MiniHexAirShip)carrier;
				airShip.m_Animator.SetTrigger("idle");
				if (lastMove)
				{
					AudioManager.Instance.PlayAirShipMoveSound(false);
				}
			}
			// Snapping the carrier onto the destination hex indices replaces its frame-stepped,
			// overshot position.
			carrier.PlaceAt(_destLand.m_ParentIndex, _destLand.m_Index);
			carrierPortraitHolder.SetFollowCarrierPOI(null, null, true);
			// The travelling portrait holder becomes the destination's holder if the destination
			// has none. Otherwise it is destroyed, so the hex keeps its existing holder.
			if (!_destLand.m_PortraitHolder)
			{
				_destLand.m_PortraitHolder = carrierPortraitHolder;
				carrierPortraitHolder.SetHexLand(_destLand);
			}
			else
			{
				UnityEngine.Object.Destroy(carrierPortraitHolder.gameObject);
			}
			int i = 0;
			if (carrier.m_MiniHexType == MiniHexInfo.MiniHexType.Boat)
			{
				MiniHexBoat boat = (MiniHexBoat)carrier;
				// m_DisableBoardingSound is true only around the OnPlayerEnter calls for the
				// arriving passengers.
				boat.m_DisableBoardingSound = true;
			}
			foreach (CharacterOverworld passenger in passengerList)
			{
				passenger.transform.position = carrier.transform.position + cowPosInCarrier[i++];
				// Passengers are re-placed at their recorded offsets from the snapped carrier
				// before entering the hex. The flag passed is false only when leaving an airship.
				_destLand.OnPlayerEnter(passenger, !inAirShip);
			}
			if (carrier.m_MiniHexType == MiniHexInfo.MiniHexType.Boat)
			{
				MiniHexBoat boat = (MiniHexBoat)carrier;
				boat.m_DisableBoardingSound = false;
			}
		}
		else
		{
			// Snaps to _dest because the last frame step usually overshoots it.
			base.transform.position = _dest;
			if (m_MovementMode == MovementMode.Sneak)
			{
				Vector3 sneakPeekDir = _destLookTarget - base.transform.position;
				base.transform.LookAt(base.transform.position + sneakPeekDir);
			}
			else
			{
				base.transform.LookAt(base.transform.position + direction);
			}
			// Exit from the source hex is called before entry to the destination. The flag is
			// false only for the two transfers into an airship, the cases that kept the character
			// hidden.
			m_HexLand.OnPlayerExit(this);
			_destLand.OnPlayerEnter(this, moveType != MoveType.AirShipToAirShip && moveType != MoveType.AirDockToAirShip);
		}
		m_HexLand.SetIdle();
		base.transform.position = _dest;
		// Attack and Sneak modes end in combatIdle. Otherwise, at the path's end or on a real
		// encounter, the character uses combatIdle if it shares the hex with another player and
		// idle if not. A mid-path step with no encounter keeps the animation set before the loop.
		if (m_MovementMode == MovementMode.Attack)
		{
			SetOverworldAnimRPC("combatIdle");
		}
		else if (m_MovementMode == MovementMode.Sneak)
		{
			SetOverworldAnimRPC("combatIdle");
		}
		else if (lastMove || !string.IsNullOrEmpty(_encounter) && _encounter != "nothing")
		{
			if (_destLand.m_PlayersInHex.Count > 1)
			{
				SetOverworldAnimRPC("combatIdle");
			}
			else
			{
				SetOverworldAnimRPC("idle");
			}
		}
		if (stopBoatSound)
		{
			AudioManager.Instance.StopBoatMoveSound();
		}
		// Only the owner sends "arrived" to the movement FSM. OnMoveOneHexFinish runs wherever
		// this coroutine runs.
		if (IsOwner)
		{
			FTKUtil.SendEventSubFSM(FTKHub.Instance.m_Movement, "arrived");
		}
		OnMoveOneHexFinish(_encounter, _decActionPoint);
	}

	/// <summary>
	/// Does nothing while waiting for respawn. If a micro move is already flagged as running, the
	/// new one starts from the current position and facing instead of _startPos, so the character
	/// does not jump back.
	/// </summary>
	public void StartMicroMove(Vector3 _startPos, Vector3 _destPos, Vector3 _startLook, Vector3 _destLook, CharacterOverworld _lookAtCow)
	{
		if (!m_WaitForRespawn)
		{
			if (m_IsMicroMoveRunning)
			{
				StopCoroutine("MicroMove");
				SetOverworldAnimRPC("idle");
				StartCoroutine(MicroMove(base.transform.position, _destPos, base.transform.forward, _destLook, _lookAtCow));
			}
			else
			{
				StartCoroutine(MicroMove(_startPos, _destPos, _startLook, _destLook, _lookAtCow));
			}
		}
	}

	private IEnumerator MicroMove(Vector3 _startPos, Vector3 _destPos, Vector3 _startLook, Vector3 _destLook, CharacterOverworld _lookAtCow)
	{
		m_IsMicroMoveRunning = true;
		SetOverworldAnimRPC("walk");
		float positionAlpha = 0f;
		float actualMoveSpeed = GameLogic.Instance.m_MicroMoveSpeed;
		Vector3 direction = _destPos - _startPos;
		float moveDistance = direction.magnitude;
		// A move shorter than 0.001 only turns the character to face _lookAtCow or _destLook and
		// waits one frame.
		if (Extensions.AlmostEquals(moveDistance, 0f, 0.001f))
		{
			if (_lookAtCow)
			{
				base.transform.LookAt(_lookAtCow.transform.position);
			}
			else
			{
				base.transform.LookAt(base.transform.position + _destLook);
			}
			yield return null;
		}
		else
		{
			direction.Normalize();
			while (true)
			{
				base.transform.position += actualMoveSpeed * Time.deltaTime * direction;
				Vector3 diff = base.transform.position - _startPos;
				// proj is the distance travelled along direction in world units. The check below
				// uses the fraction travelled, and whichever exit fires first ends the loop before
				// the snap to _destPos.
				float proj = Vector3.Dot(diff, direction);
				if (!(proj <= 0.99f))
				{
					break;
				}
				positionAlpha = Mathf.Clamp01(diff.magnitude / moveDistance);
				Vector3 lookAt = Vector3.Slerp(_startLook, direction, positionAlpha);
				if (_lookAtCow)
				{
					base.transform.LookAt(_lookAtCow.transform.position);
				}
				else
				{
					base.transform.LookAt(base.transform.position + lookAt);
				}
				if (!(positionAlpha <= 0.99f))
				{
					break;
				}
				yield return null;
			}
		}
		// Whatever the exit path, the move ends exactly at _destPos, facing _destLook, in
		// combatIdle, with the running flag cleared.
		base.transform.position = _destPos;
		base.transform.LookAt(base.transform.position + _destLook);
		SetOverworldAnimRPC("combatIdle");
		m_IsMicroMoveRunning = false;
	}

	/// <summary>
	/// Here m_HexLand is the hex being moved into. If the character was on a boat and that hex is
	/// Sea, the boat at _boatID sails there carrying its players; otherwise the character walks.
	/// </summary>
	private IEnumerator AttackMoveCoroutine(bool _wasOnBoat, HexLandID _boatID, Vector3 _lookAt, ContinueFSM _cfsm)
	{
		bool moveBoat = false;
		if (_wasOnBoat && m_HexLand.m_Type == HexLand.Type.Sea)
		{
			moveBoat = true;
		}
		if (moveBoat)
		{
			HexLand boatHex = _boatID.GetHexLand();
			MiniHexBoat boat = (MiniHexBoat)boatHex.m_POI;
			BoatPrefab boatPrefab = boat.m_AttachedObject.GetComponent<BoatPrefab>();
			boatPrefab.ParticleEmit(true);
			boatPrefab.GetComponent<Animator>().SetTrigger("boatMove");
			AudioManager.Instance.PlayBoatMoveSound(boatPrefab);
			List<CharacterOverworld> otherCharacterOnBoat = boatHex.m_PlayersInHex;
			Vector3 diff = m_HexLand.transform.position - boatHex.transform.position;
			Vector3 direction = diff.normalized;
			float moveDistance = diff.magnitude;
			float positionAlpha = 0f;
			float actualMoveSpeed = GameFlow.Instance.m_BoatMoveSpeed;
			float acc = GameFlow.Instance.m_BoatMoveAcceleration;
			float dec = GameFlow.Instance.m_BoatMoveDecceleration;
			float maxSpeed = GameFlow.Instance.m_BoatMoveSpeed;
			float minSpeed = GameFlow.Instance.m_BoatMoveSpeedMin;
			actualMoveSpeed = minSpeed;
			while (true)
			{
				// Progress is measured from the boat's position. The boat speeds up until
				// m_FullSpeedAt and slows down after it.
				diff = m_HexLand.transform.position - boat.transform.position;
				positionAlpha = 1f - Mathf.Clamp01(diff.magnitude / moveDistance);
				if (positionAlpha < GameFlow.Instance.m_FullSpeedAt)
				{
					actualMoveSpeed += acc * Time.deltaTime;
					actualMoveSpeed = Mathf.Min(actualMoveSpeed, maxSpeed);
				}
				else if (positionAlpha >= GameFlow.Instance.m_FullSpeedAt)
				{
					actualMoveSpeed -= dec * Time.deltaTime;
					actualMoveSpeed = Mathf.Max(actualMoveSpeed, minSpeed);
				}
				else
				{
					actualMoveSpeed = maxSpeed;
				}
				boat.transform.position += actualMoveSpeed * Time.deltaTime * direction;
				Vector3 lookAt = Vector3.Slerp(_lookAt, direction, Mathf.Clamp01(positionAlpha / GameFlow.Instance.m_LookCompleteAt));
				boat.transform.LookAt(boat.transform.position + lookAt);
				// The character is pinned to the boat's position and shares its facing.
				base.transform.position = boat.transform.position;
				base.transform.LookAt(base.transform.position + lookAt);
				float dot = Vector3.Dot(direction, diff);
				if (!(dot <= 0.01f))
				{
					yield return null;
					continue;
				}
				break;
			}
			boatPrefab.ParticleEmit(false);
			boatPrefab.GetComponent<Animator>().SetTrigger("boatStop");
			AudioManager.Instance.StopBoatMoveSound();
			// otherCharacterOnBoat is boatHex's own player list, so it is copied before
			// OnPlayerExit is called for each player.
			List<CharacterOverworld> playerOnBoat = new List<CharacterOverworld>(otherCharacterOnBoat);
			foreach (CharacterOverworld player in playerOnBoat)
			{
				boatHex.OnPlayerExit(player);
			}
			foreach (CharacterOverworld player in playerOnBoat)
			{
				m_HexLand.OnPlayerEnter(player, true);
				// Each player is placed at the next party slot returned by PartyPlacementAdd1 on
				// the target hex.
				Vector3 destPos = m_HexLand.PartyPlacementAdd1();
				player.transform.position = destPos;
			}
			// The boat is placed on the target hex only once that hex has no POI left.
			while (m_HexLand.m_POI != null)
			{
				yield return null;
			}
			boat.PlaceAt(m_HexLand.m_ParentIndex, m_HexLand.m_Index);
		}
		else
		{
			if (!m_WaitForRespawn)
			{
				SetOverworldAnimRPC("walk");
			}
			Vector3 _startLook = base.transform.forward;
			Vector3 diff = m_HexLand.transform.position - base.transform.position;
			float moveDistance = diff.magnitude;
			Vector3 direction = diff.normalized;
			float actualMoveSpeed = GameFlow.Instance.m_MoveSpeed;
			while (true)
			{
				base.transform.position += actualMoveSpeed * Time.deltaTime * direction;
				// This alpha uses the diff from the previous frame, because diff is only refreshed
				// after the look update.
				float positionAlpha = 1f - diff.magnitude / moveDistance;
				Vector3 lookAt = Vector3.Slerp(_startLook, direction, Mathf.Clamp01(positionAlpha / GameFlow.Instance.m_LookCompleteAt));
				base.transform.LookAt(base.transform.position + lookAt);
				diff = m_HexLand.transform.position - base.transform.position;
				float dot = Vector3.Dot(direction, diff);
				if (!(dot <= 0.01f))
				{
					yield return null;
					continue;
				}
				break;
			}
		}
		m_MovementMode = MovementMode.Normal;
		if (!m_WaitForRespawn)
		{
			SetOverworldAnimRPC("idle");
		}
		// The FSM continuation runs in a separate coroutine, and a non-owner reports the finished
		// walk to the owner by RPC.
		if (_cfsm != null)
		{
			StartCoroutine(AttackMoveCoroutine2(_cfsm));
		}
		if (!IsOwner)
		{
			RPCOwner("ClientWalkFinishedRPC");
		}
	}

	/// <summary>
	/// Waits until m_SyncWalkingCow drops to zero, then continues the FSM and clears
	/// m_RecievedItemThisTurn.
	/// </summary>
	private IEnumerator AttackMoveCoroutine2(ContinueFSM _cfsm)
	{
		while (m_SyncWalkingCow > 0)
		{
			yield return null;
		}
		_cfsm.Continue();
		m_RecievedItemThisTurn = false;
	}

	/// <summary>
	/// Stores the current hex ID for serialization, or the spawn hex when the character is on no
	/// hex. StateDataDeserializeDone turns it back into m_SpawnHex.
	/// </summary>
	public override void StateDataSerializePrepare()
	{
		base.StateDataSerializePrepare();
		if (m_HexLand != null)
		{
			m_SerializedHexLandID = new HexLandID(m_HexLand);
		}
		else
		{
			m_SerializedHexLandID = new HexLandID(m_SpawnHex);
		}
	}

	/// <summary>
	/// Equips one of each item ID in the table; the counts are ignored. The keys are copied into an
	/// array first and the loop runs over that array.
	/// </summary>
	public void ApplyEquip(Dictionary<FTK_itembase.ID, int> _countTable)
	{
		FTK_itembase.ID[] itemIds = new FTK_itembase.ID[_countTable.Keys.Count];
		_countTable.Keys.CopyTo(itemIds, 0);
		FTK_itembase.ID[] toEquip = itemIds;
		foreach (FTK_itembase.ID itemId in toEquip)
		{
			AddAndEquipItem(itemId, false);
		}
	}

	/// <summary>
	/// m_IsLoading is true for the whole restore. In single player the character gets photon ID 1.
	/// Each equipment container is re-equipped, and an empty right hand gets unarmed. The avatar is
	/// then created, the spawn hex resolved and the character placed, before the ping and death
	/// state are restored.
	/// </summary>
	[PunRPC]
	public override void StateDataDeserializeDone()
	{
		m_IsLoading = true;
		base.StateDataDeserializeDone();
		if (!GameLogic.Instance.IsMultiplayer())
		{
			m_FTKPlayerID.SetPhotonID(1);
		}
		m_PlayerInventory.Setup();
		ApplyEquip(m_PlayerInventory.Get(PlayerInventory.ContainerID.Belt).m_CountDictionary);
		ApplyEquip(m_PlayerInventory.Get(PlayerInventory.ContainerID.Trinket).m_CountDictionary);
		ApplyEquip(m_PlayerInventory.Get(PlayerInventory.ContainerID.Neck).m_CountDictionary);
		ApplyEquip(m_PlayerInventory.Get(PlayerInventory.ContainerID.LeftHand).m_CountDictionary);
		ApplyEquip(m_PlayerInventory.Get(PlayerInventory.ContainerID.RightHand).m_CountDictionary);
		ApplyEquip(m_PlayerInventory.Get(PlayerInventory.ContainerID.Foot).m_CountDictionary);
		ApplyEquip(m_PlayerInventory.Get(PlayerInventory.ContainerID.Body).m_CountDictionary);
		ApplyEquip(m_PlayerInventory.Get(PlayerInventory.ContainerID.Head).m_CountDictionary);
		// This check runs after all containers are applied, so unarmed is only equipped when the
		// saved right hand held nothing.
		if (m_PlayerInventory.Get(PlayerInventory.ContainerID.RightHand).m_CountDictionary.Keys.Count == 0)
		{
			EquipItemRPC(FTK_itembase.ID.unarmed, false);
		}
		CreateAvatarAndFX();
		// The spawn hex is resolved from the serialized ID before PlaceAtStart, which depends on
		// m_SpawnHex.
		m_SpawnHex = FTKHub.Instance.GetHexLand(m_SerializedHexLandID);
		PlaceAtStart();
		if (m_PingHex != HexLandID.NullHexLandID)
		{
			m_PingHex.GetHexLand().Ping(true, this);
		}
		if (m_WaitForRespawn)
		{
			SetDeath(true);
		}
		m_IsLoading = false;
	}

	public void SetCameraTarget(bool _offTurnOptional = true)
	{
		m_FollowHelper.SetCameraTarget(_offTurnOptional);
	}

	/// <summary>
	/// Snaps the character onto the hex on all clients, itself included, using the hex's parent and
	/// own indices.
	/// </summary>
	public void ArrivedOnHexLand(HexLand _hexLand)
	{
		RPCAllSelf("SnapToRPC", _hexLand.m_ParentIndex, _hexLand.m_Index, false, true);
	}

	public MiniHexInfo GetMiniHexInfo()
	{
		if (m_HexLand.m_POI)
		{
			return m_HexLand.m_POI;
		}
		return null;
	}

	public HexLand GetHexLand()
	{
		return m_HexLand;
	}

	public bool GetIsInPOI()
	{
		return m_InPOI;
	}

	/// <summary>
	/// True only when the hex has a POI whose asset has already appeared.
	/// </summary>
	public bool IsPOISpawned()
	{
		return m_HexLand.m_POI != null && m_HexLand.m_POI.m_AssetAppeared;
	}

	public bool IsStillAlive()
	{
		return m_CharacterStats.m_HealthCurrent <= 0 || true;
	}

	/// <summary>
	/// Routes the FSM to "MiniEncounter" only when the character is on the ground, the hex has an
	/// encounterable POI and no encounter has happened on this hex yet. Every other case goes to
	/// "Continue".
	/// </summary>
	public void ShouldHaveEncounter(ContinueFSM _cfsm)
	{
		if (!IsPlayerOnGround() || !m_HexLand.m_POI || m_HadEncounterThisHex)
		{
			_cfsm.Continue("Continue");
		}
		else if (m_HexLand.m_POI.IsEncounterable())
		{
			_cfsm.Continue("MiniEncounter");
		}
		else
		{
			_cfsm.Continue("Continue");
		}
	}

	public PlayMakerFSM GetTurnEngage()
	{
		return m_TurnEngage;
	}

	public void FocusFX()
	{
		RPCAllSelf("FocusFxRPC");
	}

	[PunRPC]
	public void FocusFxRPC()
	{
		// Uses the current dummy's FX while a dummy exists and the overlay camera is active, and
		// the overworld dummy's FX otherwise.
		if (m_CurrentDummy && OverlayCamera.Instance.gameObject.activeSelf)
		{
			m_CurrentDummy.m_DummyFX.FocusFXOn();
		}
		else
		{
			m_OverworldDummyFX.FocusFXOn();
		}
	}

	public void EnterPOI(bool _isEnter)
	{
		EnterPOIRPC(_isEnter);
	}

	private void UpdatePortraitStatus(bool _isEnter)
	{
		if (m_Portrait == null)
		{
			return;
		}
		Debug.LogError("Never called");
		// Inside a POI that scales players down, the portrait joins the group when several players
		// share the hex and shows alone when there is one. Outside such a POI it leaves the group
		// and is hidden.
		if (_isEnter && m_HexLand && ((m_HexLand.m_POI && m_HexLand.m_POI.IsScaleDownPlayer()) || (m_HexLand.m_AirPOI && m_HexLand.m_AirPOI.IsScaleDownPlayer())))
		{
			if (m_HexLand.m_PlayersInHex.Count > 1)
			{
				uiPortraitGroup.Instance.Add(m_Portrait);
				m_Portrait.gameObject.SetActive(false);
			}
			else
			{
				uiPortraitGroup.Instance.Remove(m_Portrait);
				m_Portrait.gameObject.SetActive(true);
			}
		}
		else
		{
			uiPortraitGroup.Instance.Remove(m_Portrait);
			m_Portrait.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns false outside a POI. On the ground the result follows the POI's IsScaleDownPlayer.
	/// In the air it is true when the air POI carries this character or is an air dock.
	/// </summary>
	public bool ShouldShrinkPlayer()
	{
		if (!m_InPOI)
		{
			return false;
		}
		bool result = false;
		if (IsPlayerOnGround())
		{
			result = m_HexLand.m_POI && m_HexLand.m_POI.IsScaleDownPlayer();
		}
		else
		{
			result = m_HexLand.m_AirPOI && (m_HexLand.m_AirPOI.m_CarryingPlayers.Contains(this) || m_HexLand.m_AirPOI.m_AirDock);
		}
		return result;
	}

	public void SetVisible(bool _v)
	{
		m_Avatar.SetVisible(_v);
	}

	/// <summary>
	/// Returns false when there is no avatar.
	/// </summary>
	public bool IsVisible()
	{
		return m_Avatar && m_Avatar.m_Visible;
	}
}
