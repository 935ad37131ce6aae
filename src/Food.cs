/*
 * Once an eater is set, the food slides toward that snake's head while shrinking, and counts as
 * eaten when its x scale drops below half of scale; if the eater dies first, the food is destroyed
 * instead.
 */
using UnityEngine;

public class Food : MonoBehaviour {

	public Snake eater;
	public Snake owner;
	public float scale;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		if (eater != null) {
			if (eater.alive) {
				var k = GameManager.instance.suckSpeed * Time.deltaTime;
				transform.position = Vector3.Lerp(transform.position, eater.head.transform.position, k);
				transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, k);
				if (transform.localScale.x < scale / 2) {
					eater.Eat(this);
				}
			} else {
				DestroyItem();
			}
		}
	}

	public virtual void DestroyItem () {
		NMBaseController.GetInstance().DestroyFood(this);
	}

	public bool IsCoin () {
		// Coins are told apart from other food only by using GameManager's coin sprite.
		return GetComponent<SpriteRenderer>().sprite == GameManager.instance.coinSprite;
	}
}
