/*
 * Saves a numbered PNG of the main camera's view on every frame while m_StartCapture is set,
 * rendering into a fixed-size RenderTexture and reading it back into a Texture2D. On the first
 * frame of a capture it caps Time.maximumDeltaTime at one frame at m_FPS, and it recreates the
 * texture if the size has changed.
 */
using UnityEngine;
using System.IO;

public class CaptureFrame : MonoBehaviour 
{
	public int m_Width = 640;
	public int m_Height = 480;
	public string m_SavePath = string.Empty;
	public int m_FPS = 30;
	public bool m_StartCapture = false;

	private bool m_StartCapturePrev;
	private int frameNo;
	[System.NonSerialized] public RenderTexture m_RenderTexture;
	private Texture2D m_ScreenTexture;

	void Awake()
	{
		m_RenderTexture = new RenderTexture(m_Width, m_Height, 24);
		
		m_StartCapturePrev = false;
		frameNo = 0;
	}


	void LateUpdate()
	{
		if (m_StartCapture)
		{
			if(!m_StartCapturePrev)
			{
				Time.maximumDeltaTime = 1f / (float)m_FPS;

				m_StartCapturePrev = true;

				if (m_ScreenTexture == null || m_ScreenTexture.width != m_Width || m_ScreenTexture.height != m_Height)
					m_ScreenTexture = new Texture2D(m_Width, m_Height, TextureFormat.RGB24, false);

			}

			Camera cam = Camera.main;
			if (cam == null)
			{
				Debug.Log("No camera");
				return;
			}

			RenderTexture currentRT = cam.targetTexture;
			cam.targetTexture = m_RenderTexture;
			cam.Render();
			cam.targetTexture = currentRT;

			currentRT = RenderTexture.active;
			RenderTexture.active = m_RenderTexture;
			m_ScreenTexture.ReadPixels(new Rect(0, 0, m_Width, m_Height), 0, 0);
			RenderTexture.active = currentRT;

			byte[] bytes = m_ScreenTexture.EncodeToPNG();
			// Frame numbers are padded to four digits, so frame 7 is written as a0007.png;
			// numbering carries on across capture sessions.
			string fileName = frameNo.ToString("0000");

			File.WriteAllBytes(Application.dataPath + "/../" + m_SavePath + "/a" + fileName + ".png", bytes);

			++frameNo;
		}
		else
		{
			m_StartCapturePrev = false;
		}
	}
}
