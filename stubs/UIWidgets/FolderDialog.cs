// Stand-in for UIWidgets (FolderDialog, DirectoryTreeView): picks an existing folder and hands its path on.
using System;
using System.IO;
using UnityEngine;

namespace UIWidgets
{
	public class DirectoryTreeView : MonoBehaviour
	{
		public string RootDirectory { get; set; }
	}

	public class FolderDialog : Dialog
	{
		[SerializeField]
		DirectoryTreeView directoryTreeView;

		public DirectoryTreeView DirectoryTreeView
		{
			get
			{
				if (directoryTreeView == null)
				{
					directoryTreeView = GetComponentInChildren<DirectoryTreeView>(true);
					if (directoryTreeView == null)
						directoryTreeView = gameObject.AddComponent<DirectoryTreeView>();
				}
				return directoryTreeView;
			}
		}

		public new FolderDialog Clone()
		{
			return (FolderDialog)base.Clone();
		}

		public void Show(string path, Action<string> onSelect)
		{
			ShowPathChoice("Select Folder", path, Directory.Exists, onSelect);
		}
	}
}
