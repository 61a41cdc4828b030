using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of entries by name, copies of the inactive itemBase under this object in BaseItem
/// order, that shows only the entries visible now (e.g. items owned).
/// </summary>
public class DynamicList : MonoBehaviour
{
    public string[] names;
    public BaseItem itemBase;

    private List<BaseItem> items = new List<BaseItem>();

    void Awake()
    {
        foreach (string n in names)
        {
            BaseItem b = Instantiate(itemBase, transform);
            b.name = n;
            items.Add(b);
        }
        items.Sort();
        for (int i = 0; i < items.Count; i++)
        {
            items[i].transform.SetSiblingIndex(i);
        }
        Update();
    }

    void Update()
    {
        foreach (BaseItem b in items)
        {
            bool v = b.visible();
            if (b.gameObject.activeSelf != v)
            {
                b.gameObject.SetActive(v);
            }
        }
    }
}
