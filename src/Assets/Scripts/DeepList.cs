using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds no state and does no work in Start or Update.
/// </summary>
public class DeepList : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
