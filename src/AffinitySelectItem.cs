/*
 * Button for one element: shows its sprite when enabled and, on select, sets it through
 * AffinityManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class AffinitySelectItem : MonoBehaviour {
  public Image image;
  public Element element;

  void OnEnable() {
    image.sprite = ElementsAttrs.instance.get(element).sprite;
  }

  public void select() {
    AffinityManager.instance.set(element);
  }
}
