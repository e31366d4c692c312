public class uiTownInnerTitleMenu : GeneralMenuBase
{
	private static uiTownInnerTitleMenu guiTownInnerTitleMenu;

	public static uiTownInnerTitleMenu Instance
	{
		get
		{
			if (guiTownInnerTitleMenu == null)
			{
				guiTownInnerTitleMenu = FindObjectOfType<uiTownInnerTitleMenu>();
			}
			return guiTownInnerTitleMenu;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		guiTownInnerTitleMenu = this;
		m_Cancel = DisableMenu;
	}
}
