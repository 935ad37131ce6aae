/*
 * Runs a game round on top of NMBaseController: it builds the player and AI snakes, brings dead AI
 * snakes back each frame, and routes the player's death through WillGameOver and GameOver to a
 * cage offer, the game-over panel or a trial-end panel. Restart and Revive clear that state and
 * place the player at a free point. When the activity is open it also times, spawns and respawns a
 * boss, and tracks puzzle pieces picked up in the round.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameController : NMBaseController
{
	public string bossName = "[BOSS]";
	public string bossLayer = "Snake9";
	public string bossSkill = "SkillCannon";

	/// <summary>
	/// Inactive bullets wait here; CreateBullet pops before instantiating and RecycleBullet pushes
	/// back.
	/// </summary>
	private Stack bulletPool = new Stack();
	/// <summary>
	/// These counters are advanced by CreateSnake, so each new AI snake uses up cannon, sneak and
	/// smart slots in that order.
	/// </summary>
	public int sneakCount;
	public int cannonCount;
	public int smartCount;
	/// <summary>
	/// A skill id above zero means a free-trial skill is active; a trialStartTime of 0 means its
	/// clock has not started.
	/// </summary>
	public int trialSkillId = 0;
	public float trialStartTime = 0;
	public int trialTimes = 0;

	public Transform bulletParent;

	public float createBossDelay = 30;
	public float hintPreTime = 5;
	private float backTime;

	private bool restart;

	private Skin bossSkin;
	public Boss boss;
	private float hintTime = 0;

	public GameObject bossInfoUi;
	public GameObject bossUi;
	public BossBlood bossBloodHead;
	public BossBlood bossBloodUi;
	public GameObject bossHintBg;
	public Text bossHintText;
	public Text bossTimeText;
	public Image bossIconHead;
	public Image bossIconUi;
	public BossDirection bossDirection;

	public Puzzle puzzleObj;
	public Transform puzzleParent;
	public PuzzleItem puzzleItemObj;
	public Transform puzzleItemParent;
	/// <summary>
	/// One pickup icon per skin name, so repeated pieces raise its count instead of adding icons.
	/// </summary>
	private Dictionary<string,PuzzleItem> puzzleDictionary = new Dictionary<string,PuzzleItem>();
	public int puzzleCount = 0;

	public GameObject bossFoods;

	public static GameController GetInstance()
	{
		return NMBaseController.GetInstance() as GameController;
	}
	
	protected override void Start()
	{
		GoogleAnalyticsV4.instance.LogScreen("Game");
		base.Start();

		if (GameManager.instance.IsBraveMode(maxSnakes)) {
			GameManager.instance.ShowToast(Localization.GetText("BraveHint"));
		} else if(GameManager.instance.IsTreasureMode()) {
			GameManager.instance.ShowToast(Localization.GetText("TreasureHint"));
		}

		if (GameManager.instance.activityOpen) {
			CreateBossDelay();
		} else {
			bossInfoUi.SetActive(false);
			bossUi.gameObject.SetActive(false);
			bossBloodHead.gameObject.SetActive(false);
			bossBloodUi.gameObject.SetActive(false);
			bossHintBg.gameObject.SetActive(false);
			bossHintText.gameObject.SetActive(false);
			bossTimeText.gameObject.SetActive(false);
			bossIconHead.gameObject.SetActive(false);
			bossIconUi.gameObject.SetActive(false);
			bossDirection.gameObject.SetActive(false);
		}
	}
	
	protected override void Update()
	{
		base.Update();
		RebornSnakes();
	}
	
	protected override Snake CreatePlayer()
	{
		var skin = GameManager.instance.playerSkin;
		return Snake.Create(snakeParent, playerName, skin, GameManager.instance.playerSkill.name, GameManager.instance.RandomPosition(), true, true);
	}
	
	protected override Snake CreateSnake(string name, Skin skin, Vector2 position)
	{
		var skillName = "SkillRush";
		// Post-increments hand out skills in turn: with 2 cannon and 3 sneak slots, snakes 1–2 get
		// SkillCannon, 3–5 SkillSneak, and 6 onward SkillRush. sneakCount advances only after the
		// cannon check fails.
		if (cannonCount++ < GameManager.instance.maxCannonCount) {
			skillName = "SkillCannon";
		} else if (sneakCount++ < GameManager.instance.maxSneakCount) {
			skillName = "SkillSneak";
		}

		// Independently, this flag is true only for the first maxSmartCount AI snakes created.
		return Snake.Create(snakeParent, name, skin, skillName, position, smartCount++ < GameManager.instance.maxSmartCount, false);
	}
	
	private void RebornSnakes()
	{
		// size is read before the loop; a dead player goes to WillGameOver every frame, while each
		// dead AI snake retries for a free point every frame until one is found.
		for(int i = 0, size = snakes.Count; i < size; i++) {
			var snake = snakes[i] as Snake;
			if (!snake.alive) {
				if (snake == player) {
					WillGameOver();
				} else {
					Vector2 position;
					if (FindBornPoint(out position)) {
						snake.Reborn(position);
					}
				}
			}
		}
	}

	public Bullet CreateBullet(Snake snake)
	{
		Bullet bullet = null;
		// Reused bullets keep their existing parent; only new ones are parented to bulletParent.
		if (bulletPool.Count > 0) {
			bullet = bulletPool.Pop() as Bullet;
			bullet.gameObject.SetActive(true);
		} else {
			var bulletObj = UnityEngine.Object.Instantiate(GameManager.instance.bulletPrefab);
			bullet = bulletObj.GetComponent<Bullet>();
			bullet.transform.SetParent(bulletParent);
		}
		bullet.snake = snake;
		bullet.name = snake.name;
		bullet.sprite = snake.skin.bulletSprite;
		bullet.transform.localPosition = snake.head.transform.localPosition;
		bullet.transform.localScale = snake.head.transform.localScale;
		bullet.rotate = snake.skin.bulletRotate;
		return bullet;
	}

	public void RecycleBullet(Bullet bullet)
	{
		bullet.gameObject.SetActive(false);
		bullet.velocity = Vector2.zero;
		// Layer and velocity are reset here because CreateBullet does not set them.
		bullet.gameObject.layer = GameManager.instance.bulletPrefab.layer;
		bullet.rotate = false;
		bulletPool.Push(bullet);
	}

	public override void WillGameOver()
	{
		// The first call after a death runs game-over handling once; later calls, made each frame
		// while the player stays dead, wait for Restart to set restart, then place the player at a
		// free point and clear the round's puzzles and elapsed time.
		if (!gameOvered) {
			gameOvered = true;
			GameManager.instance.PlaySound(2, 1);
			GameManager.instance.OnGameOver();
		} else {
			Vector2 position;
			if (restart && FindBornPoint(out position)) {
				player.Reborn(position);
				restart = false;
				gameOvered = false;

				puzzleItemParent.DestroyAllChildren();
				puzzleDictionary.Clear();
				puzzleCount = 0;

				elapseTime = 0;
			}
		}
	}

	public override void GameOver ()
	{
		// 免费试用结束
		if (trialSkillId > 0 && Time.timeSinceLevelLoad - trialStartTime > GameManager.instance.maxFreeTrialTime) {
			// Reached once the trial has run longer than maxFreeTrialTime since trialStartTime;
			// trial state is cleared and the end panel replaces the usual game over.
			EzAnalytics.LogEvent("FreeTrial", "Times", trialTimes.ToString(), 0);
			trialSkillId = 0;
			trialStartTime = 0;
			trialTimes = 0;
			Panel.Open("FreeTrialEndsPanel");
		} else {
			if (trialSkillId > 0) {
				trialTimes++;
				// With a 60 s limit the start becomes -60, so a later GameOver at any t > 0 sees t
				// + 60 > 60 and ends the trial.
				trialStartTime = -GameManager.instance.maxFreeTrialTime;
			}

			// 开启蛋，且游戏时长达到要求
			if (GameManager.instance.cageOpened && elapseTime >= EzRemoteConfig.adCaseMinTime) {
				// 免费开奖次数小于最大开奖次数 或者 视频已准备好
				if (GameManager.instance.openCageCount < GameManager.instance.maxFreeOpenCageCount || EzAds.IsRewardedVideoReady()) {
					// The cage offer replaces game over; only a Cancel action continues to
					// DoGameOver, and the return skips the call below.
					Panel.Open("CagePanel", action => {
						if (action == "Cancel") {
							DoGameOver();
						}
					}, "CameraCanvas");
					return;
				}
			}

			DoGameOver();
		}
	}

	public override void DoGameOver()
	{
		base.DoGameOver();
		if (!GameManager.instance.activityOpen) {
			Panel.Open ("GameOverPanel");
		} else {
			Panel.Open ("ActivityGameOverPanel");
		}
		GameManager.instance.UpdateScore(player.rank, player.score, player.kills);
	}

	public void SwitchSkill(int skillId)
	{
		SkillButton.GetInstance().UpdateIcon(skillId);
		var skillName = GameManager.instance.skillConfigs[skillId].name;
		
		// The old skill component is replaced by one added from the configured name, which
		// Type.GetType must resolve to a type, and the controller is pointed at it.
		Destroy(player.skill);
		player.skill = player.gameObject.AddComponent(Type.GetType(skillName)) as Skill;
		player.controller.skill = player.skill;
	}

	public void Restart()
	{
		restart = true;

		// The trial clock starts only on a Restart while trialStartTime is 0; every Restart during
		// a trial reapplies the trial skill.
		if (trialSkillId > 0) {
			if (trialStartTime == 0) {
				trialTimes = 1;
				trialStartTime = Time.timeSinceLevelLoad;
			}
			SwitchSkill(trialSkillId);
		}

		GameManager.instance.OnGameStart();
		GameManager.instance.ResetReviveCount();
	}

	public void Revive()
	{
		// Keeps drawing random positions until one is free, so it returns only after reviving the
		// player.
		while (true) {
			Vector2 position;
			if (FindBornPoint(out position)) {
				player.Revive(position);
				GameManager.instance.OnGameStart();
				gameOvered = false;
				break;
			}
		}
	}

	public override bool FindBornPoint(out Vector2 position)
	{
		position = GameManager.instance.RandomPosition();
		return FindBlock(position, GameManager.instance.bornDistance, 0) == null;
	}

	public void CreateBossDelay () {
		// The boss skin also supplies the icon, looked up as its name plus _puzzle_icon in
		// skinSprites.
		bossSkin = GameManager.instance.RandomPuzzleSkin();
		var sprite = GameManager.instance.skinSprites[bossSkin.name + "_puzzle_icon"];
		bossIconUi.sprite = sprite;
		bossIconHead.sprite = sprite;
		// CreateBoss fires after createBossDelay seconds while ChangeHintText counts the same span
		// down once per second.
		Invoke("CreateBoss", createBossDelay);
		ShowBossTime();
	}

	public void ShowBossTime () {
		bossBloodUi.gameObject.SetActive(false);
		bossTimeText.gameObject.SetActive(true);
		hintTime = createBossDelay;
		ChangeHintText();
	}

	public void CreateBoss () {
		bossHintBg.gameObject.SetActive(false);
		bossTimeText.gameObject.SetActive(false);
		while (true) {
			Vector2 position;
			if (FindBornPoint(out position)) {
				bossUi.transform.position = position;

				boss = Boss.Create(snakeParent, bossSkin, position);
				UpdateBossBlood();
				bossDirection.gameObject.SetActive(true);
				break;
			}
		}
	}

	public void UpdateBossBlood () {
		bossBloodHead.blood = boss.blood;
		bossBloodUi.blood = boss.blood;

		// At zero blood the boss cycle restarts with a new random skin and countdown.
		if (boss.blood > 0) {
			bossUi.SetActive(true);
			bossBloodUi.gameObject.SetActive(true);
		} else {
			bossUi.SetActive(false);
			CreateBossDelay();
		}
	}

	public void ChangeHintText () {
		// With a 30 s delay and 5 s pre-time the timer reads 00:30 first, the banner appears at 5
		// and counts down to 1, and the chain stops after 00:01.
		if (hintTime <= hintPreTime) {
			bossHintBg.gameObject.SetActive(true);
			bossHintText.text = string.Format("Boss将在{0}秒后出现", hintTime);
		}
		bossTimeText.text = string.Format("00:{0:D2}", (int)hintTime);
		hintTime--;

		if (hintTime > 0) {
			Invoke("ChangeHintText", 1);
		}
	}

	public void ShowKillBoss (string name) {
		bossHintText.text = string.Format(Localization.GetText("KillHint"), name, "BOSS");
		bossHintBg.SetActive(true);
		Invoke("HintKillBoss", 2);
	}

	public void HintKillBoss () {
		bossHintBg.SetActive(false);
	}

	public void CreatePuzzle (string skinName, Vector2 position) {
		var puzzle = Instantiate(puzzleObj);
		puzzle.transform.SetParent(puzzleParent);
		puzzle.transform.position = position;
		puzzle.name = puzzleObj.name;
		puzzle.skinName = skinName;
		puzzle.owner = player;
	}

	public void PickupPuzzle (string name) {
		if (!puzzleDictionary.ContainsKey(name)) {
			var item = Instantiate(puzzleItemObj);
			item.transform.SetParent(puzzleItemParent, false);
			item.imageSprite = GameManager.instance.skinSprites[name + "_puzzle"];
			item.count = 1;
			puzzleDictionary.Add(name, item);
		} else {
			puzzleDictionary[name].count++;
		}
		// GameManager's puzzle total rises on each pickup, as does puzzleCount, which is reset
		// when WillGameOver brings the player back.
		GameManager.instance.IncreasePuzzle(name, 1);
		puzzleCount++;
	}
}
