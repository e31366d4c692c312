/*
 * Creates a new project from a chosen location and a typed name. Show2 opens a cloned folder
 * picker at the last-used path. The picked path becomes the new last-used path, is created if
 * missing, fills the location label and opens the "New Project" dialog. Create joins the location
 * and the name, makes that folder, copies NewGameDef.ftk from streaming assets into it as
 * GameDefinition.ftk, then opens and saves it through FTKMaker.
 */
using System.IO;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

public class NewProjectDialog : Dialog
{
	// Fields
	public InputField m_InputField;
	public Text m_ProjectLocation;
	public Button m_ButtonBrowse;
	
	public void Show2()
	{
		FolderDialog _dialog = FTKMaker.Instance.m_FolderDialog.Clone();
		
		_dialog.Show(
			FTKMaker.Instance.m_LastOpenPath,
			_s => {
				NewLocationSelected(_s);
				Destroy(_dialog.gameObject);
			}
		);
	}

	public void NewLocationSelected(string _pathname)
	{
		FTKMaker.Instance.m_LastOpenPath = _pathname;

		if ( !Directory.Exists(_pathname) )
		{
			try
			{
				Directory.CreateDirectory(_pathname);
			}
			catch(System.Exception _e)
			{
				Debug.Log(_e.ToString());
				// If the folder cannot be created, the error is only logged and no dialog opens.
				return;
			}
		}

		m_ProjectLocation.text = _pathname;

		Show(
			"New Project",
			string.Empty,
			new DialogActions()
				.Add("Create", ()=>{ CreateNewProject(); return true; })
				.Add("Cancel", Dialog.Close),
			"Cancel",
			null, null, true, null, new Color(0, 0, 0, 0.8f));
	}

	void CreateNewProject()
	{
		string _path = m_ProjectLocation.text + Path.DirectorySeparatorChar + m_InputField.text;
		
		FTKMaker.Instance.m_LastOpenPath = m_ProjectLocation.text;

		if ( !Directory.Exists(_path) )
		{
			try
			{
				Directory.CreateDirectory(_path);
			}
			catch(System.Exception _e)
			{
				Debug.Log(_e.ToString());
				return;
			}
		}

		string _destFullPath = _path + Path.DirectorySeparatorChar + "GameDefinition.ftk";
		string _fullPath = Application.streamingAssetsPath
			+ Path.DirectorySeparatorChar
			+ "NewGameDef.ftk";
		File.Copy( _fullPath, _destFullPath );
		
		FTKMaker.Instance.OpenFileSelected(_path, true);
		FTKMaker.Instance.SaveFileSelected(_path);
	}
}
