public class uiTownInnerDungeonMenu : GeneralMenuBase
{
	private static uiTownInnerDungeonMenu guiTownInnerDungeonMenu;

	public static uiTownInnerDungeonMenu Instance
	{
		get
		{
			if (guiTownInnerDungeonMenu == null)
			{
				guiTownInnerDungeonMenu = FindObjectOfType<uiTownInnerDungeonMenu>();
			}
			return guiTownInnerDungeonMenu;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		guiTownInnerDungeonMenu = this;
		m_Cancel = DisableMenu;
	}
}
