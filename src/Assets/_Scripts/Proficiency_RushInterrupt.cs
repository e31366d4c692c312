// Keeps its dummy from rushing in while it lasts: the dummy holds it in m_RushInterrupt.
public class Proficiency_RushInterrupt : ProficiencyBase
{
	public static readonly Proficiency_RushInterrupt None = null;

	public override void AddToDummy(CharacterDummy _dummy)
	{
		base.AddToDummy(_dummy);
		if (!IsImmune(_dummy))
			_dummy.m_RushInterrupt = this;
	}

	public override void End(CharacterDummy _dummy)
	{
		base.End(_dummy);
		if (_dummy.m_RushInterrupt == this)
			_dummy.m_RushInterrupt = None;
	}
}
