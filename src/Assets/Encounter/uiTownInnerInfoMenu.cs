public class uiTownInnerInfoMenu : GeneralMenuBase
{
	private static uiTownInnerInfoMenu guiTownInnerInfoMenu;

	public static uiTownInnerInfoMenu Instance
	{
		get
		{
			if (guiTownInnerInfoMenu == null)
			{
				guiTownInnerInfoMenu = FindObjectOfType<uiTownInnerInfoMenu>();
			}
			return guiTownInnerInfoMenu;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		guiTownInnerInfoMenu = this;
		m_Cancel = DisableMenu;
	}
}
