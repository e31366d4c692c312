/*
 * Owns the trail fragments in a scene. Instance finds the manager on first access. Awake builds a
 * pool of FTKTrailFragment objects, and the pool's setup callback adds a MeshFilter with a new
 * Mesh and a MeshRenderer when either is missing. SpawnFragment and RetireFragment hand out and
 * return pooled fragments. Awake also allocates static scratch buffers, shared by every fragment's
 * mesh generation: two vertex, color and UV slots per point and one distance per point, for
 * gMaxPointSize points.
 */
using System;
using UnityEngine;

public class FTKTrailManager : MonoBehaviour
{
	public static FTKTrailManager Instance
	{
		get
		{
			if (FTKTrailManager.gInstance == null)
			{
				FTKTrailManager.gInstance = UnityEngine.Object.FindObjectOfType<FTKTrailManager>();
			}
			return FTKTrailManager.gInstance;
		}
	}

	private void Awake()
	{
		this.m_FragmentObjectBuffer = new ObjectBuffer<FTKTrailFragment>(null, base.transform, this.m_FragmentBufferCount, new ObjectBuffer<FTKTrailFragment>.InitObject(this.InitFragment));
		// The buffers are static and allocated once, so later changes to gMaxPointSize do not
		// resize them.
		if (FTKTrailManager.gVertexBuffer == null)
		{
			FTKTrailManager.gVertexBuffer = new Vector3[FTKTrailManager.gMaxPointSize * 2];
			FTKTrailManager.gColorBuffer = new Color32[FTKTrailManager.gMaxPointSize * 2];
			FTKTrailManager.gUVBuffer = new Vector2[FTKTrailManager.gMaxPointSize * 2];
			FTKTrailManager.gDistanceBuffer = new float[FTKTrailManager.gMaxPointSize];
		}
	}

	public FTKTrailFragment SpawnFragment()
	{
		return this.m_FragmentObjectBuffer.Spawn();
	}

	public void RetireFragment(FTKTrailFragment _ret)
	{
		this.m_FragmentObjectBuffer.Retire(_ret);
	}

	private void Start()
	{
	}

	public void InitFragment(FTKTrailFragment _fragment)
	{
		if (_fragment.GetComponent<MeshFilter>() == null)
		{
			_fragment.gameObject.AddComponent<MeshFilter>().mesh = new Mesh();
		}
		if (_fragment.GetComponent<MeshRenderer>() == null)
		{
			_fragment.gameObject.AddComponent<MeshRenderer>();
		}
	}

	private static FTKTrailManager gInstance;

	public static Vector3[] gVertexBuffer;

	public static Color32[] gColorBuffer;

	public static Vector2[] gUVBuffer;

	public static float[] gDistanceBuffer;

	public static int gMaxPointSize = 1000;

	[NonSerialized]
	public ObjectBuffer<FTKTrailFragment> m_FragmentObjectBuffer;

	public int m_FragmentBufferCount = 10;
}
