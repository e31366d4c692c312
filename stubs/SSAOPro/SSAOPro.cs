// Stand-in for SSAO Pro (SSAOPro): an inert camera effect.
using UnityEngine;

public class SSAOPro : MonoBehaviour
{
}
