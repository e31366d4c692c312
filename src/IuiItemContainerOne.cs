// A one-item slot of the inventory (a hand, the head...): its single icon.
public interface IuiItemContainerOne
{
	uiItemIcon GetItemIcon();
	void SetItemIcon(uiItemIcon _itemIcon);
	void SetOneItemUI(ItemContainer _ic);
}
