/*
 * Inspector holder for place and rotate sounds, drag tints for normal, valid and invalid drops,
 * selection colours and the alpha for other objects; Start and Update are empty.
 */
using UnityEngine;

public class ManagerValues : MonoBehaviour {

	public AudioSource placeSound;
	public AudioSource rotateSound;
	public Color itemDragNormalColor = Color.white;
	public Color itemDragValidColor = Color.green;
	public Color itemDragInvalidColor = Color.red;
	public Color objectNormalColor = Color.white;
	public Color objectSelectColor = Color.blue;
	public float othersObjectsAlpha = 0.5f;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
