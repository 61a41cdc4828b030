/*
 * Singleton holding element attributes and the strong-to-weak pairs, each turned into a lookup
 * dictionary on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElementsAttrs : MonoBehaviour {

	public static ElementsAttrs instance;
	public ElementOrder[] elementsOrder;

	[Space]
	public ElementAttrs[] elements;
	private Dictionary<Element, Element> weak;
	private Dictionary<Element, ElementAttrs> hash;

	public ElementAttrs get(Element e) {
		if(hash == null) {
			hash = new Dictionary<Element, ElementAttrs>();
			foreach(ElementAttrs ea in elements) {
				hash[ea.element] = ea;
			}
		}
		return hash[e];
	}

	/// <summary>
	/// Maps an element to the one it beats. A strong element listed twice keeps its later pair, and
	/// an element with no pair gives None.
	/// </summary>
	public Element elementWeak(Element e) {
		if(weak == null) {
			weak = new Dictionary<Element, Element>();
			for(int i = 0; i < elementsOrder.Length; i++) {
				weak[elementsOrder[i].strong] = elementsOrder[i].weak;
			}
		}
		if(!weak.ContainsKey(e)) {
			return Element.None;
		}
		return weak[e];
	}

	void Awake() {
		instance = this;
	}

	void Update() {
	
	}

}
