/// <summary>
/// An effect's numbers fixed when it is used. A struct, so each side keeps its own copy and
/// counts its own turns down.
/// </summary>
public struct EffectSnapshot
{
    public EffectType e;
    public float damage;
    public float poisonDamage;
    public float power;
    public int turns;
}
