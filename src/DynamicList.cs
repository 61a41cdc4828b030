using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of items by name, copied from the inactive itemBase beside them, that shows only the
/// entries visible now (e.g. items owned).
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
            BaseItem b = Instantiate(itemBase, itemBase.transform.parent);
            b.name = n;
            items.Add(b);
        }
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
