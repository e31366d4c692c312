using UnityEngine.UI;

// A backpack filter tab (named after its uiPlayerInventory.BackpackCatagory): its colour and item count.
public class uiBackpackCategoryButton : FTKSelectable
{
	public uiPlayerInventory.BackpackCatagory m_Category;
	public Graphic m_Highlight;
	public Text m_CountText;

	public void SetHighlight(UnityEngine.Color _color)
	{
		if (m_Highlight)
			m_Highlight.color = _color;
	}

	public void SetCount(int _count)
	{
		if (m_CountText)
			m_CountText.text = _count > 0 ? _count.ToString() : string.Empty;
	}
}
