/*
 * Base for list entries whose name keys their data; CompareTo sorts ascending by getOrder, which
 * subclasses override.
 */
using System;
using UnityEngine;

public class BaseItem : MonoBehaviour,IComparable<BaseItem> {
  public string name;
  public string section;
  public ShowHideArea area = null;

  public virtual bool visible(){
    return true;
  }

  public virtual int getOrder() {
    return 0;
  }

  public int CompareTo(BaseItem item) {
    return this.getOrder() - item.getOrder();
  }
}
