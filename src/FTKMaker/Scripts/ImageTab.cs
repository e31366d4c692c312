/*
 * Shows and replaces three images kept in the last opened folder. OnEnable loads each one into its
 * Image. Browse turns a name into an ImageType and opens a copy of the shared file dialog. When a
 * file is picked, it is copied into that folder under the type's fixed name and reloaded.
 */
using System;
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using UIWidgets;

public class ImageTab : MonoBehaviour {

	public Image m_AttractImage;
	public Image m_EndGameImage;
	public Image m_PreviewImage;
	
	public enum ImageType
	{
		Attract,
		EndGame,
		Preview,
	}
	
	string m_LastImageFile;
	
	void Awake()
	{
		m_LastImageFile = PlayerPrefs.GetString(FTKMaker.LAST_IMAGE_PATH, string.Empty);
	}
	
	void OnEnable()
	{
		LoadImage(m_AttractImage, GameDefManager.GetModImageFile(FTKMaker.Instance.m_LastOpenPath, GameDefinition.ATTRACT_IMAGE));
		LoadImage(m_EndGameImage, GameDefManager.GetModImageFile(FTKMaker.Instance.m_LastOpenPath, GameDefinition.ENDGAME_IMAGE));
		LoadImage(m_PreviewImage, GameDefManager.GetModImageFile(FTKMaker.Instance.m_LastOpenPath, GameDefinition.PREVIEW_IMAGE));
	}
	
	static void LoadImage(Image _img, string _filename)
	{
		Texture2D tex = GameDefManager.LoadImage(_filename);
		if(tex)
		{
			// The sprite spans the whole texture with its pivot at the centre; when no texture
			// comes back, the sprite is left unchanged.
			_img.sprite = Sprite.Create(tex, new Rect(0,0,tex.width,tex.height), Vector2.one * 0.5f);
		}		
	}
	
	public void Browse(string _it)
	{
		// Enum.Parse throws for a name that is not Attract, EndGame or Preview.
		ImageType imgType = (ImageType)Enum.Parse(typeof(ImageType), _it);
		
		var fd = FTKMaker.Instance.m_FileDialog.Clone();
		Image img = null;
		switch(imgType)
		{
		case ImageType.Attract:				img = m_AttractImage; break;
		case ImageType.EndGame:				img = m_EndGameImage; break;
		case ImageType.Preview:				img = m_PreviewImage; break;
		}
		
		fd.Show(m_LastImageFile, 
			(string _s) => ImportImageFile(_s, img, imgType)
				);
	}
	
	void ImportImageFile(string _s, Image _img, ImageType _it)
	{		
		string ext = Path.GetExtension(_s);
		// Example: picking a .png for Attract writes ATTRACT_IMAGE plus ".png" in the open folder
		// and overwrites any earlier copy.
		string path = FTKMaker.Instance.m_LastOpenPath + Path.DirectorySeparatorChar + TypeToFilename( _it ) + ext;
		File.Copy(_s, path, true);

		LoadImage(_img, path);		
	}
	
	public static string TypeToFilename(ImageType _it)
	{
		switch(_it)
		{
		case ImageType.Attract:				return GameDefinition.ATTRACT_IMAGE;
		case ImageType.EndGame:				return GameDefinition.ENDGAME_IMAGE;
		case ImageType.Preview:				return GameDefinition.PREVIEW_IMAGE;
		}
		return string.Empty;
	}
}
