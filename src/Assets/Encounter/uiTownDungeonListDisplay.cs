public class uiTownDungeonListDisplay : GeneralMenuBase
{
	private static uiTownDungeonListDisplay guiTownDungeonListDisplay;

	public static uiTownDungeonListDisplay Instance
	{
		get
		{
			if (guiTownDungeonListDisplay == null)
			{
				guiTownDungeonListDisplay = FindObjectOfType<uiTownDungeonListDisplay>();
			}
			return guiTownDungeonListDisplay;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		guiTownDungeonListDisplay = this;
		m_Cancel = DisableMenu;
	}
}
