using UnityEngine;

/// <summary>
/// Marks a pet prefab; pets live in a castle's dragonport.
/// </summary>
public class Dragon : MonoBehaviour
{
}
