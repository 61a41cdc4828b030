using System;

/// <summary>
/// strong beats weak.
/// </summary>
[Serializable]
public class ElementOrder
{
    public Element strong;
    public Element weak;
}
