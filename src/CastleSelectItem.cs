/*
 * Picker entry for an owned castle: visible only when CastleAttrs marks it available, select
 * passes its id to Globals.castles.set, and Update outlines the entry whose id matches
 * actualCastle[0]. The redraw happens only when that current id changes, and OnEnable resets
 * lastID to force the first one.
 */
using UnityEngine;
using UnityEngine.UI;

public class CastleSelectItem : BaseItem {
  public Text nameText;
  public Color selectColor;
  public Image image;
  public Text floorsText;
  public Text limitText;
  public GameObject selectedView;

  private Material m;
  private int lastID = -1;

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {
    CastleValues c = CastleAttrs.get(name);
    if(lastID != Globals.castles.actualCastle[0]) {
      selectedView.SetActive(c.id == Globals.castles.actualCastle[0]);
      if(m == null) {
        // Created once per entry and kept, so later changes only adjust the border size.
        m = new Material(Shader.Find("UI/Default Outline"));
        m.SetColor("_BorderColor", selectColor);
        image.material = m;
      }
      m.SetFloat("_BorderSize", c.id == Globals.castles.actualCastle[0] ? 1.5f : 0);
      // Turning the Image off and on makes it rebuild so the new border size shows.
      image.enabled = false;
      image.enabled = true;
      lastID = Globals.castles.actualCastle[0];
    }
  }

  public void select() {
    Globals.castles.set(CastleAttrs.get(name).id);
  }

  public override bool visible() {
    return CastleAttrs.get(name).avalible;
  }

  public override int getOrder() {
    CastleValues c = CastleAttrs.get(name);
    // Passing 0 as the discount orders entries by full price.
    return MoneyView.getValueOrder(c.moneyType, c.getValue(), 0);
  }

  void OnEnable() {
    CastleValues c = CastleAttrs.get(name);
    nameText.text = TextLang.get(c.showName);
    image.sprite = c.sprite;
    floorsText.text = c.floors + " " + TextLang.get("floors");
    limitText.text = TextLang.get("limit") + ":" + c.capacity;
    lastID = -1;
    Update();
  }
}
