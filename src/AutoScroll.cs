/*
 * Keeps a ScrollRect at its left edge on enable, and pins it there whenever its horizontal
 * scrollbar is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoScroll : MonoBehaviour {
    ScrollRect s;
 	void Awake() {
        s = GetComponent<ScrollRect>();
    }
    void OnEnable() {
        s.horizontalNormalizedPosition = 0;
    }
	void Update () {
        if(s.horizontalScrollbar != null && !s.horizontalScrollbar.gameObject.activeSelf) s.horizontalNormalizedPosition = 0;
	}
}
