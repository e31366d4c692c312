/*
 * Renders one instantiated target (an item, a character, an enemy, a map point of interest or
 * utility art) with a disabled camera into a RenderTexture, and can copy the result into a
 * Texture2D. Init sets the size first. Snapshot places a target and renders it once.
 * SetTargetObject followed by StartRenderStream keeps rendering in Update, until Stop or for a
 * counted number of frames. SetTargetPosition lines the target up with a named camera point in its
 * own hierarchy. Clear destroys the target or puts it away.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GridEditor;
using UnityEngine.UI;

public class OffscreenCamera : MonoBehaviour
{
	public Transform m_TargetTransform;

	public bool m_IsRendering = false;
	/// <summary>
	/// Counts down the frames still to render; when it reaches zero, Update drops the copy texture
	/// and calls Stop.
	/// </summary>
	public int m_RenderOneFrame = 0;
	[System.NonSerialized] public RenderTexture m_RenderTexture;
	[System.NonSerialized] public Texture2D m_Texture2D;
	[System.NonSerialized] public GameObject m_TargetObject;
	[System.NonSerialized] public bool m_InUse = false;

	/// <summary>
	/// When set, StartRenderStream fills a Texture2D on the RawImage instead of returning the live
	/// RenderTexture.
	/// </summary>
	public static bool ForceSnapShot = false;

	private Camera m_Camera;
	private GameObject m_ActiveMiniDiorama;

	private int m_Width;
	private int m_Height;

	public bool test;

	private  class SnapShotRequest
	{

	}

	List<SnapShotRequest> m_Requests = new List<SnapShotRequest>();

	public enum TargetType
	{
		Normal,
		MiniDiorama
	}
	private TargetType m_TargetType;

	/// <summary>
	/// Must run before any rendering; Update does nothing while the RenderTexture made here is
	/// null.
	/// </summary>
	public void Init(int _w, int _h)
	{
		m_Width = _w;
		m_Height = _h;
		m_RenderTexture = new RenderTexture(m_Width, m_Height, 24);
	}

	void Awake()
	{
		// The camera is disabled so it draws only on explicit Render calls, and it has to be on
		// the same GameObject as this component.
		m_Camera = GetComponent<Camera>();
		m_Camera.renderingPath = RenderingPath.DeferredShading;
		m_Camera.enabled = false;
		m_IsRendering = false;
	}

	void Update()
	{
		if (!m_IsRendering && m_RenderOneFrame == 0)
			return;

		if (m_RenderTexture == null)
			return;

		DoRender();

		// For example, StartRenderStream sets 2, so this Update and the next each render once, and
		// the second one stops and clears the target.
		if (m_RenderOneFrame > 0)
		{
			--m_RenderOneFrame;

			if (m_RenderOneFrame == 0)
			{
				m_Texture2D = null;
				Stop();
			}
		}

	}

	public void DoRender()
	{
		// The RenderTexture is made active so ReadPixels copies from it, and the previously active
		// texture is restored afterwards so other rendering is unaffected.
		m_Camera.targetTexture = m_RenderTexture;
		RenderTexture currentRT = RenderTexture.active;
		RenderTexture.active = m_Camera.targetTexture;

		m_Camera.Render();

		if (m_Texture2D)
		{
			// Copies from the bottom-left corner at the Texture2D's own size, which can differ
			// from the RenderTexture's size; Apply uploads the pixels.
			m_Texture2D.ReadPixels(new Rect(0, 0, m_Texture2D.width, m_Texture2D.height), 0, 0);
			m_Texture2D.Apply();
		}

		RenderTexture.active = currentRT;
	}

	private void SetRenderTexture(Texture2D _texture)
	{
		m_Texture2D = _texture;
	}

	private RenderTexture GetRenderStream()
	{
		return m_RenderTexture;
	}

	private void InstantiateTarget(GridEditor.FTK_itembase.ID _itemID)
	{
		m_TargetObject = FTKHub.Instance.CreateLootDisplayObject(_itemID).gameObject;
		m_TargetObject.SetActive(true);
		FTKHub.SetEncounterLayer(m_TargetObject);
	}

	private void InstantiateTarget(MiniHexInfo _poi, CharacterEventListener.DisplayLayer _layer)
	{
		HexLand poi = _poi.m_HexLand;

		// Towns render their database render asset. Other points of interest clone their attached
		// object, and for enemies and enemy camps the listener is also linked to this camera and
		// starts its intro animation.
		if (_poi is MiniHexTown)
		{
			MiniHexTown mht = (MiniHexTown)_poi;
			m_TargetObject = Instantiate(mht.GetTownDBEntry().m_RenderAsset);
		}
		else
		{
			m_TargetObject = Instantiate(_poi.m_AttachedObject);
			if (_poi.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || _poi.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
			{
				CharacterEventListener cel = m_TargetObject.GetComponent<CharacterEventListener>();
				if (cel)
				{
					cel.m_OffscreenCamera = this;
					cel.SetDisplayLayer(CharacterEventListener.DisplayLayer.Encounter, 0);
					cel.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Intro);
				}
			}
		}

		m_TargetObject.transform.parent = transform;

		// Objects that carry a HideInOverworld part get that part switched back on so it shows in
		// this view.
		HideInOverworld hio = m_TargetObject.GetComponent<HideInOverworld>();
		if (hio)
		{
			hio.m_HideInOverworld.gameObject.SetActive(true);
		}

                        FTKHub.SetEncounterLayer(m_TargetObject);
	}

	/// <summary>
	/// Walks the clip's events in list order against elapsed time t, sending an audio event for
	/// each "Foley" event whose time has passed and skipping the others. It stops scanning at the
	/// first event still in the future, so events are expected in time order. A clip with no events
	/// still yields once, because the loop is do-while.
	/// </summary>
	private IEnumerator PlayIntoSoundCoroutine(AnimationClip _clip)
	{
		int i = 0;
		float t = 0f;
		do
		{
			bool done = false;
			while (!done && (i < _clip.events.Length))
			{
				AnimationEvent ae = _clip.events[i];
				if (ae.time <= t)
				{
					if (ae.functionName == "Foley")
					{
						AudioManager.Instance.AudioEvent(ae.stringParameter, null);
					}
					++i;
				}
				else
				{
					done = true;
				}
			}
			t += Time.deltaTime;
			yield return null;
		} while(i < _clip.events.Length);
	}

	private void InstantiateTarget(CharacterEventListener _avatar, CharacterEventListener.DisplayLayer _layer, int _layerFlag, bool _isPoseState)
	{
		CharacterEventListener cel_inst = Instantiate(_avatar);
		// AlwaysAnimate keeps the copy animating even though no enabled camera sees it.
		cel_inst.m_Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
		cel_inst.SetVisible(true);
		m_TargetObject = cel_inst.gameObject;
		cel_inst.m_OffscreenCamera = this;
		// Enemies are set up as overworld hex figures and scaled evenly by their overworld scale;
		// other characters only refresh their weapon layer weights.
		if(cel_inst.m_EnemyID != FTK_enemyCombat.ID.None)
		{
			cel_inst.InitializeOverworldHex(cel_inst.m_EnemyID.ToString(), true);
			m_TargetObject.transform.parent = transform;
			m_TargetObject.transform.localScale = new Vector3(cel_inst.m_OverworldScale, cel_inst.m_OverworldScale, cel_inst.m_OverworldScale);
		}
		else
		{
			cel_inst.UpdateWeaponLayerWeight();
		}
		
	
		cel_inst.SetDisplayLayer(_layer, _layerFlag);
		cel_inst.m_UseLightProbe = false;
		cel_inst.m_UpdateOffscreen = true;

		FTKUtil.SetLightProbe(cel_inst.gameObject, cel_inst.m_UseLightProbe);
		FTKUtil.SetUpdateOffscreen(cel_inst.gameObject, cel_inst.m_UpdateOffscreen);

		// A character waiting to respawn is sent the Revive trigger, and the portrait pose is
		// skipped.
		if(cel_inst.m_CharacterOverworld && cel_inst.m_CharacterOverworld.m_WaitForRespawn)
		{
			//characters should recover after their downed animation is done
			_isPoseState = false;
			cel_inst.GetComponent<Animator>().SetTrigger("Revive");
		}
		
		//Play pose state if applicable
		if (_isPoseState && cel_inst.m_Animator)
		{
			AnimationClip portraitClip = null;
			// The last clip named "portrait" wins; sampling it at time 1.0 applies the pose right
			// away instead of waiting for the animator to advance.
			foreach (AnimationClip ac in cel_inst.m_Animator.runtimeAnimatorController.animationClips)
			{
				if (ac.name == "portrait")
				{
					portraitClip = ac;
				}
			}
			
			if (portraitClip)
			{
				cel_inst.m_Animator.Play("Portrait");
				portraitClip.SampleAnimation(cel_inst.gameObject, 1.0f);
			}
		}
	}

        /// <summary>
        /// Searches for the camera point by _camName anywhere under the target, then by _camName2,
        /// then at CameraRoot/_camName. A character waiting to respawn falls back to
        /// CameraRoot/DeadCam. With no match, the target is placed 3 units along its parent's
        /// forward axis.
        /// </summary>
        private void SetTargetPosition(string _camName, string _camName2)
        {
                bool found = false;
                Transform camTrans = null;
                bool _parentInCharRoot = true;
                if (!string.IsNullOrEmpty(_camName))
                {
                        camTrans = FTKUtil.FindTransformRecursive(m_TargetObject.transform, _camName);
                        if (camTrans == null)
                        {
                                if (!string.IsNullOrEmpty(_camName2))
                                        camTrans = FTKUtil.FindTransformRecursive(m_TargetObject.transform, _camName2);

                                if (camTrans == null)
                                {
                                        _parentInCharRoot = false;
                                        camTrans = m_TargetObject.transform.Find("CameraRoot/" + _camName);
                                }
                        }
                }
                if (camTrans == null)
                {
                	CharacterEventListener cel = m_TargetObject.GetComponent<CharacterEventListener>();
                	if (cel && cel.m_CharacterOverworld && cel.m_CharacterOverworld.m_WaitForRespawn)
                	{
                		camTrans = m_TargetObject.transform.Find("CameraRoot/DeadCam");
                		_parentInCharRoot = false;
                	}
                }
                if (camTrans)
                {
                        // The camera point is detached, the target is put under it with its world
                        // pose unchanged, and then the camera point is moved onto this camera. The
                        // target therefore sits in front of this camera as it sat in front of the
                        // camera point, and it stays a child of that point, which is why Clear
                        // destroys the parent.
                        if (_parentInCharRoot)
                        {
                                camTrans.parent = null;

                                m_TargetObject.transform.parent = camTrans;

                                Vector3 lp2 = m_TargetObject.transform.localPosition;
                                Quaternion lr2 = m_TargetObject.transform.localRotation;
                                Vector3 ls2 = m_TargetObject.transform.localScale;
                                camTrans.transform.parent = transform;
                                camTrans.localPosition = Vector3.zero;
                                camTrans.localRotation = Quaternion.identity;
                        }
                        else
                        {
                                // The target's pose relative to the camera point is measured by
                                // briefly reparenting it, then copied as its local pose under this
                                // camera, and the camera point goes back to its old parent.
                                Transform prevParent = camTrans.transform.parent;
                                camTrans.transform.parent = null;

                                m_TargetObject.transform.parent = camTrans;

                                Vector3 lp2 = m_TargetObject.transform.localPosition;
                                Quaternion lr2 = m_TargetObject.transform.localRotation;
                                Vector3 ls2 = m_TargetObject.transform.localScale;
                                m_TargetObject.transform.parent = transform;
                                m_TargetObject.transform.localPosition = lp2;
                                m_TargetObject.transform.localRotation = lr2;
                                m_TargetObject.transform.localScale = ls2;
                                camTrans.transform.parent = prevParent;
                        }

                        found = true;
                }
                if (!found)
                {

			Debug.Log("No camera transform found for " + m_TargetObject.name);
			m_TargetObject.transform.localPosition = (Vector3.forward * 3.0f);

		}

	}

        private void SnapshotInternal(Texture2D _texture)
	{
		SetRenderTexture(_texture);

		m_TargetType = TargetType.Normal;
	}

	public void Snapshot(FTK_enemyCombat _ec, Texture2D _texture, string _camName, string _camName2, CharacterEventListener.DisplayLayer _layer, int _layerFlag, bool _isPoseState)
	{
		GameObject enemyPrefab = FTKHub.Instance.GetEnemyPrefab(_ec.m_ID);
		Snapshot(enemyPrefab.GetComponentInChildren<CharacterEventListener>(), _texture, _camName, _camName2, _layer, _layerFlag, _isPoseState);
	}

	public void Snapshot(CharacterEventListener _avatar, Texture2D _texture, string _camName, string _camName2, CharacterEventListener.DisplayLayer _layer, int _layerFlag, bool _isPoseState)
	{
            if (_isPoseState)
            {
                SetRenderTexture(_texture);
                InstantiateTarget(_avatar, _layer, _layerFlag, _isPoseState);
                SetTargetPosition(_camName, _camName2);
                m_TargetType = TargetType.Normal;
                // Renders at once and then clears the target, so the given Texture2D holds the
                // only lasting result.
                DoRender();
                m_Texture2D = null;
                Stop();
            }
            else
            {
	            SetRenderTexture(_texture);
            	InstantiateTarget(_avatar, _layer, _layerFlag, _isPoseState);
	            SetTargetPosition(_camName, _camName2);
	            m_TargetType = TargetType.Normal;
	            DoRender();
	            m_Texture2D = null;
	            Stop();
            }
	}

	public void Snapshot(FTK_itembase.ID _itemID, Texture2D _texture)
	{
		SetRenderTexture(_texture);

		InstantiateTarget(_itemID);

		FTK_itembase _itembase = FTK_itembase.GetItemBase(_itemID);
		if (_itembase.m_ObjectType == FTK_itembase.ObjectType.weapon)
		{
			Weapon weapon = m_TargetObject.GetComponentInChildren<Weapon>();
			if (weapon && weapon.m_BowStringRenderer)
			{
				weapon.m_BowStringRenderer.GenMeshSnapShot();
			}
		}

		// Items sit at the target transform's origin, turned 180 degrees about y. Unlike the
		// character snapshot, the item is left in place after rendering.
		m_TargetObject.transform.parent = m_TargetTransform;
		m_TargetObject.transform.localPosition = Vector3.zero;
		m_TargetObject.transform.localRotation = Quaternion.Euler(0, 180, 0);
		m_TargetType = TargetType.Normal;
		DoRender();
		m_Texture2D = null;
	}

	public Texture StartRenderStream(RawImage _ri)
	{
		// The RawImage gets a Texture2D sized to its rect times the hub's m_OffscreenAA, so
		// 200x100 with a factor of 2 gives 400x200. An existing texture is reused, and it is
		// filled now and again by the next two Updates.
		if (ForceSnapShot)
		{
			if (_ri.texture == null)
			{
				_ri.texture = new Texture2D((int)(_ri.rectTransform.rect.width) * FTKHub.Instance.m_OffscreenAA, (int)(_ri.rectTransform.rect.height) * FTKHub.Instance.m_OffscreenAA, TextureFormat.ARGB32, true);
				_ri.texture.wrapMode = TextureWrapMode.Clamp;
			}
			SnapshotInternal((Texture2D)_ri.texture);
			DoRender();
			m_RenderOneFrame = 2;
			return _ri.texture;
		}
		else
		{
			// The live RenderTexture is returned and redrawn in every Update until Stop clears
			// m_IsRendering.
			m_IsRendering = true;
			RenderTexture rs = GetRenderStream();
			DoRender();
			return rs;
		}
	}

	private IEnumerator SnapShotOneFrame(Texture2D _texture)
	{
		yield return null;

		SnapshotInternal(_texture);
	}	

	public void SetTargetObject(MiniHexInfo _poi, string _camName, CharacterEventListener.DisplayLayer _displayLayer)
	{
		InstantiateTarget(_poi, _displayLayer);
		SetTargetPosition(_camName, null);
		m_TargetType = TargetType.Normal;

	}

	// The art of a utility shown in an encounter view (FTK_utilityCombat, by ID name).
	public void SetTargetObject(string _utilityCombatID, string _camName, CharacterEventListener.DisplayLayer _displayLayer)
	{
		GridEditor.FTK_utilityCombat entry = GridEditor.FTK_utilityCombatDB.Get(_utilityCombatID);
		m_TargetObject = Instantiate(entry.m_ArtAsset);
		m_TargetObject.transform.parent = transform;
		FTKHub.SetEncounterLayer(m_TargetObject);
		SetTargetPosition(_camName, null);
		m_TargetType = TargetType.Normal;
	}

	public void SetTargetObject(CharacterEventListener _avatar, string _camName, CharacterEventListener.DisplayLayer _displayLayer, int _layerFlag, bool _IsPortrait)
	{
		InstantiateTarget(_avatar, _displayLayer, _layerFlag, _IsPortrait);
		SetTargetPosition(_camName, null);
		m_TargetType = TargetType.Normal;

	}

	public void SetTargetObject(FTK_itembase.ID _lootItem)
	{
		InstantiateTarget(_lootItem);
		m_TargetObject.transform.parent = m_TargetTransform;
		m_TargetObject.transform.localPosition = Vector3.zero;
		m_TargetObject.transform.localRotation = Quaternion.Euler(0, 180, 0);
		m_TargetType = TargetType.Normal;
	}

	public void StopStream()
	{
		Stop();
	}

	public void Clear()
	{
		// Normal targets are deactivated and destroyed, or their parent is destroyed when
		// SetTargetPosition left them under a camera point. MiniDiorama targets are moved back
		// into the hub's diorama container and hidden.
		if (m_TargetObject)
		{
			if (m_TargetType == TargetType.Normal)
			{
				m_TargetObject.gameObject.SetActive(false);

				GameObject go2Destroy = m_TargetObject.gameObject;
				
				if (m_TargetObject.transform.parent != m_TargetTransform && m_TargetObject.transform.parent != transform)
				{
					go2Destroy = m_TargetObject.transform.parent.gameObject;
				}
				Destroy(go2Destroy);
			}
			else if (m_TargetType == TargetType.MiniDiorama)
			{
				m_TargetObject.transform.parent = FTKHub.Instance.m_DioramaObjects.transform;
				m_TargetObject.SetActive(false);
			}
		}

		m_TargetObject = null;
	}

	public void Stop()
	{
		// Clearing first means StopStream and the end of a frame count-down also discard the
		// target.
		Clear();
		m_IsRendering = false;
	}


}
