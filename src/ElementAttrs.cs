/*
 * Pairs an element with the sprite shown for it.
 */
using System;
using UnityEngine;

[Serializable]
public class ElementAttrs
{
    public Element element;
    public Sprite sprite;
}
