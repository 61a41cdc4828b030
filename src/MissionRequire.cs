/*
 * Fills one mission requirement row from a MissionRequireAttr. Three passes over the type pick the
 * sprite, build a size text for MonsterSize, and then show the matching layout. Monster and Item
 * get a count with a check, MonsterSize and Boss get an image plus description, and AllRarity,
 * OneOfEach and Weapon get a description only.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionRequire : MonoBehaviour {

    public GameObject view;
    public GameObject quantity;
    public Text quantityText;
    public GameObject check;

    public GameObject descView;
    public Text text;
    public GameObject check2;

    public Image image;

    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update () {
		
	}

    public void set(MissionRequireAttr attr)
    {
        int diff = attr.diff();
        bool valid = attr.valid();

        // Everything is hidden first so a reused row shows no parts left over from a previous
        // type; a type not listed below leaves the row empty.
        view.SetActive(false);
        quantity.SetActive(false);
        descView.SetActive(false);
        check.SetActive(false);
        check2.SetActive(false);

        Sprite sprite = null;
        string descText = string.Empty;

        switch (attr.type)
        {
            case RequireType.Monster:
            case RequireType.MonsterSize:
            case RequireType.Boss:
                sprite = MonsterAttrs.get(attr.name).sprite;
                break;
            case RequireType.Item:
                sprite = ItemsAttrs.get(attr.name).spriteUI;
                break;
        }

        switch (attr.type)
        {
            case RequireType.MonsterSize:
                // Example: minSize 2.36 gives the localized size word, then a new line and > 2.4m.
                descText = TextLang.get("size") + ":\n> " + MonsterAttrs.get(attr.name).minSize.ToString("F1") + "m";
                break;
        }

        switch (attr.type)
        {
            case RequireType.Monster:
            case RequireType.Item:
                image.sprite = sprite;
                view.SetActive(true);
                // diff is the count still missing; at 0 or below the check replaces the number.
                quantity.SetActive(diff > 0);
                check.SetActive(diff <= 0);

                quantityText.text = diff.ToString();

                break;
            case RequireType.MonsterSize:
            case RequireType.Boss:
                image.sprite = sprite;
                view.SetActive(true);
                descView.SetActive(true);
                text.text = descText;
                check2.SetActive(valid);
                break;
            case RequireType.AllRarity:
            case RequireType.OneOfEach:
            case RequireType.Weapon:
                descView.SetActive(true);
                text.text = descText;
                check2.SetActive(valid);
                break;
        }
    }
}
