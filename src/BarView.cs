/*
 * Shows a fraction by scaling a clipping mask horizontally over the fill. The fill is registered
 * with the mask only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarView : MonoBehaviour {
    public RectMask2D mask;
    public Image fill;
    private Vector3[] bounds;
    /// <summary>
    /// A NaN factor, such as 0/0, draws an empty bar.
    /// </summary>
    public void Build(float factor) {
        if(!float.IsNaN(factor)) mask.rectTransform.localScale = new Vector3(factor,1,1);
        else mask.rectTransform.localScale = new Vector3(0,1,1);
    }
    void OnEnable() {
        mask.AddClippable(fill);
    }
    void OnDisable() {
        mask.RemoveClippable(fill);
    }
}
