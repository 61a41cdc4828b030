using UnityEngine;

/// <summary>
/// A piece of music; it plays while its object is active.
/// </summary>
public class SoundFade : MonoBehaviour
{
}
