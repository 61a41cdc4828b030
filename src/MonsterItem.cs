/*
 * Collection entry for a monster keyed by name into MonsterAttrs, showing what is known and
 * offering to sell the caught stack. Update redraws only when quantity, known state, value or size
 * record changes, remove sells the whole stack, and getOrder ranks by boss flag, dungeon level and
 * rarity.
 */
using UnityEngine;
using UnityEngine.UI;
using MedievalLife;

public class MonsterItem : BaseItem {
  public MonsterView monsterView;
  public Text quantityText;
  public GameObject quantityView;
  public MoneyView moneyView;
  public Text unknowValue;
  public GameObject sellButton;
  public MoneyView sellMoneyView;
  public Text bossText;
  public Text dungeonLevelText;

  private bool lastKnow = false;
  private int lastQuantity = -1;
  private int lastValue = -1;
  private float lastSize = -1;

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {
    MonsterValues monster = MonsterAttrs.get(name);
    int quantity = monster.quantity;
    bool boss = monster.boss;
    if(quantity != lastQuantity || monster.know != lastKnow || monster.value != lastValue || monster.sizeRecord != lastSize) {
      monsterView.Build(name);
      quantityText.text = quantity.ToString();
      if(quantity > 0 && !boss) {
        quantityView.SetActive(true);
      }else {
        quantityView.SetActive(false);
      }
      // Selling needs caught monsters and is off while MultiplayerSocial.isView() is true; the
      // sell button also needs a known, non-boss monster, and then replaces the plain price.
      bool sell = (quantity > 0 && !MultiplayerSocial.instance.isView());
      unknowValue.gameObject.SetActive(!monster.know);
      moneyView.gameObject.SetActive(monster.know && !sell && !boss);
      bossText.gameObject.SetActive(boss);
      if(monster.know) {
        GetComponent<BlackWhiteGroup>().reset();
      }else {
        GetComponent<BlackWhiteGroup>().set();
      }
      sellButton.SetActive(sell && monster.know && !boss);
      moneyView.Build(0, monster.value, 0);
      // The sell price is the stack total, e.g. value 15 × quantity 4 = 60.
      sellMoneyView.Build(0, monster.value * monster.quantity, 0);
      // Level shown one-based, so dungeonLevel 0 reads 1; unknown monsters show ??? instead.
      bossText.text = TextLang.get("dungeon_level") + ": " + (monster.know ? (monster.dungeonLevel + 1).ToString() : "???");
      lastQuantity = quantity;
      lastKnow = monster.know;
      lastValue = monster.value;
      lastSize = monster.sizeRecord;
    }
  }

  public void remove() {
    MonsterValues monster = MonsterAttrs.get(name);
    // Pays value × quantity through Money.add before the analytics, then the stack is zeroed.
    Money.add(monster.value * monster.quantity);
    Sounds.PlayBuySellSucess();
    Analytics.LogEvent("Sell_Monster_Section", monster.section.ToString(), monster.name, monster.value * monster.quantity);
    // Rarity 1 to 6 each log a second event with its label; other values log none.
    if(monster.rarity == 1) {
      Analytics.LogEvent("Sell_Monster_Rarity", "Common", monster.name, monster.value * monster.quantity);
    } else if(monster.rarity == 2) {
      Analytics.LogEvent("Sell_Monster_Rarity", "Uncommon", monster.name, monster.value * monster.quantity);
    } else if(monster.rarity == 3) {
      Analytics.LogEvent("Sell_Monster_Rarity", "Rare", monster.name, monster.value * monster.quantity);
    } else if(monster.rarity == 4) {
      Analytics.LogEvent("Sell_Monster_Rarity", "Mith", monster.name, monster.value * monster.quantity);
    } else if(monster.rarity == 5) {
      Analytics.LogEvent("Sell_Monster_Rarity", "Epic", monster.name, monster.value * monster.quantity);
    } else if(monster.rarity == 6) {
      Analytics.LogEvent("Sell_Monster_Rarity", "Lend", monster.name, monster.value * monster.quantity);
    }
    monster.quantity = 0;
  }

  public bool isKnow() {
    return MonsterAttrs.get(name).know;
  }

  void OnEnable() {
    MonsterValues item = MonsterAttrs.get(name);
    // The opposite of the real flag makes the Update call below redraw.
    lastKnow = !item.know;
    lastQuantity = -1;
    lastValue = -1;
    lastSize = -1;
    Update();
  }

  public override int getOrder() {
    MonsterValues monster = MonsterAttrs.get(name);
    // e.g. a non-boss at dungeonLevel 2 with rarity 3 gives 23; a boss at level 0 with rarity 1
    // gives 1000.
    return (monster.boss ? 999 : 0) + monster.dungeonLevel * 10 + monster.rarity;
  }
}
