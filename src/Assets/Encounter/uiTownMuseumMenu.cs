public class uiTownMuseumMenu : GeneralMenuBase
{
	private static uiTownMuseumMenu guiTownMuseumMenu;

	public static uiTownMuseumMenu Instance
	{
		get
		{
			if (guiTownMuseumMenu == null)
			{
				guiTownMuseumMenu = FindObjectOfType<uiTownMuseumMenu>();
			}
			return guiTownMuseumMenu;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		guiTownMuseumMenu = this;
		m_Cancel = DisableMenu;
	}
}
