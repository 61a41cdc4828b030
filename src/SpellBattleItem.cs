/*
 * Spell button in battle, keyed by the GameObject name, which ItemGenerator sets from its names
 * list. It is listed only for a learned and equipped spell. OnEnable fills icon, power, mana and
 * turn range, and Update lets the button be pressed only when the tutorial allows this object and
 * MonsterCatchManager allows the spell.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpellBattleItem : BaseItem
{
    public Image image;
    public Text dmgText;
    public Text manaText;
    public Text turnsText;

    public override bool visible()
    {
        var spell = Spells.instance.get(name);

        return spell.level >= 0 && spell.equiped;
    }

    public void use()
    {
        MonsterCatchManager.useSpell(name);
    }

    public void OnEnable()
    {
        var spell = Spells.instance.get(name);

        image.sprite = EffectTypesAttrs.instance.get(spell.effect).sprite;
        // The power line is hidden when the spell has no power name.
        dmgText.gameObject.SetActive(!string.IsNullOrEmpty(spell.getPowerName()));
        dmgText.text = TextLang.get(spell.getPowerName() + "_short") + ": " + spell.getPowerString();
        manaText.text = TextLang.get("mana_short") + ": " + spell.getMana();
        turnsText.gameObject.SetActive(EffectTypesAttrs.instance.isTurns(spell.effect) || EffectTypesAttrs.instance.isRepeat(spell.effect));
        // Shown as the localized short turns word and a range, for example 2-4, only for turn or
        // repeat effects.
        turnsText.text = TextLang.get(EffectTypesAttrs.instance.turnsName(spell.effect) + "_short") + ": " + spell.getMinTurns() + "-" + spell.getMaxTurns();
    }

    private void Update()
    {
        var spell = Spells.instance.get(name);
        var step = TutorialManager.getStep();

        if (TutorialManager.isActive(gameObject))
        {
            GetComponent<Button>().interactable = MonsterCatchManager.canUseSpell(name);
        }
        else
        {
            GetComponent<Button>().interactable = false;
        }
    }
}
