/*
 * A skull marker that stays registered with the arena while it exists, replays its stored hunt
 * when clicked, and removes itself from its tile layer and destroys itself when its animation
 * ends.
 */
using System; 
using UnityEngine; 
using UnityEngine.UI;
 
public class PVPSkull : MonoBehaviour { 

	[NonSerialized]
	public string playerName;
	[NonSerialized]
	public BattleReplay replay;

	public GameObject sprite;

	void Start() {
		if (PVPArena.instance != null) {
			PVPArena.instance.addSkull(this);
        }
	}

	void OnDestroy() {
		if (PVPArena.instance != null) {
			PVPArena.instance.removeSkull(this);
        }
	}

	public void Update() {
		Animator anim = sprite.GetComponent<Animator>();
		// A normalizedTime of 1 or more means the current state has played through at least once.
		if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
			TileMapLayer layer = (TileMapLayer)GetComponent<TileObject>().map;
			layer.removeObject(GetComponent<TileObject>());
			Destroy(gameObject);
		}
	}

	public void OnClick() {
		if (replay != null)
			MonsterCatchManager.replayHunt(replay);
	}
}
