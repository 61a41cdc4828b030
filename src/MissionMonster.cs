/*
 * Shows one monster requirement of a mission: its sprite, and either how many more must be caught
 * or a check mark. Example: 5 required and 3 caught leaves 2; 5 or more caught shows the check.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionMonster : MonoBehaviour {

    public GameObject quantity;
    public GameObject check;
    public Text quantityText;

    public Image image;

    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update () {
		
	}

    public void set(MissionMonsterAttr attr)
    {
        image.sprite = MonsterAttrs.get(attr.name).sprite;

        int qt = attr.quantity - MonsterAttrs.get(attr.name).quantity;

        check.SetActive(qt <= 0);
        quantity.SetActive(qt > 0);

        quantityText.text = qt.ToString();
    }
}
