using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspector flags and filters only; it has no behaviour of its own.
/// </summary>
public class ItemList : MonoBehaviour
{
    public bool isItem;
    public bool isObject;
    public ItemType type;

    [Space]
    public bool isMonster;
    public MonsterSection section;

    [Space]
    public bool isWeapon;

    [Space]
    public bool isCastle;

    [Space]
    public bool isSpell;

    [Space]
    public bool isSkin;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
