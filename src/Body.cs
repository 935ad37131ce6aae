/*
 * Drives one physics-driven segment of a snake. Track steers the segment toward its target
 * transform at the parent Snake's moveSpeed, and setting velocity also turns the rigidbody to face
 * that direction. Segments form a chain: target points at the segment ahead, nextBody at the one
 * behind, and prevBody reads the Body component on the target. Sneak and invincible modes move the
 * object onto the controller's sneak layer and put back the snake's layer when they end. Start,
 * Update and FixedUpdate only forward to virtual hooks that subclasses override.
 */
using UnityEngine;

public class Body : MonoBehaviour {
	public int index;
	public Body nextBody;
	public Transform target;
	protected Snake _snake;
	public Snake snake {
		get {
			// The Snake is looked up lazily from the parent, so unless the setter assigned it, the
			// segment must be parented under a Snake before first use.
			if (_snake == null) {
				_snake = transform.parent.GetComponent<Snake>();
			}
			
			return _snake;
		}
		set {
			_snake = value;
		}
	}
	protected Rigidbody2D _body2D;
	protected SpriteRenderer spriteRenderer;
	public Sprite sprite {
		set {
			spriteRenderer.sprite = value;
		}
		get {
			return spriteRenderer.sprite;
		}
	}
	public Vector2 position {
		get {
			return transform.position;	
		}
		set {
			transform.position = value;
		}
	}
	public float rotation {
		get {
			return _body2D.rotation;
		}
		set {
			_body2D.rotation = value;
		}
	}
	public Vector2 velocity {
		get {
			return _body2D.velocity;
		}
		set {
			_body2D.velocity = value;
			_body2D.rotation = GameUtil.Angle(value);
		}
	}
	public Body prevBody {
		get {
			return target != null ? target.GetComponent<Body>() : null;
		}
	}
	public static Body Create(Sprite sprite) {
		var clone = Instantiate(GameManager.instance.bodyPrefab);
		var body = clone.GetComponent<Body>();
		body.sprite = sprite;
		
		return body;
	}
	protected virtual void Awake() {
		_body2D = GetComponent<Rigidbody2D>();
		
		spriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	// Use this for initialization
	void Start () {
		OnStart();
	}
	
	// Update is called once per frame
	void Update () {
		OnUpdate();	
	}
	
	void FixedUpdate() {
		OnFixedUpdate();
	}
	
	protected virtual void OnStart() {
		
	}
	
	protected virtual void OnUpdate() {
		
	}
	
	protected virtual void OnFixedUpdate() {
		
	}
	
	#region bahaviors
	
	public void Track() {
		if (target != null) {
			Vector2 distance = target.position - transform.position;
			
			// The direction is normalized, so the speed is always snake.moveSpeed however far away
			// the target is, and a target at the same position gives zero velocity. With no
			// target, the previous velocity is left as it was.
			velocity = distance.normalized * snake.moveSpeed;
		}
		
	}
	
	protected bool isMagneting = false;
	
	protected bool isInvincible = false;
	public virtual void StartInvincible() {
		// The flag makes repeated calls do nothing, so StopInvincible puts the snake's layer back
		// only once.
		if (!isInvincible) {
			isInvincible = true;
			gameObject.layer = NMBaseController.GetInstance().sneakLayer;
		}
	}
	
	public virtual void StopInvincible() {
		if (isInvincible) {
			isInvincible = false;
			gameObject.layer = snake.gameObject.layer;
		}
	}
	
	protected bool isSneaking = false;
	public bool IsSneaking() {
		return isSneaking;
	}
	
	// 挑衅开始，没有碰撞，自身透明
	public void StartSneak() {
		if (!isSneaking) {
			gameObject.layer = NMBaseController.GetInstance().sneakLayer;
			// StopSneak resets the tint to white, so any other colour set on the renderer before
			// sneaking is lost.
			spriteRenderer.color = GameManager.instance.sneakColor;
			isSneaking = true;
		}
	}
	
	// 挑衅结束，可以碰撞，自身不透明
	public void StopSneak() {
		if (isSneaking) {
			gameObject.layer = snake.gameObject.layer;
			spriteRenderer.color = Color.white;
			isSneaking = false;
		}
	}
	
	#endregion
	public float AngleOf(Transform target) {
		var distance = target.position - transform.position;
		
		return GameUtil.Angle(distance);
	}
	
	public float AngleTo(Transform target) {
		var distance = target.position - transform.position;
		
		return GameUtil.Angle(velocity, distance);
	}
	
	public float AngleTo(Body body) {
		return GameUtil.Angle(velocity, body.velocity);
	}
}
