using UnityEngine;

public class FTKSoundBanks : MonoBehaviour {

	void Start () {
        
	}

    void Update()
    {

    }
}
