public class uiTownGoodDeedMenu : GeneralMenuBase
{
	private static uiTownGoodDeedMenu guiTownGoodDeedMenu;

	public static uiTownGoodDeedMenu Instance
	{
		get
		{
			if (guiTownGoodDeedMenu == null)
			{
				guiTownGoodDeedMenu = FindObjectOfType<uiTownGoodDeedMenu>();
			}
			return guiTownGoodDeedMenu;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		guiTownGoodDeedMenu = this;
		m_Cancel = DisableMenu;
	}
}
