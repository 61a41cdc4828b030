/*
 * List entry for one spell, keyed by the GameObject name. Update redraws the name, level, equip
 * mark, requirements and grayscale only when the spell's level or equip state, the player's spell
 * points or the rank has changed; the selection highlight is checked every frame. showInfo makes
 * this entry the one SpellsScreen shows, and getOrder sorts spells by the minimum rank of their
 * first level.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpellItem : BaseItem
{
    public Image image;
    public Image select;
    public Text nameText;
    public Text levelText;
    public Text equipedText;
    public Color learnedColor;
    public Color notLearnedColor;

    public GameObject equipedCheck;

    public Text requireLeveltext;
    public Text requirePointsText;
    public GameObject requireView;
    public GameObject maxLevelText;
    public Color validColor;
    public Color invalidColor;

    public void showInfo()
    {
        SpellsScreen.instace.set(this);
    }

    private int lastSkillLevel;
    private int lastPoints;
    private int lastRank;
    private bool lastEquip = false;

    public void OnEnable()
    {
        var spell = Spells.instance.get(name);

        image.sprite = EffectTypesAttrs.instance.get(spell.effect).sprite;

        // Moves the cached level and points away from normal values so the Update call below
        // redraws the entry even if nothing changed while it was disabled.
        lastSkillLevel = -2;
        lastPoints = -1;

        Update();
    }

    private void Update()
    {
        select.gameObject.SetActive(SpellsScreen.instace.actual == this);
        var spell = Spells.instance.get(name);

        if (lastSkillLevel != spell.level || lastEquip != spell.equiped
            || lastPoints != Player.instance.spellPoints || lastRank != Stars.instance.rank)
        {
            // Level -1 means not learned: the name gets a not learned suffix and its own color.
            if (spell.level == -1)
            {
                nameText.text = TextLang.get(EffectTypesAttrs.instance.get(spell.effect).showName) + " (" + TextLang.get("not_learned") + ")";
                nameText.color = notLearnedColor;
            }
            else
            {
                nameText.text = TextLang.get(EffectTypesAttrs.instance.get(spell.effect).showName);
                nameText.color = learnedColor;
            }

            // Grayed out only while unlearned and either the rank or the points fall short of what
            // the next level needs.
            if (spell.level == -1 && (Stars.instance.rank < spell.getNextMinRank() || Player.instance.spellPoints < spell.getNextPoints()))
            {
                GetComponent<BlackWhiteGroup>().set();
            }
            else
            {
                GetComponent<BlackWhiteGroup>().reset();
            }

            levelText.gameObject.SetActive(spell.level >= 0);
            // Levels count from 0, so level 0 shows as rank 1.
            levelText.text = TextLang.get("rank") + " " + (spell.level + 1);

            equipedCheck.gameObject.SetActive(spell.equiped);

            requireLeveltext.text = "Lv. " + spell.getNextMinRank();
            // Each requirement turns validColor when met, for example rank 10 against Lv. 8.
            requireLeveltext.color = Stars.instance.rank >= spell.getNextMinRank() ? validColor : invalidColor;

            requirePointsText.text = spell.getNextPoints() + " " + TextLang.get("skill_points");
            requirePointsText.color = Player.instance.spellPoints >= spell.getNextPoints() ? validColor : invalidColor;

            // At max level the requirement view gives way to the max level label.
            requireView.SetActive(!spell.isMaxLevel());
            maxLevelText.SetActive(spell.isMaxLevel());

            lastSkillLevel = spell.level;
            lastEquip = spell.equiped;
            lastPoints = Player.instance.spellPoints;
            lastRank = Stars.instance.rank;
        }
    }

    public override int getOrder()
    {
        var spell = Spells.instance.get(name);

        return spell.levels[0].minRank;
    }
}
