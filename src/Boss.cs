/*
 * Boss snake built on Snake. Create spawns the prefab with a named skill type, a skin, the boss AI
 * and starting blood. Each hit costs one blood and drops a food ring, then either kills the boss
 * or starts a two-second sneak that ignores further hits. Every frame the boss also feeds its
 * angle to the on-screen pointer.
 */
using UnityEngine;

public class Boss : Snake
{
    public static Boss Create(Transform parent, Skin skin, Vector2 position)
    {
        GameObject obj = Instantiate(GameManager.instance.bossPrefab);
        obj.name = GameController.GetInstance().bossName;
        obj.layer = LayerMask.NameToLayer(GameController.GetInstance().bossLayer);
        obj.transform.parent = parent;

        Boss snakeBoss = obj.GetComponent<Boss>();
        // The skill type is resolved from a name string, so that name must denote a Skill
        // component type that Type.GetType can find.
        snakeBoss.skill = obj.AddComponent(System.Type.GetType(GameController.GetInstance().bossSkill)) as Skill;
        snakeBoss.skin = skin;
        snakeBoss.controller = obj.AddComponent<BossAiController>();
        snakeBoss.score = 0;
        snakeBoss.bornPosition = position;
        snakeBoss.blood = GameManager.instance.bloodBoss;
        return snakeBoss;
    }

    protected override void InitData()
    {
        length = GameManager.instance.bossInitLength;
        // skillType is a bit mask, and the extra length is added only when the MAXLENGTH bit is
        // set.
        if ((skin.skillType & (int)SkillType.MAXLENGTH) > 0)
        {
            length += GameManager.instance.skinSkillLength;
        }
        scale = GameManager.instance.bossInitScale;
        radius = head.GetComponent<CircleCollider2D>().radius;
    }

    void Update()
    {
        // Angle from world right to the head, measured from the camera position; BossDirection
        // turns it into an edge pointer.
        float angle = GameUtil.Angle(Vector2.right, head.transform.position - Camera.main.transform.position);
        GameController.GetInstance().bossDirection.angle = angle;
    }

    protected override void ScanFood()
    {

    }

    public override void Shrink(float weight)
    {

    }

    public override void GenerateCorpses()
    {
        // Drops a puzzle piece for this skin in place of corpse food.
        GameController.GetInstance().CreatePuzzle(skin.name, position);
    }

    public override void Injured(Snake snake)
    {
        if (IsSneaking())
        {
            return;
        }

        blood--;
        if (NMBaseController.GetInstance() is GameController)
        {
            GameController.GetInstance().UpdateBossBlood();
            var obj = Instantiate(GameController.GetInstance().bossFoods);
            obj.transform.position = position;
        }
        if (blood <= 0)
        {
            // With bloodBoss 3, the third hit landing outside a sneak window kills the boss and
            // credits the attacker.
            snake.Kill(this);
            GameController.GetInstance().ShowKillBoss(snake.name);
        }
        else
        {
            StartSneak();
            Invoke("StopSneak", 2);
        }
    }

    public override void Die()
    {
        base.Die();
        Destroy(gameObject);
    }
}
