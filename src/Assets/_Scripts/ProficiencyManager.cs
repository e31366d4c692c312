using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;

// One live effect per proficiency table row, made from the row's effect prefab.
public class ProficiencyManager : MonoBehaviour
{
	private static ProficiencyManager gProficiencyManager;

	[NonSerialized]
	public Dictionary<FTK_proficiencyTable.ID, ProficiencyBase> m_ProficiencyTable = new Dictionary<FTK_proficiencyTable.ID, ProficiencyBase>();

	public static ProficiencyManager Instance
	{
		get
		{
			if (gProficiencyManager == null)
			{
				gProficiencyManager = FindObjectOfType<ProficiencyManager>();
				if (gProficiencyManager == null)
					gProficiencyManager = new GameObject("ProficiencyManager").AddComponent<ProficiencyManager>();
			}
			if (gProficiencyManager.m_ProficiencyTable.Count == 0)
				gProficiencyManager.Initialize();
			return gProficiencyManager;
		}
	}

	void Awake()
	{
		gProficiencyManager = this;
	}

	// rows with no effect prefab get an effect of no category: it has its values but does nothing to a dummy
	public void Initialize()
	{
		foreach (ProficiencyBase pb in m_ProficiencyTable.Values)
		{
			if (pb)
				Destroy(pb.gameObject);
		}
		m_ProficiencyTable.Clear();

		FTK_proficiencyTableDB db = TableManager.Instance ? TableManager.Instance.Get<FTK_proficiencyTableDB>() : null;
		if (db == null || db.m_Array == null)
			return;
		foreach (FTK_proficiencyTable row in db.m_Array)
		{
			FTK_proficiencyTable.ID id = FTK_proficiencyTable.GetEnum(row.m_ID);
			if (id == FTK_proficiencyTable.ID.None)
				continue;
			ProficiencyBase pb;
			if (row.m_ProficiencyPrefab)
				pb = Instantiate(row.m_ProficiencyPrefab);
			else
				pb = new GameObject(row.m_ID).AddComponent<ProficiencyBase>();
			pb.name = row.m_ID;
			pb.transform.SetParent(transform, false);
			pb.m_ID = id;
			m_ProficiencyTable[id] = pb;
		}
	}

	public ProficiencyBase Get(FTK_proficiencyTable.ID _id)
	{
		ProficiencyBase pb;
		if (m_ProficiencyTable.TryGetValue(_id, out pb) && pb.m_Category != ProficiencyBase.Category.None)
			return pb;
		return null;
	}
}
