/*
 * Runs a timed bomb. On Start it pulses its scale in a loop, steps a countdown sprite every second
 * and calls Boom after time seconds. Boom hides the bomb's own visuals, shows the explosion and
 * border objects, and destroys the object duration seconds later.
 */
using UnityEngine;

public class NMBoom : MonoBehaviour {
	public GameObject explode;
	public GameObject border;
	public GameObject fire;
	public SpriteRenderer textRenderer;
	public Sprite[] sprites;
	public float time = 3.2f;
	public float duration = 0.5f;

	private SpriteRenderer spriteRenderer;
	private int index;

	public Snake owner {
		get;
		set;
	}

	// Use this for initialization
	void Start () {
		spriteRenderer = transform.GetComponent<SpriteRenderer>();
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 1.2f, "time", 0.2f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong));
		Invoke("Boom", time);
		Invoke("OnTimeChange", 1f);
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Boom() {
		if (NMGameController.GetInstance().player.alive && InScreen()) {
			GameManager.instance.PlaySound(12);
		}
		spriteRenderer.enabled = false;
		fire.SetActive(false);
		textRenderer.enabled = false;
		explode.SetActive(true);
		border.SetActive(true);
		Invoke("Hint", duration);
	}

	/// <summary>
	/// The bomb counts as on screen when it is within 5 units of the player on both axes. Only then
	/// does the explosion sound play.
	/// </summary>
	private bool InScreen() {
		return transform.position.x >= NMGameController.GetInstance().player.position.x - 5f
			&& transform.position.x <= NMGameController.GetInstance().player.position.x + 5f
			&& transform.position.y >= NMGameController.GetInstance().player.position.y - 5f
			&& transform.position.y <= NMGameController.GetInstance().player.position.y + 5f;
	}

	public void Hint() {
		Destroy(gameObject);
	}

	/// <summary>
	/// Advances the countdown sprite once per second until the last one. With four sprites, sprites
	/// 1, 2 and 3 appear at 1, 2 and 3 seconds, and the explosion follows at 3.2 seconds by
	/// default.
	/// </summary>
	public void OnTimeChange() {
		if (index >= sprites.Length - 1) {
			return;
		}
		textRenderer.sprite = sprites[++index];
		if (index < sprites.Length - 1) {
			Invoke("OnTimeChange", 1f);
		}
	}
}
