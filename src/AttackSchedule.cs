using System.Collections.Generic;
using GridEditor;
using UnityEngine;

// On an enemy weapon: the fixed order of its attacks (normal attacks and its proficiencies).
public class AttackSchedule : MonoBehaviour
{
	public enum AttackType
	{
		Normal,
		Proficiency1,
		Proficiency2,
		Proficiency3
	}

	public List<AttackType> m_Schedule = new List<AttackType>();

	public bool m_Shuffle;

	private List<FTK_proficiencyTable.ID> m_Proficiencies = new List<FTK_proficiencyTable.ID>();

	public void Initialize()
	{
		Weapon weapon = GetComponent<Weapon>();
		m_Proficiencies = weapon ? weapon.GetProficiencyIDs() : new List<FTK_proficiencyTable.ID>();
		if (m_Schedule.Count == 0)
			m_Schedule.Add(AttackType.Normal);
		if (m_Shuffle)
			FTKUtil.Shuffle(m_Schedule, null);
	}

	public FTK_proficiencyTable.ID GetProficiency(AttackType _type)
	{
		int index = (int)_type - (int)AttackType.Proficiency1;
		if (index < 0 || index >= m_Proficiencies.Count)
			return FTK_proficiencyTable.ID.None;
		return m_Proficiencies[index];
	}
}
