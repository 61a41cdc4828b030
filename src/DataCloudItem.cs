/*
 * Lists a player by name; view needs build first, as it hands the stored PlayerInfo to
 * startViewUser.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataCloudItem : MonoBehaviour {

  public Text nameText;

  private PlayerInfo info;

  public void build(PlayerInfo info) {
    this.info = info;
    nameText.text = info.name;
  }

  public void view() {
    MultiplayerSocial.instance.startViewUser(info);
  }
}
