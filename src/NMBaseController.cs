/*
 * Runs the shared match state behind a lazily found singleton. Start resolves layer numbers and
 * masks, finds the scene parents, fills the skin and name pick pools and creates the player. Each
 * frame, until gameOvered is set, Update adds at most one food and one snake. It then re-sorts the
 * leaderboard when a change has marked it dirty. Foods and the coin, kills and combo hints are
 * pooled in stacks, and the Find methods wrap Physics2D overlap queries with the stored masks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class NMBaseController : MonoBehaviour {
	/// <summary>
	/// Filled on the first GetInstance call. If no instance is found the result stays null and the
	/// lookup is retried on the next call.
	/// </summary>
	private static NMBaseController _instance;

	public int defaultLayer {
		get;
		set;
	}
	public int borderLayer {
		get;
		set;
	}
	/// <summary>
	/// Layer properties hold a layer number and Mask properties hold a bit mask. Both are assigned
	/// in Start, so queries made before Start use a zero mask, which matches nothing.
	/// </summary>
	public int borderLayerMask {
		get;
		set;
	}
	public int foodLayer {
		get;
		set;
	}
	public int foodLayerMask {
		get;
		set;
	}
	public int snakeLayerMask {
		get;
		set;
	}
	public int blockLayerMask {
		get;
		set;
	}
	public int bombLayer {
		get;
		set;
	}
	public int bombLayerMask {
		get;
		set;
	}
	public int propLayerMask {
		get;
		set;
	}
	public int sneakLayer {
		get;
		set;
	}

	public bool gameOvered {
		get;
		set;
	}
	
	/// <summary>
	/// foodCount includes corpse pieces, so GenerateFood stops adding food once corpses push the
	/// total to maxFoodCount.
	/// </summary>
	public int maxFoodCount = 600;
	public int maxSnakes = 16;

	/// <summary>
	/// Inactive Food instances that CreateFood reuses before instantiating new ones.
	/// </summary>
	protected Stack foodPool = new Stack();
	protected int foodCount = 0;
	protected Transform foodParent; // 所有食物的父亲，仅仅为了hierachy看着干净。

	public Transform leaderboard; // 排行榜
	protected GameObject recordObject;

	protected SnakeComparer snakeComparer;
	public Snake player; // 玩家的蛇
	public string playerName;
	/// <summary>
	/// Holds the player first and is re-sorted in place by UpdateRecords. skinIndices and
	/// nameIndices are pools drawn without replacement by PickIndex.
	/// </summary>
	protected ArrayList snakes = new ArrayList();
	protected ArrayList skinIndices = new ArrayList();
	protected ArrayList nameIndices = new ArrayList();
	protected Transform snakeParent;

	protected Transform coinHintParent;
	protected Stack coinHintPool = new Stack();
	protected Transform killsHintParent;
	protected Stack killsHintPool = new Stack();
	protected Transform comboHintParent;
	protected Stack comboHintPool = new Stack();

	protected float elapseTime;
	// 每一帧最多只更新一次record，因为对ArrayList的排序也是一次比较大的开销。
	protected bool dirtyRecord = true;

	public static NMBaseController GetInstance() {
		if (null == _instance) {
			_instance = FindObjectOfType<NMBaseController>();
		}
		return _instance;
	}

	/// <summary>
	/// Adds count consecutive integers starting at start. For example, count 3 with start 1 adds 1,
	/// 2 and 3.
	/// </summary>
	private static void InitIndices(ArrayList indices, int count, int start = 0) {
		for (int i = start; i < start + count; i++) {
			indices.Add(i);
		}
	}

	/// <summary>
	/// Draws a random remaining entry and removes it, so each index is used at most once. The list
	/// must not be empty, because Random.Range(0, 0) returns 0 and indexing an empty list throws.
	/// </summary>
	private static int PickIndex(ArrayList indices) {
		int index = UnityEngine.Random.Range(0, indices.Count);
		int ret = (int)indices[index];
		indices.RemoveAt(index);
		return ret;
	}

	protected virtual void Start() {
		defaultLayer = LayerMask.NameToLayer("Default");
		sneakLayer = LayerMask.NameToLayer("Sneak");
		borderLayer = LayerMask.NameToLayer("Border");
		borderLayerMask = LayerMask.GetMask("Border");
		foodLayer = LayerMask.NameToLayer("Food");
		foodLayerMask = LayerMask.GetMask("Food");
		bombLayer = LayerMask.NameToLayer("Bomb");
		bombLayerMask = LayerMask.GetMask("Bomb");
		propLayerMask = LayerMask.GetMask("Prop");
		snakeLayerMask = 0;
		// Snake layers are maxSnakes consecutive layers counting down from Snake0. If Snake0 were
		// layer 20, 16 snakes would set bits 20 down to 5. blockLayerMask adds the border bit on
		// top.
		int snakeLayer0 = LayerMask.NameToLayer("Snake0");
		for (int i = snakeLayer0; i > snakeLayer0 - maxSnakes; i--) {
			snakeLayerMask |= (1 << i);
		}
		blockLayerMask = snakeLayerMask | (1 << borderLayer);

		foodParent = GameObject.Find("Foods").transform;
		snakeParent = GameObject.Find("Snakes").transform;

		// Skin indices start at 1, and the count also leaves out one entry per puzzle skin. For
		// example, 10 configs with 2 puzzle skins gives indices 1 to 7.
		InitIndices(skinIndices, GameManager.instance.skinConfigs.Length - 1 - GameManager.instance.puzzleSkins.Count, 1); // 由于与背景协会融合为一块了，因此第一个“皮肤”是背景，将其剔除。
		InitIndices(nameIndices, GameManager.instance.snakeNames.Length);

		recordObject = leaderboard.Find("Record").gameObject;
		coinHintParent = GameObject.Find("Canvas/CoinPanel").transform;
		killsHintParent = GameObject.Find("Canvas/KillsHints").transform;
		comboHintParent = GameObject.Find("Canvas/ComboHints").transform;

		GameManager.instance.FixupPlayerName();
		playerName = GameManager.instance.playerName;
		player = CreatePlayer();
		snakes.Add(player);
		GameManager.instance.showFreeCoin = true;

		snakeComparer = new SnakeComparer();
	}

	protected virtual Snake CreatePlayer() {
		Skin skin = GameManager.instance.playerSkin;
		return Snake.Create(snakeParent, playerName, skin, "SkillRush", GameManager.instance.NMRandomPosition(), true, true);
	}

	/// <summary>
	/// Records are still re-sorted after game over, so late score changes reorder the board.
	/// </summary>
	protected virtual void Update() {
		if (!gameOvered) {
			elapseTime += Time.deltaTime;

			GenerateFood();
			GenerateSnake();
		}
		UpdateRecords();
	}

	public virtual void WillGameOver() {
	}

	public virtual void GameOver() {
	}

	public virtual void DoGameOver() {
		player.GenerateCorpses();
	}

	/// <summary>
	/// Coins keep their sprite colour and other foods take the given color. The callers keep
	/// foodCount: GenerateFood and GenerateCorpse increment it, and DestroyFood decrements it.
	/// </summary>
	public Food CreateFood(Vector2 position, float scale, Color color) {
		Food food = null;
		if (foodPool.Count > 0) {
			food = foodPool.Pop() as Food;
			food.gameObject.SetActive(true);
		} else {
			GameObject foodObject = Instantiate(GameManager.instance.foodPrefab);
			foodObject.transform.parent = foodParent;
			food = foodObject.GetComponent<Food>();
		}
		food.transform.position = position;
		food.transform.localScale = new Vector3(scale, scale, 1f);
		if (!food.IsCoin()) {
			food.GetComponent<SpriteRenderer>().color = color;
		}
		food.scale = scale;
		return food;
	}

	/// <summary>
	/// Puzzle foods are destroyed instead of pooled. Pooled food has eater and owner cleared and
	/// its layer reset to Food, so a reused piece behaves as plain food. foodCount is left
	/// unchanged here.
	/// </summary>
	public void RecycleFood(Food food) {
		if (food is Puzzle) {
			Object.Destroy(food.gameObject);
			return;
		}
		food.eater = null;
		food.owner = null;
		food.gameObject.layer = LayerMask.NameToLayer("Food");
		food.gameObject.SetActive(false);
		foodPool.Push(food);
	}

	/// <summary>
	/// Adds at most one food per frame, so an empty map fills over maxFoodCount frames.
	/// </summary>
	public void GenerateFood() {
		if (foodCount < maxFoodCount) {
			CreateFood(GameManager.instance.NMRandomPosition(), GameManager.instance.RandomFoodScale(), GameManager.instance.RandomFoodColor());
			foodCount++;
		}
	}

	public void DestroyFood(Food food) {
		foodCount--;
		RecycleFood(food);
	}

	/// <summary>
	/// A corpse piece is ordinary food with owner set, and the AI's food scoring favours such food.
	/// </summary>
	public void GenerateCorpse(Snake owner, Vector2 position, float scale, Color color) {
		Food food = CreateFood(position, scale, color);
		food.owner = owner;
		foodCount++;
	}

	protected virtual Snake CreateSnake(string name, Skin skin, Vector2 position) {
		return Snake.Create(snakeParent, name, skin, "SkillRush", position, true, false);
	}

	/// <summary>
	/// The player counts toward maxSnakes. A failed born-point check simply retries on the next
	/// frame, and a new snake marks the leaderboard dirty.
	/// </summary>
	public virtual void GenerateSnake() {
		Vector2 position;
		if (!GameManager.instance.playerOnly && snakes.Count < maxSnakes && FindBornPoint(out position)) {
			string snakeName = GameManager.instance.snakeNames[PickIndex(nameIndices)];
			string skinName = GameManager.instance.skinConfigs[PickIndex(skinIndices)].name;
			Skin skin = GameManager.instance.skins[skinName];
			snakes.Add(CreateSnake(snakeName, skin, position));
			dirtyRecord = true;
		}
	}

	public void SetDirtyRecord() {
		dirtyRecord = true;
	}

	/// <summary>
	/// Clones the Record template row under the leaderboard and passes the current snake count to
	/// Init.
	/// </summary>
	public Record CreateRecord(string name, bool isPlayer) {
		GameObject record = Instantiate(recordObject);
		record.transform.SetParent(leaderboard, false);
		record.SetActive(true);
		record.name = name;
		Record r = record.GetComponent<Record>();
		r.Init(name, snakes.Count, isPlayer);
		return r;
	}

	/// <summary>
	/// Ranks are 1-based positions after sorting with SnakeComparer.
	/// </summary>
	private void UpdateRecords() {
		if (dirtyRecord) {
			snakes.Sort(snakeComparer);
			for (int i = 0; i < snakes.Count; i++) {
				(snakes[i] as Snake).UpdateRecord(i + 1);
			}
			dirtyRecord = false;
		}
	}

	/// <summary>
	/// A hint is parented only when it is first created. A reused hint keeps its parent and is
	/// simply reactivated before Show.
	/// </summary>
	public void ShowCoinHint() {
		CoinHint coinHint = null;
		if (coinHintPool.Count > 0) {
			coinHint = coinHintPool.Pop() as CoinHint;
			coinHint.gameObject.SetActive(true);
		} else {
			GameObject coinHintObject = Instantiate(GameManager.instance.coinHintPrefab);
			coinHint = coinHintObject.GetComponent<CoinHint>();
			coinHint.transform.SetParent(coinHintParent, false);
		}
		coinHint.Show();
	}

	public void RecycleCoinHint(CoinHint coinHint) {
		coinHint.gameObject.SetActive(false);
		coinHint.Reset();
		coinHintPool.Push(coinHint);
	}

	public void ShowKillsHint(string text, Color color) {
		KillsHint killsHint = null;
		if (killsHintPool.Count > 0) {
			killsHint = killsHintPool.Pop() as KillsHint;
			killsHint.gameObject.SetActive(true);
		} else {
			GameObject killsHintObject = Instantiate(GameManager.instance.killsHintPrefab);
			killsHint = killsHintObject.GetComponent<KillsHint>();
			killsHint.transform.SetParent(killsHintParent, false);
		}
		killsHint.Show(text, color);
		GameManager.instance.PlaySound(0);
	}

	public void RecycleKillsHint(KillsHint killsHint) {
		killsHint.gameObject.SetActive(false);
		killsHint.Reset();
		killsHintPool.Push(killsHint);
	}

	public void ShowComboHint(int combo) {
		ComboHint comboHint = null;
		if (comboHintPool.Count > 0) {
			comboHint = comboHintPool.Pop() as ComboHint;
			comboHint.gameObject.SetActive(true);
		} else {
			GameObject comboHintObject = Instantiate(GameManager.instance.comboHintPrefab);
			comboHint = comboHintObject.GetComponent<ComboHint>();
			comboHint.transform.SetParent(comboHintParent, false);
		}
		comboHint.Show(combo);
	}

	public void RecycleComboHint(ComboHint comboHint) {
		comboHint.gameObject.SetActive(false);
		comboHint.Reset();
		comboHintPool.Push(comboHint);
	}

	public void GoHome() {
		GameManager.instance.LoadScene("Home");
	}

	public bool IsBorder(GameObject obj) {
		return obj.layer == borderLayer;
	}

	public bool IsBoom(GameObject obj) {
		return obj.layer == bombLayer;
	}

	/// <summary>
	/// Tests one random point per call, and succeeds only if no block lies within bornDistance of
	/// it.
	/// </summary>
	public virtual bool FindBornPoint(out Vector2 position) {
		position = GameManager.instance.NMRandomPosition();
		return null == FindBlock(position, GameManager.instance.bornDistance);
	}

	public int FindBorders(Vector2 position, float radius, Collider2D[] c2ds) {
		return Physics2D.OverlapCircleNonAlloc(position, radius, c2ds, borderLayerMask);
	}

	/// <summary>
	/// The optional layerMask removes bits from the block mask. For example, passing a layer's bit
	/// leaves that layer out of the search.
	/// </summary>
	public Collider2D FindBlock(Vector2 position, float radius, int layerMask = 0) {
		return Physics2D.OverlapCircle(position, radius, blockLayerMask & ~layerMask);
	}

	public Collider2D FindBlock(Vector2 pointA, Vector2 pointB, int layerMask = 0) {
		return Physics2D.OverlapArea(pointA, pointB, blockLayerMask & ~layerMask);
	}

	/// <summary>
	/// Returns the number of colliders stored, which is capped at the buffer length.
	/// </summary>
	public int FindBlocks(Vector2 position, float radius, Collider2D[] c2ds, int layerMask = 0) {
		return Physics2D.OverlapCircleNonAlloc(position, radius, c2ds, blockLayerMask & ~layerMask);
	}

	public int FindBlocks(Vector2 pointA, Vector2 pointB, Collider2D[] c2ds, int layerMask = 0) {
		return Physics2D.OverlapAreaNonAlloc(pointA, pointB, c2ds, blockLayerMask & ~layerMask);
	}

	public Collider2D FindFood(Vector2 position, float radius) {
		return Physics2D.OverlapCircle(position, radius, foodLayerMask);
	}

	public int FindFoods(Vector2 position, float radius, Collider2D[] c2ds) {
		return Physics2D.OverlapCircleNonAlloc(position, radius, c2ds, foodLayerMask);
	}

	public int FindProps(Vector2 position, float radius, Collider2D[] c2ds) {
		return Physics2D.OverlapCircleNonAlloc(position, radius, c2ds, propLayerMask);
	}

	public int FindBombs(Vector2 position, float radius, Collider2D[] c2ds) {
		return Physics2D.OverlapCircleNonAlloc(position, radius, c2ds, bombLayerMask);
	}

	public int FindEdibles(Vector2 position, float radius, Collider2D[] c2ds) {
		return Physics2D.OverlapCircleNonAlloc(position, radius, c2ds, foodLayerMask | propLayerMask);
	}

	/// <summary>
	/// Orders snakes by score descending, then by kills descending, by negating the comparison. For
	/// example, scores of 50 and 80 put the snake with 80 first.
	/// </summary>
	public class SnakeComparer : IComparer {
		private Comparer _comparer = new Comparer(CultureInfo.CurrentCulture);
		public virtual int Compare(object x, object y) {
			if ((x as Snake).score == (y as Snake).score) {
				return -_comparer.Compare((x as Snake).kills, (y as Snake).kills);
			}
			return -_comparer.Compare((x as Snake).score, (y as Snake).score);
		}
	}
}
