public class uiTownPopulationMenu : GeneralMenuBase
{
	private static uiTownPopulationMenu guiTownPopulationMenu;

	public static uiTownPopulationMenu Instance
	{
		get
		{
			if (guiTownPopulationMenu == null)
			{
				guiTownPopulationMenu = FindObjectOfType<uiTownPopulationMenu>();
			}
			return guiTownPopulationMenu;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		guiTownPopulationMenu = this;
		m_Cancel = DisableMenu;
	}
}
