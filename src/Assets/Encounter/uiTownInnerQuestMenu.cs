public class uiTownInnerQuestMenu : GeneralMenuBase
{
	private static uiTownInnerQuestMenu guiTownInnerQuestMenu;

	public static uiTownInnerQuestMenu Instance
	{
		get
		{
			if (guiTownInnerQuestMenu == null)
			{
				guiTownInnerQuestMenu = FindObjectOfType<uiTownInnerQuestMenu>();
			}
			return guiTownInnerQuestMenu;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		guiTownInnerQuestMenu = this;
		m_Cancel = DisableMenu;
	}
}
