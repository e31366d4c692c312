// Stand-in for UIWidgets (FileDialog): picks an existing file and hands its path on.
using System;
using System.IO;

namespace UIWidgets
{
	public class FileDialog : Dialog
	{
		public new FileDialog Clone()
		{
			return (FileDialog)base.Clone();
		}

		public void Show(string path, Action<string> onSelect)
		{
			ShowPathChoice("Select File", path, File.Exists, onSelect);
		}
	}
}
