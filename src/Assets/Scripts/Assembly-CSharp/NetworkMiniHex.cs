/*
 * Network object component with empty Start and Update methods.
 */
using UnityEngine;

public class NetworkMiniHex : FTKNetworkObject 
{
	void Start()
	{
	}
	
	void Update()
	{		
	}
}
