/*
 * Shows one MissionRewardAttr in a reward view, hiding each icon or text whose field is empty or
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MedievalLife {
	public class Reward : MonoBehaviour {
		public Text valueText;
		public Image moneyImage;
		public Image coinImage;
		public Image starImage;
		public Image itemImage;
		public GameObject quantityView;
		public Text quantityText;


		
		public void build(MissionRewardAttr r){
			// Stars win: stars 3 with value 100 shows "3 xp" beside the money or coin icon.
			valueText.text = r.stars > 0 ? r.stars.ToString() + " xp": Money.getFormated(r.value);
			valueText.gameObject.SetActive(r.value > 0 || r.stars > 0);
			moneyImage.gameObject.SetActive(r.value > 0 && !r.coin);
			coinImage.gameObject.SetActive(r.value > 0 && r.coin);
			starImage.gameObject.SetActive(r.stars > 0);
			if(!string.IsNullOrEmpty(r.itemName)){
				// Looked up only for a set name; otherwise the hidden image keeps its old sprite.
				itemImage.sprite = ItemsAttrs.get(r.itemName).spriteUI;
			}
			itemImage.gameObject.SetActive(!string.IsNullOrEmpty(r.itemName));

			quantityText.text = r.itens.ToString();
			quantityView.SetActive(!string.IsNullOrEmpty(r.itemName));
		}

		void Start () {
			
		}

	
		void Update () {
			
		}
	}
}
