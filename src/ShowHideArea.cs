using UnityEngine;

/// <summary>
/// Marks the area a list entry belongs to; it has no behaviour.
/// </summary>
public class ShowHideArea : MonoBehaviour
{
}
