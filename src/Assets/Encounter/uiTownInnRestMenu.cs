public class uiTownInnRestMenu : GeneralMenuBase
{
	private static uiTownInnRestMenu guiTownInnRestMenu;

	public static uiTownInnRestMenu Instance
	{
		get
		{
			if (guiTownInnRestMenu == null)
			{
				guiTownInnRestMenu = FindObjectOfType<uiTownInnRestMenu>();
			}
			return guiTownInnRestMenu;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		guiTownInnRestMenu = this;
		m_Cancel = DisableMenu;
	}
}
