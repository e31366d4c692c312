using System;
using System.IO;
using UnityEngine;

// Grabs the screen at a scale and writes it to a file now, or keeps it until DelaySaveNow (the autosave's preview is written when the run ends).
public class FTKScreenshot
{
    public enum FILE_TYPE
    {
        JPG,
        PNG
    }

    private static byte[] m_DelayedImage;
    private static string m_DelayedFilename;
    private static Action<string> m_DelayedCallback;

    public static string GetExtension(FILE_TYPE _type)
    {
        return _type == FILE_TYPE.PNG ? ".png" : ".jpg";
    }

    public static void CaptureScreenshot(float _scale, FILE_TYPE _type, string _path, string _filename)
    {
        CaptureScreenshot(_scale, _type, Path.Combine(_path, _filename + GetExtension(_type)), 100, false, null);
    }

    public static void CaptureScreenshot(float _scale, FILE_TYPE _type, string _filename, int _quality, bool _delaySave, Action<string> _callback = null)
    {
        int width = Mathf.Max(1, Mathf.RoundToInt(Screen.width * _scale));
        int height = Mathf.Max(1, Mathf.RoundToInt(Screen.height * _scale));
        Texture2D full = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        full.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        full.Apply();
        RenderTexture prev = RenderTexture.active;
        RenderTexture rt = RenderTexture.GetTemporary(width, height);
        Graphics.Blit(full, rt);
        RenderTexture.active = rt;
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
        texture.Apply();
        RenderTexture.active = prev;
        RenderTexture.ReleaseTemporary(rt);
        UnityEngine.Object.Destroy(full);
        byte[] image = _type == FILE_TYPE.JPG ? texture.EncodeToJPG(_quality) : texture.EncodeToPNG();
        UnityEngine.Object.Destroy(texture);

        if (_delaySave)
        {
            m_DelayedImage = image;
            m_DelayedFilename = _filename;
            m_DelayedCallback = _callback;
        }
        else
        {
            Save(image, _filename, _callback);
        }
    }

    public static void DelaySaveNow()
    {
        if (m_DelayedImage == null)
            return;

        byte[] image = m_DelayedImage;
        string filename = m_DelayedFilename;
        Action<string> callback = m_DelayedCallback;
        m_DelayedImage = null;
        m_DelayedFilename = null;
        m_DelayedCallback = null;
        Save(image, filename, callback);
    }

    private static void Save(byte[] _image, string _filename, Action<string> _callback)
    {
        try
        {
            string dir = Path.GetDirectoryName(_filename);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllBytes(_filename, _image);
        }
        catch (Exception e)
        {
            Debug.Log("[FTKScreenshot] Could not write screenshot '" + _filename + "': " + e.Message);
        }
        if (_callback != null)
            _callback(_filename);
    }
}
