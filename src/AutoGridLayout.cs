/*
 * Resizes a grid and the view around it. On enable it pads the grid and fits as many fixed-width
 * cells per row as the width allows. Each frame it sets the view's height from the number of rows.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class AutoGridLayout : MonoBehaviour {
    public int space = 20;
    public int verticalSpace = 20;
    public RectTransform view;
    private RectTransform r;
    private GridLayoutGroup g;
    private int n;
    void OnEnable() {
        r = GetComponent<RectTransform>();
        g = GetComponent<GridLayoutGroup>();
        g.padding.left = space;
        g.padding.right = space;
        g.padding.top = verticalSpace;
        g.padding.bottom = verticalSpace;
        float d = r.rect.width-space*2;
        // E.g. width 500, space 20, cell 100: d = 460, n = 4, and the 60 spare units become a
        // spacing of 60/3 = 20.
        n = Mathf.Max(1, (int)(d/g.cellSize.x));
		// A single column has no gap to spread the spare width across.
		g.spacing = new Vector2(n > 1 ? (d-n*g.cellSize.x)/(n-1) : g.spacing.x,g.spacing.y);
    }
	void Update () {
        int l = Mathf.CeilToInt((float)r.childCount/(float)n);
        view.sizeDelta = new Vector2(view.sizeDelta.x, l*g.cellSize.y+l*g.spacing.y+g.padding.top+g.padding.bottom);
	}
}
