public class uiTownInnerRenameMenu : GeneralMenuBase
{
	private static uiTownInnerRenameMenu guiTownInnerRenameMenu;

	public static uiTownInnerRenameMenu Instance
	{
		get
		{
			if (guiTownInnerRenameMenu == null)
			{
				guiTownInnerRenameMenu = FindObjectOfType<uiTownInnerRenameMenu>();
			}
			return guiTownInnerRenameMenu;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		guiTownInnerRenameMenu = this;
		m_Cancel = DisableMenu;
	}
}
