/*
 * Builds one UI item per name from a template BaseItem, parents it under group, sorts the items
 * and sets the group's child order to match. It can then pad the group with empty spacer objects
 * so the count fills whole rows of multiple. Awake builds from the names field. Each OnEnable
 * re-sorts the same items and reapplies their order, which leaves the spacers after them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemGenerator : MonoBehaviour
{
    /// <summary>
    /// Row size for padding; zero or less, as by default, adds no spacers.
    /// </summary>
    public int multiple = -1;
    public BaseItem itemBase;
    public Transform group;

    private List<BaseItem> items;

    public string[] names;
    public string section;

    void Awake()
    {
        generate(names);
    }

    void OnEnable()
    {
        items.Sort();

        for (int i = 0; i < items.Count; i++)
        {
            items[i].transform.SetSiblingIndex(i);
        }
    }

    public void generate(string[] names)
    {
        items = new List<BaseItem>();

        foreach (var name in names)
        {
            BaseItem item = Instantiate<BaseItem>(itemBase).GetComponent<BaseItem>();

            item.transform.SetParent(group, true);
            item.transform.localScale = itemBase.transform.localScale;
            item.name = name;
            item.section = section;
            item.gameObject.SetActive(true);
            items.Add(item);
        }

        items.Sort();

        for (int i = 0; i < items.Count; i++)
        {
            items[i].transform.SetSiblingIndex(i);
        }

        if(multiple > 0)
        {
            // Example: multiple 3 with 7 items gives 7 % 3 = 1 and rem 2, so two spacers make 9;
            // with 6 items rem is 3, which the check below treats as no padding.
            int rem = multiple - items.Count % multiple;

            if(rem != multiple)
            {
                for(int i=0;i<rem;i++)
                {
                    GameObject spacer = new GameObject("Space");
                    spacer.transform.SetParent(this.group);
                    spacer.transform.localScale = Vector3.one;
                }
            }
        }
    }

	void Update ()
    {
    }
}
