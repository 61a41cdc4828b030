using UnityEngine;

/// <summary>
/// Floor tabs of the castle editor: one per floor above ground, plus the underground (floor -1).
/// </summary>
public class FloorButtons : MonoBehaviour
{
    public SelectButton underground;
    public SelectButton[] floors;

    public void build(bool hasUnderground, int floorsLayout)
    {
        underground.gameObject.SetActive(hasUnderground);
        for (int i = 0; i < floors.Length; i++)
        {
            floors[i].gameObject.SetActive(i < floorsLayout);
        }
    }

    public void set(int f)
    {
        (f < 0 ? underground : floors[f]).select();
    }
}
