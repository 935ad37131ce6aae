/*
 * Controls a computer-driven snake each frame. Time is kept in two clocks: one runs every frame
 * and times skill cooldowns, and the other runs only while no decision lock is held and times the
 * scans. Scans run in priority order: nearby blocks, then bombs, then food and props. A block or
 * bomb hit steers the snake away, clears both targets and calls Decision, which freezes further
 * steering for decisionInterval seconds until the invoked DoResetDecision clears the flag. Without
 * a prop target the snake chases food, or heads for the poison controller's position when caught
 * in poison. With a prop target it activates its skill and steers toward the prop.
 */
using UnityEngine;

public class NMAIController : SnakeController {
	/// <summary>
	/// Minimum seconds between block scans. The radius fields below set how far each kind of scan
	/// reaches around the snake.
	/// </summary>
	public float scanBlockInterval;
	public float scanBorderRadius = 1.5f;
	public float scanBombRadius = 3f;
	public float scanPropRadius = 4.5f;
	public float scanFoodRadius = 2.5f;
	public float decisionInterval = 0.02f;
	public float scanBombInterval = 0.1f;
	public float scanPropInterval = 0.05f;
	public float scanFoodInterval = 0.05f;

	/// <summary>
	/// elapseTime advances only while no decision lock is held and times the scans. elapseRealTime
	/// advances every frame and times the skill cooldowns, so cooldowns keep running during a lock.
	/// </summary>
	private float elapseTime;
	private float elapseRealTime;
	/// <summary>
	/// Starting at float.MinValue makes the first interval comparison in Update pass, so every scan
	/// runs on the first unlocked frame.
	/// </summary>
	private float scanBorderTime = float.MinValue;
	private float scanBombTime = float.MinValue;
	private float scanPropTime = float.MinValue;
	private float scanFoodTime = float.MinValue;

	/// <summary>
	/// Real-time stamps of each skill's last use, compared with that skill's cd in the Use methods.
	/// </summary>
	private float bombTime;
	private float invincibleTime;
	private float magnetTime;
	private float speedTime;
	private float treatmentTime;

	/// <summary>
	/// While true, Update skips every scan and steering step that comes after the magnet and
	/// treatment checks. Decision sets it and the invoked DoResetDecision clears it.
	/// </summary>
	private bool decisioning;
	private Food foodTarget;
	private NMProp propTarget;
	/// <summary>
	/// Reusable buffers for the non-allocating overlap queries. A query stores at most as many
	/// colliders as the buffer holds, so bombs and props are limited to two.
	/// </summary>
	private Collider2D[] blockC2Ds = new Collider2D[10];
	private Collider2D[] foodC2Ds = new Collider2D[10];
	private Collider2D[] bombC2Ds = new Collider2D[2];
	private Collider2D[] propC2Ds = new Collider2D[2];

	void Start () {
	}

	void Update () {
		elapseRealTime += Time.deltaTime;
		// These checks run before the lock test, so they can fire even during a decision. Each Use
		// method still applies its own cooldown or component check.
		if (snake.length < 5) {
			UseMagnet();
		}
		if (NMPoisonController.GetInstance().level >= 2) {
			UseTreatment();
		}
		if (decisioning) {
			return;
		}
		elapseTime += Time.deltaTime;

		// A block or bomb hit clears both targets and returns, so the food and prop logic is
		// skipped for that frame.
		if (elapseTime - scanBorderTime > scanBlockInterval) {
			scanBorderTime = elapseTime;
			if (ScanBlock()) {
				foodTarget = null;
				propTarget = null;
				return;
			}
		}
		if (elapseTime - scanBombTime > scanBombInterval) {
			scanBombTime = elapseTime;
			if (ScanBomb()) {
				foodTarget = null;
				propTarget = null;
				return;
			}
		}
		// Food and prop scans run only while no prop is targeted. Once chosen, a prop stays the
		// target until a block or bomb scan clears it.
		if (null == propTarget && elapseTime - scanFoodTime > scanFoodInterval) {
			ScanForFood();
			scanFoodTime = elapseTime;
		}
		if (null == propTarget && elapseTime - scanPropTime > scanPropInterval) {
			// A found prop takes precedence over food, so the food target is dropped.
			if (ScanForProp()) {
				foodTarget = null;
			}
			scanPropTime = elapseTime;
		}
		if (null == propTarget) {
			skill.Deactivate();
			// With no food target, or one without an owner, a snake in poison weighs its length
			// against length minus distanceSafe*poisonLength/4. For example, with length 30,
			// distanceSafe 10 and poisonLength 8 the result is 10, which is under 20: it drops
			// food and heads for safety without locking. With length 15 the result is -5: it also
			// uses treatment and magnet and locks its heading.
			if (null == foodTarget || null == foodTarget.owner) {
				if (IsInPoison()) {
					float distanceSafe = NMPoisonController.GetInstance().DistanceSafe(snake.position);
					if (snake.length - distanceSafe * NMPoisonController.GetInstance().poisonLength / 4 < 0) {
						RushInSafe(true);
						UseTreatment();
						UseMagnet();
					} else if (snake.length - distanceSafe * NMPoisonController.GetInstance().poisonLength / 4 < 20) {
						foodTarget = null;
						RushInSafe(false);
					}
				} else {
					skill.Deactivate();
				}
			}
		} else {
			// Prop chase: the skill stays active and a magnet is tried every frame while steering
			// toward the prop.
			skill.Activate();
			UseMagnet();
			snake.ForwardTo(propTarget.transform.position);
		}
		if (null != foodTarget) {
			snake.targetAngle = snake.AngleOf(foodTarget.transform);
			skill.OnScanFood(foodTarget);
			// Food with an owner, which GenerateCorpse sets for corpse pieces, also triggers a
			// magnet attempt.
			if (null != foodTarget.owner) {
				UseMagnet();
			}
		}
	}

	/// <summary>
	/// 检查蛇是不是快要出边界了。
	/// 避开蛇身，如果出边界的时间比和蛇身碰撞的时间更近的话，则先出边界。
	/// </summary>
	public bool ScanBlock() {
		// Returns false when nothing is in range. Otherwise it steers, and unless it returns
		// EvadeForSnake's result directly, it locks the heading with Decision and returns true.
		int count = snake.FindBlocks(snake.position, scanBorderRadius, blockC2Ds);
		if (0 == count) {
			return false;
		}
		count = Mathf.Min(count, blockC2Ds.Length);
		float deltaBorder = float.MaxValue;
		float deltaSnake = float.MaxValue;
		GameObject border = null;
		GameObject snakeBlock = null;
		for (int i = 0; i < count; i++) {
			Collider2D c = blockC2Ds[i];
			if (NMBaseController.GetInstance().IsBorder(c.gameObject)) {
				// Border distance is the world radius minus the snake's distance from the origin.
				// It does not depend on which border collider was hit, so every border hit gives
				// the same value.
				float distance = DistanceOfBorder();
				if (distance < deltaBorder) {
					border = c.gameObject;
					deltaBorder = distance;
				}
			} else {
				float distance = DistanceOfSnake(c.transform);
				if (distance < deltaSnake) {
					snakeBlock = c.gameObject;
					deltaSnake = distance;
				}
				Head head = c.GetComponent<Head>();
				if (null != head) {
					skill.OnScanHead(head);
				}
			}
		}

		// Both threats present: a sneaking snake, or one whose border is nearer (for example 0.4
		// against 1.0), evades the border. Otherwise the skill may handle the snake threat itself.
		// Only if it declines is EvadeForSnake's result returned, and then no lock is set.
		if (null != border && null != snakeBlock) {
			if (this.snake.IsSneaking() || deltaBorder < deltaSnake) {
				EvadeForBorder();
			} else if (!skill.OnEvadeForSnake(deltaSnake)) {
				return EvadeForSnake(snakeBlock.GetComponent<Body>());
			}
		} else if (null != border) {
			EvadeForBorder();
			skill.OnEvadeForBorder(deltaBorder);
		} else if (null != snakeBlock && !this.snake.IsSneaking() && !skill.OnEvadeForSnake(deltaSnake)) {
			return EvadeForSnake(snakeBlock.GetComponent<Body>());
		}
		Decision();
		return true;
	}

	private float DistanceOfBorder() {
		return GameManager.instance.NM_worldRadius - Vector2.Distance(snake.position, Vector2.zero);
	}

	private float DistanceOfSnake(Transform snakeBody) {
		return Vector2.Distance(snake.position, snakeBody.position);
	}

	private void EvadeForBorder() {
		snake.ForwardTo(NMPoisonController.GetInstance().transform.position);
	}

	/// <summary>
	/// Returns true when the snake steered away. Returns false when it keeps its course: while
	/// sneaking, after using invincibility, or when defending.
	/// </summary>
	private bool EvadeForSnake(Body body) {
		if (snake.IsSneaking()) {
			return false;
		}
		// Below poison level 3 the snake simply turns away from the body.
		if (NMPoisonController.GetInstance().level < 3) {
			snake.BackwardTo(body.position);
			return true;
		}
		// Against the player, or on a coin flip (Random.Range(0, 2) yields 0 or 1) otherwise, the
		// snake tries invincibility and keeps its course if that fires.
		if ((body.snake.isPlayer || Random.Range(0, 2) == 0) && UseInvincible()) {
			return false;
		}
		// A bomb is dropped only when the player snake's position is within 5 units.
		if (body.snake.isPlayer && Vector2.Distance(snake.position, body.snake.position) < 5f && UseBomb()) {
			snake.BackwardTo(body.position);
			return true;
		}
		// With fewer than five snakes alive and the snake outside the poison, the skill's defend
		// response replaces evasion.
		if (NMGameController.GetInstance().snakeAlive < 5 && !NMPoisonController.GetInstance().IsInPoison(snake.position)) {
			skill.OnDefend();
			return false;
		}
		// Turns a quarter turn chosen by the angle to the body. Angles in (0,90] and [-180,-90)
		// turn +90, and angles in (90,180) and [-90,0) turn -90; for example 45 gives +90. An
		// angle of exactly 0 or 180 matches no range and gives no turn.
		if (body.snake.isPlayer) {
			float angle = snake.AngleTo(body);
			float deltaAngle = 0f;
			if (angle > 0 && angle <= 90) {
				deltaAngle = 90f;
			} else if (angle >= -180 && angle < -90) {
				deltaAngle = 90f;
			} else if (angle > 90 && angle < 180) {
				deltaAngle = -90f;
			} else if (angle >= -90 && angle < 0) {
				deltaAngle = -90f;
			}
			if (0f != deltaAngle) {
				if (snake.isPlayer) {
					Debug.Log("Evading for snake: deltaAngle=" + deltaAngle);
				}
				snake.Turn(deltaAngle);
			}
		} else {
			snake.BackwardTo(body.position);
		}

		return true;
	}

	/// <summary>
	/// 根据需要扫描炸弹的位置:
	/// 炸弹爆炸后释放的毒比较大，蛇应当远离
	/// </summary>
	/// <returns><c>true</c>, if bomb was scaned, <c>false</c> otherwise.</returns>
	public bool ScanBomb() {
		// Flees only the first bomb reported. Fleeing also activates the skill and sets the lock.
		int count = NMBaseController.GetInstance().FindBombs(snake.position, scanBombRadius, bombC2Ds);
		if (count > 0) {
			snake.BackwardTo(bombC2Ds[0].transform.position);
			skill.Activate();
			Decision();
			return true;
		}
		return false;
	}

	/// <summary>
	/// 扫描食物
	/// </summary>
	private bool ScanForFood() {
		// While a target exists and the snake is turning more sharply than maxTurnAngle, the
		// current target is kept and no rescan happens.
		if (null != foodTarget && Mathf.Abs(snake.turnAngle) > GameManager.instance.maxTurnAngle) {
			return true;
		}
		skill.OnReScan();

		int count = NMBaseController.GetInstance().FindFoods(snake.position, scanFoodRadius, foodC2Ds);
		if (0 == count) {
			return false;
		}
		count = Mathf.Min(count, foodC2Ds.Length);
		float deltaFood = float.MaxValue;
	
		for (int i = 0; i < count; i++) {
			Collider2D c = foodC2Ds[i];
			Food food = c.GetComponent<Food>();
			// Each food gets a score: its distance, minus scanFoodRadius if it has an owner, and
			// minus scanFoodRadius again if AngleTo gives a value strictly between -90 and 90. The
			// lowest score wins. For example, with radius 2.5, an owned food ahead at distance 3
			// scores -2 and beats plain food behind at distance 1.
			float distance = Vector2.Distance(c.transform.position, snake.position);
			if (null != food.owner) {
				distance -= scanFoodRadius;
			}
			float angle = snake.AngleTo(c.transform);
			if (angle > -90 && angle < 90) {
				distance -= scanFoodRadius;
			}
			if (distance < deltaFood) {
				foodTarget = food;
				deltaFood = distance;
			}
		}
		// More than five foods in range also triggers a magnet attempt.
		if (count > 5) {
			UseMagnet();
		}
		return true;
	}

	/// <summary>
	/// Targets the nearest prop in range and returns true whenever any prop is found.
	/// </summary>
	private bool ScanForProp() {
		int count = NMBaseController.GetInstance().FindProps(snake.position, scanPropRadius, propC2Ds);
		if (0 == count) {
			return false;
		}
		count = Mathf.Min(count, foodC2Ds.Length);
		float deltaFood = float.MaxValue;

		for (int i = 0; i < count; i++) {
			Collider2D c = propC2Ds[i];
			NMProp prop = c.GetComponent<NMProp>();
			float distance = Vector2.Distance(c.transform.position, snake.position);
			if (distance < deltaFood) {
				propTarget = prop;
				deltaFood = distance;
			}
		}
		return true;
	}

	/// <summary>
	/// 是不是在毒圈里
	/// </summary>
	private bool IsInPoison() {
		// Counts as being in poison only when a safe zone exists.
		return NMPoisonController.GetInstance().HasSafe() && NMPoisonController.GetInstance().IsInPoison(snake.position);
	}

	/// <summary>
	/// Heads toward the poison controller's transform and activates the skill if it isn't already
	/// active. The flag sets the lock only in Update's negative-margin case.
	/// </summary>
	private void RushInSafe(bool decision) {
		snake.ForwardTo(NMPoisonController.GetInstance().transform.position);
		if (!skill.IsActivated()) {
			skill.Activate();
		}
		if (decision) {
			Decision();
		}
	}

	/// <summary>
	/// 设定决策时间，使用决策时间会让蛇在接下来的几帧中继续原方向运动
	/// </summary>
	private void Decision() {
		// The flag is set before the reset is scheduled. Update stays frozen until DoResetDecision
		// runs decisionInterval seconds later.
		decisioning = true;
		ResetDecision();
	}
	/// <summary>
	/// 取消之前设定的决策
	/// </summary>
	private void ResetDecision() {
		Invoke("DoResetDecision", decisionInterval);
	}
	/// <summary>
	/// Reached through the string-named Invoke in ResetDecision, so renaming it means updating that
	/// string too.
	/// </summary>
	public void DoResetDecision() {
		decisioning = false;
	}

	/// <summary>
	/// Bomb and treatment components are removed after use. Invincible and magnet components are
	/// only disabled, and GetComponent still returns disabled components, so those two can be used
	/// again once their cd has passed.
	/// </summary>
	public bool UseBomb() {
		NMSkillBomb bomb = snake.GetComponent<NMSkillBomb>();
		if (null != bomb && elapseRealTime - bombTime > bomb.cd) {
			bomb.OnSkill();
			this.snake.RemoveComponent(bomb);
			bombTime = elapseRealTime;
			return true;
		}
		return false;
	}

	public bool UseInvincible() {
		NMSkillInvincible invincible = snake.GetComponent<NMSkillInvincible>();
		if (null != invincible && elapseRealTime - invincibleTime > invincible.cd) {
			invincible.OnSkill();
			invincible.enabled = false;
			invincibleTime = elapseRealTime;
			return true;
		}
		return false;
	}

	public bool UseMagnet() {
		NMSkillMagnet magnet = snake.GetComponent<NMSkillMagnet>();
		if (null != magnet && elapseRealTime - magnetTime > magnet.cd) {
			magnet.OnSkill();
			magnet.enabled = false;
			magnetTime = elapseRealTime;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Treatment has no cooldown check: the presence of the component is the only condition.
	/// </summary>
	public bool UseTreatment() {
		NMSkillTreatment treatment = snake.GetComponent<NMSkillTreatment>();
		if (null != treatment) {
			treatment.OnSkill();
			this.snake.RemoveComponent(treatment);
			return true;
		}
		return false;
	}
}
