using UnityEngine;

// Root of a diorama's camera shots; its children ("Start", "ScrollStart", "StairStand", ...) carry CameraShot.
public class CameraShotManager : MonoBehaviour
{
}
