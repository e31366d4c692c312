/*
 * String identifier compared and hashed by its text; it also counts as equal to a ProficiencyID
 * whose string matches.
 */
using FullInspector;
using System;

[Serializable]
public class WeaponAnimTriggerID
{
    public string m_ID;

    public WeaponAnimTriggerID()
    {
    }

    public override int GetHashCode()
    {
        return m_ID.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return obj is WeaponAnimTriggerID && ((WeaponAnimTriggerID)obj).m_ID == m_ID;
    }

    public bool Equals(ProficiencyID obj)
    {
        return obj != null && obj.m_ID == m_ID;
    }
}
