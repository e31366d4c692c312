using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marker component that types the torch prefabs; it carries no behaviour.
/// </summary>
public class uiSummaryTorch : MonoBehaviour
{
    public uiSummaryTorch()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
