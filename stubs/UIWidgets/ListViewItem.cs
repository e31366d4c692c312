// Stand-in for UIWidgets (ListViewItem): the component of one row of a list view.
using UnityEngine;

namespace UIWidgets
{
	public class ListViewItem : MonoBehaviour
	{
		public int Index = -1;
	}
}
