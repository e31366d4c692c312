/*
 * Singleton camera rig for the title and end-game screens that switches the stone hero bases and
 * the m_HideInStoneHero object between the two layouts.
 */
using UnityEngine;

public class SelectScreenCamera : MonoBehaviour, OnOffManager.ISingleton
{
	[System.NonSerialized] public Camera m_Camera;

	public Transform[] m_PlayerTargets;
	public Transform    m_TitleSet;
	
	public Transform[] m_StoneHeroesTargets;
	public Transform[] m_StoneHeroBases;
	public Transform   m_HideInStoneHero;

    private static SelectScreenCamera gInstance;
    public static SelectScreenCamera Instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = FindObjectOfType<SelectScreenCamera>();
            }
            return gInstance;
        }
    }


	/// <summary>
	/// Called through the OnOffManager singleton interface; it sets the instance directly and
	/// caches the Camera on this object.
	/// </summary>
	public void InitializeSingleton()
	{ 
		gInstance = this;
		m_Camera = GetComponent<Camera>();
	}

	void Awake()
	{
	}

	void Start()
	{	
	}

	public void SetForTitle()
	{
		foreach(Transform t in m_StoneHeroBases)
		{
			t.gameObject.SetActive(false);
		}
		m_HideInStoneHero.gameObject.SetActive(true);
	}
		
	public void SetForEndGame(int _numberOfPlayers)
	{

		int i = 0;
		// Shows the first _numberOfPlayers bases in array order, so 2 players shows bases 0 and 1
		// and hides the rest.
		foreach(Transform t in m_StoneHeroBases)
		{
			t.gameObject.SetActive(i < _numberOfPlayers);
			++i;
		}
		m_HideInStoneHero.gameObject.SetActive(false);
	}
}
