using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An attack button's face: the skill, the damage it can do now and its effect.
/// </summary>
public class BattleSkillView : MonoBehaviour
{
    public Text nameText;
    public Text damageText;
    public Image effectImage;

    public void build(Weapon weapon, WeaponSkill skill, int boost)
    {
        bool night = TimeSystem.isNight();
        nameText.text = TextLang.get(skill.name);
        damageText.text = ((night ? weapon.nightMin : weapon.dayMin) + boost) + "-" + ((night ? weapon.nightMax : weapon.dayMax) + boost);
        effectImage.gameObject.SetActive(skill.effect != EffectType.None);
        if (skill.effect != EffectType.None)
        {
            effectImage.sprite = EffectTypesAttrs.instance.get(skill.effect).battleIcon;
        }
    }
}
