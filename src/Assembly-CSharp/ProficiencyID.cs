/*
 * Wraps a proficiency enum as its name string so it can serve as a dictionary key, with equality
 * and hashing both based on that string.
 */
using GridEditor;
using System;

[Serializable]
public class ProficiencyID
{
    public string m_ID;

    public ProficiencyID(FTK_proficiencyTable.ID _id)
    {
        m_ID = _id.ToString();
    }

    public override int GetHashCode()
    {
        return m_ID.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ProficiencyID);
    }

    public bool Equals(ProficiencyID obj)
    {
        return obj != null && obj.m_ID == m_ID;
    }
}
