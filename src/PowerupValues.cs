/*
 * Component giving a powerup's type and whether it is consumed after one use.
 */
using UnityEngine;

public class PowerupValues : MonoBehaviour {

	public int type;
	public bool oneUse = true;

	void Start () {
	}
	
	void Update () {
	
	}
}
