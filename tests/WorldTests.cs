using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Xunit;

// The world's helpers: the fog of a big hex and the overworld camera.
[Collection("Persistence")]
public class WorldTests
{
	public WorldTests()
	{
		UnityHost.Reset();
	}

	static HexInfo MakeBigHex(int _smallHexes)
	{
		GameObject go = new GameObject("BigHex");
		for (int i = 0; i < _smallHexes; i++)
		{
			GameObject small = new GameObject("Hex" + i);
			small.transform.SetParent(go.transform, false);
			small.transform.localPosition = new Vector3(i * GameLogic.HEX_UNIT, 0f, 0f);
			small.AddComponent<HexLand>();
		}
		return go.AddComponent<HexInfo>();
	}

	[Fact]
	public void BigHexFogFollowsReveal()
	{
		HexInfo info = MakeBigHex(3);
		Assert.Equal(3, info.m_HexLands.Length);
		info.m_HexLands[1].m_IsRevealed = true;
		info.CollectClouds();
		foreach (HexLand hl in info.m_HexLands)
		{
			Assert.NotEmpty(hl.m_Clouds);
		}
		Assert.Equal(new int[] { 1, 0, 1 }, info.GetCloudRevealArray());

		info.m_HexLands[0].Reveal();
		Assert.Equal(new int[] { 0, 0, 1 }, info.GetCloudRevealArray());
		Assert.Equal(0f, info.m_HexLands[0].GetCloudCoverlRatio());

		info.m_HexLands[2].m_Clouds[0].SetDark(true);
		Assert.Equal(new int[] { 0, 0, 1 }, info.GetDarkCloudArray());

		info.m_HexLands[2].m_IsDiscovered = true;
		Assert.Equal(new int[] { 1, 1, 2 }, info.GetHexLandRevealArray());
		Assert.Equal(info.m_Realm.ToString(), info.m_RealmTypeValue);
	}

	[Fact]
	public void OverworldCameraFollowsZoomsAndStaysInBounds()
	{
		GameObject go = new GameObject("OverworldCamera");
		RtsCamera cam = go.AddComponent<RtsCamera>();
		cam.Smoothing = false;
		cam.MinBounds = new Vector3(-10f, 0f, -10f);
		cam.MaxBounds = new Vector3(10f, 0f, 10f);

		cam.FollowPosition(new Vector3(4f, 0f, 2f), true);
		UnityHost.RunFrame();
		Vector3 toTarget = new Vector3(4f, 0f, 2f) - go.transform.position;
		Assert.True(Vector3.Angle(go.transform.forward, toTarget) < 0.5f);
		Assert.Equal(cam.Distance, toTarget.magnitude, 2);

		cam.FollowPosition(new Vector3(50f, 0f, -50f), true);
		Assert.Equal(10f, cam.LookAt.x, 3);
		Assert.Equal(-10f, cam.LookAt.z, 3);

		cam.Zoom(1000f);
		Assert.Equal(cam.MinDistance, cam.Distance);
		cam.Zoom(-1000f);
		Assert.Equal(cam.MaxDistance, cam.Distance);

		GameObject target = new GameObject("target");
		target.transform.position = new Vector3(-3f, 0f, 5f);
		cam.Follow(target.transform, true);
		target.transform.position = new Vector3(-6f, 0f, 1f);
		UnityHost.RunFrame();
		Assert.Equal(-6f, cam._currLookAt.x, 3);
		cam.Pan(new Vector2(1f, 0f));
		UnityHost.RunFrame();
		Assert.Equal(-5f, cam.LookAt.x, 3);
	}

}

// Two big hexes joined on the overworld: registration of their small hexes, the connections between them,
// paths across them and the ranges the movement and combat use.
[Collection("Persistence")]
public class WorldMapTests
{
	static Material Mat()
	{
		return new Material(Shader.Find("FTK/HexOverlay"));
	}

	static void MakeTables()
	{
		GameObject tm = new GameObject("TableManager");
		GridEditor.TableManager tables = tm.AddComponent<GridEditor.TableManager>();
		tables.m_DatabasePrefabs = new List<GameObject>();
		tables.m_DictionaryPrefabs = new List<FTKDictionary>();
		GameObject realms = new GameObject("FTK_realmDB");
		realms.SetActive(false);
		realms.transform.SetParent(tm.transform, false);
		GridEditor.FTK_realmDB db = realms.AddComponent<GridEditor.FTK_realmDB>();
		GridEditor.FTK_realm plains = new GridEditor.FTK_realm();
		plains.m_ID = "GoldenPlains";
		GridEditor.FTK_realm ocean = new GridEditor.FTK_realm();
		ocean.m_ID = "Ocean";
		ocean.m_IsWater = true;
		ocean.m_IsOcean = true;
		db.m_Array = new GridEditor.FTK_realm[] { plains, ocean };
		realms.SetActive(true);
	}

	static void MakeHex()
	{
		GameObject go = new GameObject("FTKHex");
		go.SetActive(false);
		FTKHex hex = go.AddComponent<FTKHex>();
		hex.m_NumberTexture = new Texture2D[] { new Texture2D(1, 1) };
		hex.m_NumberTextureSea = new Texture2D[] { new Texture2D(1, 1) };
		hex.m_NumberTextureDark = new Texture2D[] { new Texture2D(1, 1) };
		hex.m_ActiveColors = new Color[] { Color.white, Color.yellow, Color.red };
		hex.m_HexColors = new FTKHex.POIColor[0];
		hex.m_HexOverlay = Mat();
		hex.m_HexOverlayHL = Mat();
		hex.m_HexOverlayHLOS = Mat();
		hex.m_HexOverlayHLSeeThrough = Mat();
		go.SetActive(true);
	}

	static HexLandRenderer Overlay(Transform _parent, string _name)
	{
		GameObject go = new GameObject(_name);
		go.transform.SetParent(_parent, false);
		return go.AddComponent<HexLandRenderer>();
	}

	// A big hex of seven small hexes (a centre and its ring), like the realm pieces of the map.
	static HexInfo BigHex(Vector3 _centre, GridEditor.FTK_realm.ID _realm, HexLand.Type _type)
	{
		GameObject go = new GameObject("BigHex");
		go.transform.position = _centre;
		for (int i = 0; i < 7; i++)
		{
			GameObject small = new GameObject("Hex" + i);
			small.transform.SetParent(go.transform, false);
			small.transform.localPosition = i == 0 ? Vector3.zero : Quaternion.Euler(0f, 60f * i + 30f, 0f) * Vector3.forward * GameLogic.HEX_UNIT;
			HexLand hl = small.AddComponent<HexLand>();
			small.AddComponent<InRangeDrawer>();
			hl.m_Type = _type;
			hl.m_Grass = new GameObject("Grass");
			hl.m_Grass.transform.SetParent(small.transform, false);
			hl.m_ActiveMesh = Overlay(small.transform, "Active");
			hl.m_InRangeMesh = Overlay(small.transform, "InRange");
			hl.m_POIColor = Overlay(small.transform, "POIColor");
		}
		HexInfo info = go.AddComponent<HexInfo>();
		info.m_Realm = _realm;
		info.PostAwake();
		return info;
	}

	[Fact]
	public void BigHexesRegisterTheirHexesAndConnect()
	{
		UnityHost.Reset();
		MakeTables();
		MakeHex();
		new GameObject("GameFlowMC").AddComponent<GameFlowMC>();
		GameLogic gl = new GameObject("GameLogic").AddComponent<GameLogic>();

		// Neighbouring big hexes: their facing small hexes are one hex unit apart.
		float spacing = GameLogic.HEX_UNIT * Mathf.Sqrt(7f);
		HexInfo land = BigHex(Vector3.zero, GridEditor.FTK_realm.ID.GoldenPlains, HexLand.Type.Land);
		HexInfo sea = BigHex(Quaternion.Euler(0f, 19.1066f, 0f) * Vector3.right * spacing, GridEditor.FTK_realm.ID.Ocean, HexLand.Type.Sea);
		land.PostAwake();

		Assert.Equal(0, land.m_Index);
		Assert.Equal(1, sea.m_Index);
		Assert.Equal(2, GameFlowMC.Instance.m_HexInfos.Count);
		Assert.Single(GameFlowMC.Instance.m_HexInfoLand);
		Assert.Single(GameFlowMC.Instance.m_HexInfoWater);
		Assert.Equal(7, gl.m_AllLandHexes.Count);
		Assert.Equal(7, gl.m_AllWaterHexes.Count);
		Assert.Equal(7, gl.m_HexInRealm[GridEditor.FTK_realm.ID.GoldenPlains].Count);
		Assert.Same(land, gl.m_BigHexInRealm[GridEditor.FTK_realm.ID.GoldenPlains][0]);
		Assert.Equal(0, land.m_HexLands[1].m_ParentIndex);
		Assert.Equal(1, sea.m_HexLands[1].m_ParentIndex);
		Assert.Equal(1, land.m_HexLands[1].m_Index);
		Assert.Same(land, land.m_HexLands[3].m_HexInfo);

		GameLogic.InitializeHexConnections();

		Assert.Equal(1, land.m_NeighborCount);
		Assert.Same(sea, land.m_Neighbors[0]);
		Assert.Equal(6, land.m_HexLands[0].m_NeighborCount);
		int crossing = 0;
		foreach (HexLand hl in land.m_HexLands)
		{
			foreach (HexLand n in hl.m_Neighbors)
			{
				if (n.m_HexInfo == sea) crossing++;
			}
		}
		Assert.True(crossing > 0);
		Assert.NotEmpty(gl.m_AllShoreHexes);
		Assert.Single(gl.m_BodiesOfWater);
		Assert.Equal(gl.m_BodiesOfWater[0].Count, sea.m_WaterSize);
		Assert.Contains(land, gl.m_StoryQuestRealmQueue[GridEditor.FTK_realm.ID.GoldenPlains]);

		List<HexLand> range = new List<HexLand>();
		land.m_HexLands[0].GetRange(1, HexLand.SelectType.All, range);
		Assert.Equal(7, range.Count);

		HexLand from = land.m_HexLands[0];
		HexLand to = land.m_HexLands[4];
		List<HexLand> path = null;
		Assert.True(HexLand.FindPath(from, to, HexLand.PathFindingStartState.OnLand, ref path));
		Assert.Same(to, path[path.Count - 1]);
		Assert.True(path.Count <= 3);

		HexLand water = sea.m_HexLands[0];
		Assert.False(HexLand.FindPath(from, water, HexLand.PathFindingStartState.OnLand, ref path));

		land.CollectClouds();
		from.CheckReveal(1);
		foreach (HexLand hl in range)
		{
			Assert.True(hl.m_IsRevealed);
			Assert.Equal(0f, hl.GetCloudCoverlRatio());
		}
	}
}
