/*
 * A Body that GameController recycles when it touches a border. While rotate is set, it spins at
 * 1000 degrees per second.
 */
using UnityEngine;

public class Bullet : Body {
	public bool rotate {
		set;
		get;
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		if (GameController.GetInstance().IsBorder(other.gameObject)) {
			GameController.GetInstance().RecycleBullet(this);
		}
	}
	
	protected override void OnFixedUpdate () {
		base.OnFixedUpdate();
		
		if (rotate) {
			transform.Rotate(new Vector3(0, 0, Time.fixedDeltaTime * 1000));
		}
	}
}
