using UnityEngine;

/// <summary>
/// One of a group of sibling tabs; the selected one shows its selectedView.
/// </summary>
public class SelectButton : MonoBehaviour
{
    public GameObject selectedView;

    public void select()
    {
        foreach (SelectButton b in transform.parent.GetComponentsInChildren<SelectButton>(true))
        {
            b.selectedView.SetActive(b == this);
        }
    }
}
