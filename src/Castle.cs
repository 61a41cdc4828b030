using UnityEngine;

/// <summary>
/// A castle of the editor: its floors (the underground first when it has one) are shown one at a
/// time; floor 0 is the ground floor and -1 the underground.
/// </summary>
public class Castle : MonoBehaviour
{
    public bool hasUnderground;
    /// <summary>
    /// Floors above ground, one floor button each.
    /// </summary>
    public int floorsLayout;
    public Dragonport dragonport;
    public GameObject[] floors;

    public void setFloor(int f)
    {
        int k = f + (hasUnderground ? 1 : 0);
        for (int i = 0; i < floors.Length; i++)
        {
            floors[i].SetActive(i == k);
        }
        MapLayer.loadAll(floors[k]);
    }

    /// <summary>
    /// Shows this castle in the editor, the only one.
    /// </summary>
    public void toEditMenu()
    {
        foreach (Castle c in Globals.castles.castles)
        {
            c.gameObject.SetActive(c == this);
        }
    }
}
