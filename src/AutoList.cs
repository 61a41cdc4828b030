/*
 * Lays out active children left to right each frame, with a gap before each one and after the
 * last, and widens this RectTransform to the total.
 */
using UnityEngine;

public class AutoList : MonoBehaviour {
	public float space;
	void Awake() {
	}
	void Update () {
		float pos = space;
		for(int i=0; i<transform.childCount; i++) {
			GameObject child = transform.GetChild(i).gameObject;
            if(!child.activeSelf) continue;
			RectTransform r = child.GetComponent<RectTransform>();
			r.localPosition = new Vector3(pos, r.localPosition.y, r.localPosition.z);
			pos += r.rect.width*r.localScale.x + space;
		}
        RectTransform r2 = GetComponent<RectTransform>();
        r2.sizeDelta = new Vector2(pos, r2.sizeDelta.y);
	}
}
