/*
 * Keeps the entries of a reflection-target popup and the chosen index. Entries are appended with
 * Add, BuildPopupContentArray sorts them and rebuilds the labels, and GetPopupLine reads back the
 * chosen entry. The constructor runs Reset, so a new instance starts with one placeholder line.
 */
using UnityEngine;
using System.Linq;
using System;


[System.Serializable]
public class PopupContent
{
	public PopupLine[] popupLines;
	public int selection;
    public GUIContent[] _popupGuiContent;

    public PopupContent()
    {
        this.Reset();
    }
    
	public GUIContent[] popupGuiContent
	{
		get {
            return _popupGuiContent == null ? new GUIContent[] { new GUIContent( "Nothing" , string.Empty) } : _popupGuiContent;
        }
	}

	public void Add(PopupLine field)
	{
		if (popupLines == null)
        {
            popupLines = new PopupLine[] { field };
            return;
        }

        PopupLine[] line = new PopupLine[popupLines.Length+1];

        for (int i = 0; i < popupLines.Length; ++i)
        {
            line[i] = popupLines[i];
        }

        line[popupLines.Length] = field;

        popupLines = line;
	}

    public void Reset()
    {
        popupLines = new PopupLine[] { PopupLine.Empty };
        _popupGuiContent = new GUIContent[] { GUIContent.none };
        selection = 0;
    }
	

	/// <summary>
	/// Needs at least two lines. The two head entries are masked with '.' keys during the sort and
	/// then put back at indices 0 and 1, so only the rest end up ordered by key. If oldKey matches
	/// no key, selection is left unchanged.
	/// </summary>
	public GUIContent[] BuildPopupContentArray(string oldKey)
	{
        // GUI.Select of the search field does not select properly because popupLine gets ordered
        // So we mask the search field elements to order only other triings
        var first = popupLines[0];
        var sec = popupLines[1];
        popupLines[0] = new PopupLine(".");
        popupLines[1] = new PopupLine(".");

		popupLines = popupLines.OrderBy(pf => pf.key).ToArray();

        popupLines[0] = first;
        popupLines[1] = sec;
		_popupGuiContent = popupLines.Select(f => new GUIContent( f.key, f.component + " -> " + f.target )).ToArray();

		for (int i = 0; i < popupLines.Length; ++i) {
			if (popupLines[i].key == oldKey) {
				selection = i;
				break;
			}
		}

		return _popupGuiContent;
	}

	public PopupLine GetPopupLine()
	{
		if (popupLines == null) return new PopupLine();
        // An out-of-range selection yields a new "Nothing" line rather than throwing.
        if (selection < 0 || selection >= popupLines.Length) return new PopupLine();
		return popupLines[selection];
	}
}
