/*
 * Rolls pass or fail checks for one skill of a character and keeps a short history of the
 * outcomes. Roll compares a random value, truncated to two decimals, against the character's skill
 * value and records the result. In development editor builds it also logs the running success
 * rate.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillRoll
{
    private static int m_MaxHistory = 25;

    private GridEditor.FTK_weaponStats2.SkillType m_Skill;

    private CharacterOverworld m_Owner;

    private List<float> m_RollHistory = new List<float>();

    private List<int> m_SuccessHistory = new List<int>();

    private int currentHistory;

    public SkillRoll (CharacterOverworld _owner, GridEditor.FTK_weaponStats2.SkillType _skill)
    {
        m_Owner = _owner;
        m_Skill = _skill;
    }

    private float AvgSuccess
    {
        get 
        {
            float _sum = 0;
            foreach (int _val in m_SuccessHistory)
                _sum += _val;

            // Percentage of recorded passes: 3 passes in 4 rolls gives 75. Roll reads it only
            // after adding an entry, so the count is not zero there.
            return ((_sum / m_SuccessHistory.Count) * 100);

        }
    }

    public bool Roll (float _modified = 0)
    {
        currentHistory++;

        float _skillVal = m_Owner.m_CharacterStats.GetSkillValue(m_Skill, true, _modified);

        float _randNum = UnityEngine.Random.value;

        // Truncates to two decimals, so 0.4567 becomes 0.45. That value passes against a skill
        // value of 0.45, since the test below is inclusive.
        float _roundedNum = ((float)Mathf.Floor(_randNum * 100f)) / 100;

        bool _success = (_roundedNum <= _skillVal); // true = success, false = fail;

        m_RollHistory.Add(_roundedNum);
        m_SuccessHistory.Add((_success == false ? 0 : 1));

        // Once 25 rolls have been made, each roll drops the oldest entry right after adding one,
        // so from then on both lists hold 24 entries.
        if (currentHistory >= m_MaxHistory)
        {
            m_RollHistory.RemoveAt(0);
            m_SuccessHistory.RemoveAt(0);
        }

        if (Application.isEditor && FTKVersion.Instance.m_BuildType == FTKVersion.BuildType.Development)
        {
            string _debugStr = m_Owner.m_CharacterStats.m_CharacterName + " - " + m_Skill + ": " + _skillVal + " / Rolled: " + _roundedNum + "(" + (_success == false ? "FAIL" : "PASS") + ") / Avg Success: " + AvgSuccess + "%";
            if (_modified != 0)
                _debugStr += " / Roll Modifier: " + _modified;
            
            Debug.Log(_debugStr);
        }

        return _success;
    }
}
