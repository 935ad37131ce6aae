/*
 * Runs one snake in the arena. The snake is a Head followed by a singly linked chain of Body
 * segments, and the number of segments follows the length property. Create builds the object from
 * a prefab and attaches a Skill and a player or AI controller, and Start then spawns the head and
 * the first segments. Each physics step scans for food, and every trackInterval seconds the
 * controller steers and the chain grows or shrinks by one segment toward length. Eating, growing,
 * shrinking, poison, kills and props change length, score and skill components, and Reborn or
 * Revive reuse the chain after Die deactivates it.
 */
using UnityEngine;
using System;
using Stores;

public class Snake : MonoBehaviour
{
    public Skin skin;
    public bool isPlayer; 
    public Head head;
    /// <summary>
    /// Tail of the segment chain. Start sets it to the head before adding segments, so it equals
    /// the head whenever there are no segments.
    /// </summary>
    public Body lastBody; 
    /// <summary>
    /// The segment whose index equals GameManager.initLength, recorded in AddBody. Reborn cuts the
    /// chain back to it.
    /// </summary>
    public Body initLastBody; 
    /// <summary>
    /// Top of a stack of deactivated segments linked through nextBody. RemoveBody pushes onto it,
    /// and AddBody pops from it before it creates new segments.
    /// </summary>
    public Body recycledBody;
    /// <summary>
    /// Seconds between Track steps. The length setter derives it from length, and it is divided by
    /// rushScale while rushing.
    /// </summary>
    public float trackInterval;
    public float moveSpeed;
    public float maxTurnAngle;

    public  float radius;
    public int rank;
    public int kills;
    public int score;
    /// <summary>
    /// Highest kill coin reward reached so far. Kill only ever raises it, and only for the player.
    /// </summary>
    public int killsGain; 
    /// <summary>
    /// Highest score coin reward reached so far. Eat only ever raises it, and only for the player.
    /// </summary>
    public int scoreGain; 
    public int combo;
    /// <summary>
    /// Time.time of the player's last kill, compared with comboInterval to extend or restart combo.
    /// </summary>
    private float killTime; 

    /// <summary>
    /// Whether the head was in the poison area on the previous Update, so the player's lostLife
    /// indicator changes only on entry or exit.
    /// </summary>
    private bool poison;
    private float elapseTime; 
    /// <summary>
    /// elapseTime of the last poison tick. It is -1 after leaving the poison area and 0 before the
    /// first contact.
    /// </summary>
    private float lastPoisonTime; 

    /// <summary>
    /// Timer for AI props: the elapseTime of the last random grant and the random wait until the
    /// next one.
    /// </summary>
    private float randomPropTime;
    private float randomPropInterval;


    private int _propBomb;
    private int _propInvincible;
    private int _propMagnet;
    private int _propTreatment;
    public int blood { get; set; }
    /// <summary>
    /// Setting any of the four prop counters, even to a lower value, immediately attaches the
    /// matching skill component to a non-player snake. For the player the counters only store the
    /// number.
    /// </summary>
    public int propBomb
    {
        get { return _propBomb; }
        set
        {
            _propBomb = value;
            if (!isPlayer)
            {
                AddProp(4);

            }

        }
    }
    public int propInvincible
    {
        get { return _propInvincible; }
        set
        {
            _propInvincible = value;
            if (!isPlayer)
            {
                AddProp(2);

            }

        }
    }
    public int propMagnet
    {
        get { return _propMagnet; }
        set
        {
            _propMagnet = value;
            if (!isPlayer)
            {
                AddProp(3);

            }

        }
    }
    public int propTreatment
    {
        get { return _propTreatment; }
        set
        {
            _propTreatment = value;
            if (!isPlayer)
            {
                AddProp(1);

            }

        }
    }
    

    /// <summary>
    /// A snake counts as alive exactly while its GameObject is active. Die deactivates it, and
    /// Reborn and Revive reactivate it.
    /// </summary>
    public bool alive { get { return this.gameObject.activeSelf; } }

    [SerializeField]
    private int _length;
    public int length
    {
        get { return _length; }
        set
        {
            // Assigning the current value does nothing, so trackInterval and scale are recomputed
            // only on a real change.
            if (_length != value)
            {
                _length = value;

                // Maps length linearly to a 0 to 100 progress between initLength and maxLength,
                // for example 50 for length 60 with initLength 10 and maxLength 110. Lengths
                // outside that range give progress below 0 or above 100, which the clamps below
                // absorb.
                float destProgress = ((float)_length - GameManager.instance.initLength) * 100.0f / (GameManager.instance.maxLength - GameManager.instance.initLength);

                // Interpolates the step interval, so progress 50 between intervals 0.1 and 0.2
                // gives 0.15. Longer snakes therefore step less often.
                float destInterval = GameManager.instance.initTrackInterval + (GameManager.instance.maxTrackInterval -
                  GameManager.instance.initTrackInterval) * destProgress / 100;
                this.trackInterval = Mathf.Clamp(destInterval, GameManager.instance.initTrackInterval,
                  GameManager.instance.maxTrackInterval);

                // The interval was just recomputed from scratch, so the rush speed-up has to be
                // applied again or a rushing snake would slow down on every length change.
                if (IsRushing())
                {
                    this.trackInterval /= GameManager.instance.rushScale;
                }
                float destScale = GameManager.instance.initScale + (GameManager.instance.maxScale -
                  GameManager.instance.initScale) * destProgress / 100;
                // Setting scale goes through its setter, which rescales the head and every
                // segment.
                this.scale = Mathf.Clamp(destScale, GameManager.instance.initScale, GameManager.instance.maxScale);

                UpdateEffect();
            }
        }
    }

    [SerializeField]
    private float _scale;
    public float scale
    {
        get { return _scale; }
        set
        {
            if (_scale != value)
            {
                _scale = value;

                UpdateScale();
            }
        }
    }

    /// <summary>
    /// Food weight needed to gain one segment, and shrink weight that costs one. It grows with
    /// scale, so bigger snakes need more food per segment.
    /// </summary>
    public float bodyWeight { get { return GameManager.instance.bodyWeight * scale; } }

    public Vector2 bornPosition;

    /// <summary>
    /// Accumulators carried between Grow and Shrink calls, so fractional weights add up across
    /// meals.
    /// </summary>
    protected float growWeight;
    protected float shrinkWeight;
    /// <summary>
    /// Time.time of the last Track step. Rush changes and Reborn reset it to 0 so that the next
    /// FixedUpdate steps immediately.
    /// </summary>
    protected float trackTime;


    public SnakeController controller;

    /// <summary>
    /// Reusable buffer for food queries. At most its 10 entries are handled per scan.
    /// </summary>
    protected Collider2D[] foodC2Ds = new Collider2D[10];
    protected Record record;
    public Skill skill;

    protected ParticleSystem effect;
    private bool magnet;

    public Vector2 position { get { return this.head.position; } set { this.head.position = value; } }
    public Vector2 velocity { get { return this.head.velocity; } set { this.head.velocity = value; } }
    public float angle
    {
        get { return head.angle; }
        set { head.angle = value; }
    }

    public float targetAngle
    {
        get { return head.targetAngle; }
        set { head.targetAngle = value; }
    }
    public float turnAngle { get { return head.turnAngle; } }

    /// <summary>
    /// Builds a snake from the prefab and wires its components. Start runs later, so the head and
    /// segments do not exist yet when this returns.
    /// </summary>
    public static Snake Create(Transform parent, string name, Skin skin, string skillName, Vector2 position, bool smart, bool isPlayer)
    {
        GameObject snakeObj = UnityEngine.Object.Instantiate(GameManager.instance.snakePrefab);
        snakeObj.name = name;
        // The layer counts down from Snake0 by the number of children already under parent, so
        // each snake gets its own layer before it is parented. Its head and segments share this
        // layer, and the FindBlock helpers pass it as a bit mask.
        snakeObj.layer = LayerMask.NameToLayer("Snake0") - parent.childCount;
        snakeObj.transform.parent = parent;

        Snake snake = snakeObj.GetComponent<Snake>();

     
        // The skill type is resolved by name at run time, and the component is stored only if it
        // is a Skill.
        snake.skill = snakeObj.AddComponent(System.Type.GetType(skillName)) as Skill;

        snake.skin = skin;
        snake.isPlayer = isPlayer;
        if (isPlayer)
        {
            snake.controller = snakeObj.AddComponent<PlayerController>();
        }

        // When debugAI is set, an AI controller also drives the player and replaces the
        // PlayerController reference. GameController mode uses AIController with defendable taken
        // from smart, and other modes use NMAIController with a random set of props.
        if (!isPlayer||GameManager.instance.debugAI)
        {
            if (NMBaseController.GetInstance() is GameController)
            {
                AIController aic = snakeObj.AddComponent<AIController>();
                aic.defendable = smart;
                snake.controller = aic;
            }
            else
            {
                snake.controller = snakeObj.AddComponent<NMAIController>();
                snake.AddPropRandom();
            }
       
        }
        

        snake.score = 0;
        snake.bornPosition = position;

        snake.blood = GameManager.instance.bloodNormal;
        return snake;
    }

    /// <summary>
    /// The order of steps matters here. The head must exist before InitData reads its collider
    /// radius, and lastBody must point at the head before AddBody links segments to it.
    /// </summary>
    protected virtual void Start()
    {
        moveSpeed = GameManager.instance.moveSpeed;
        // skillType is a bit set, and any SPEED bit multiplies the base speed by skinSkillSpeed.
        if ((this.skin.skillType & (byte)SkillType.SPEED) > 0)
        {
            moveSpeed *= GameManager.instance.skinSkillSpeed;
        }
        maxTurnAngle = GameManager.instance.maxTurnAngle;

        this.head = Head.Create(this.skin.headSprite, this.skin.headShadowSprite);
        this.head.Reset(this.bornPosition);
        if (NMBaseController.GetInstance() is NMGameController)
        {
            // In NM mode each snake starts with a random heading and a random wait before its
            // first extra prop.
            this.head.angle = UnityEngine.Random.Range(-180, 180);
            this.randomPropInterval = UnityEngine.Random.Range(NMGameController.GetInstance().aiGetPropMinInterval, NMGameController.GetInstance().aiGetPropMaxInterval);
        }
        this.head.gameObject.layer = this.gameObject.layer;
        this.head.transform.SetParent(this.transform);

        if (skin.effect != null)
        {
            GameObject effectGO = GameObject.Instantiate(skin.effect);
            effectGO.transform.SetParent(head.transform, false);

            effect = effectGO.GetComponent<ParticleSystem>();

        }

        if (isPlayer)
        {
            Camera.main.GetComponent<UnityStandardAssets._2D.Camera2DFollow>().target = head.transform;
        }

        this.lastBody = this.head;

        // InitData only sets the target length. This loop creates segments 1 through length at
        // once, so the snake starts at full size instead of growing one step at a time.
        InitData();

        for (int i = 1; i <= length; i++)
        {
            AddBody(i);
        }
    }

    protected virtual void InitData()
    {
        // This assignment runs the length setter, but trackInterval and scale are then set back to
        // their initial values below.
        this.length = GameManager.instance.initLength;
        if ((this.skin.skillType & (byte)SkillType.MAXLENGTH) > 0)
        {
            this.length += GameManager.instance.skinSkillLength;
        }

        this.trackInterval = GameManager.instance.initTrackInterval;
        this.scale = GameManager.instance.initScale;
        this.radius = this.head.GetComponent<CircleCollider2D>().radius;
        record = NMBaseController.GetInstance().CreateRecord(this.name, isPlayer);

    }

    void Update()
    {
        // Props and poison apply only in NMGameController mode and only while the snake is active.
        if (NMBaseController.GetInstance() is NMGameController&&alive)
        {
            elapseTime += Time.deltaTime;
            // Non-player snakes gain one random prop each time the random interval passes, and
            // then draw a new interval.
            if (!this.isPlayer && elapseTime - randomPropTime > randomPropInterval)
            {
                randomPropTime = elapseTime;
                AddPropRandom(1);
                randomPropInterval = UnityEngine.Random.Range(NMGameController.GetInstance().aiGetPropMinInterval, NMGameController.GetInstance().aiGetPropMaxInterval);

            }
            // Invincible snakes skip the poison check entirely, so the indicator and the poison
            // timer keep their previous state.
            if (!IsInvincible())
            {
                bool inpoison = NMPoisonController.GetInstance().IsInPoison(position);

                if (isPlayer)
                {
                    if (!poison && inpoison)
                    {
                        NMGameController.GetInstance().lostLife.SetActive(true);
                    }
                    if (poison && !inpoison)
                    {
                        NMGameController.GetInstance().lostLife.SetActive(false);
                    }

                }
                poison = inpoison;
                if (poison)
                {
                    // The first frame inside the poison only starts the timer, and length drops by
                    // poisonLength once per full poisonTimeInterval after that. For example, with
                    // an interval of 1 s and entry at 5 s, the first loss comes at the first frame
                    // after 6 s.
                    if (lastPoisonTime > 0 && elapseTime - lastPoisonTime > NMPoisonController.GetInstance().poisonTimeInterval)
                    {
                        this.length -= NMPoisonController.GetInstance().poisonLength;
                        // Only a length below zero triggers Die, so reaching exactly zero does not
                        // kill.
                        if (length < 0)
                        {
                            this.Die();

                        }
                        lastPoisonTime = elapseTime;

                    }
                    if (lastPoisonTime <= 0)
                    {
                        lastPoisonTime = elapseTime;
                    }
                }
                else
                {
                    // Leaving the poison resets the timer, so re-entering starts a fresh wait.
                    lastPoisonTime = -1;
                }
            }
        }
    }

	void FixedUpdate()
	{
        this.ScanFood();

        // Food is scanned on every physics step, but movement steps happen only once trackInterval
        // seconds have passed since the last one.
        if (Time.time - this.trackTime >= this.trackInterval)
        {
            this.trackTime = Time.time;
            this.Track();
        }
	}


    /// <summary>
    /// Marks nearby food with this snake as its eater. A food that already has an eater keeps it,
    /// so the first snake to claim it wins.
    /// </summary>
    protected virtual void ScanFood()
    {
        int count = 0;
        float scanRadius = this.radius * this.scale;
        if (magnet)
        {
            // With magnet the scan radius is fixed at 2 and FindEdibles is used instead of
            // FindFoods.
            scanRadius = 2;
            head.StartMagnet();
            count = NMBaseController.GetInstance().FindEdibles(this.head.transform.position, scanRadius, foodC2Ds);
        }
        else
        {
            head.StopMagnet();
            count = NMBaseController.GetInstance().FindFoods(this.head.transform.position, scanRadius, foodC2Ds);
        }
       
        // The query may report more hits than the buffer holds, so only the first 10 entries are
        // read.
        count = Mathf.Min(count, foodC2Ds.Length);

        for (int i = 0; i < count; i++)
        {
            Collider2D c2d = this.foodC2Ds[i]; 
            Food food = c2d.GetComponent<Food>();
            food.gameObject.layer = NMBaseController.GetInstance().defaultLayer;

            if (food.eater == null)
            {
                food.eater = this;
            }
        }
    }

    void UpdateEffect()
    {
    }

    /// <summary>
    /// One movement step. The controller steers first, then each segment tracks in order from head
    /// to tail, and finally the chain changes by at most one segment toward length, so a large
    /// length change takes several steps.
    /// </summary>
    void Track()
    {
        if (this.controller != null)
        {
            this.controller.Track();
        }

        Body curBody = this.head.nextBody;
        while (curBody != null)
        {
            curBody.Track();
            curBody = curBody.nextBody;
        }

        if (this.lastBody.index < this.length)
        {
            this.AddBody(this.lastBody.index+1);
        }
        else if (this.lastBody.index > this.length)
        {
            this.RemoveBody();
        }

    }

    /// <summary>
    /// Appends a segment at the tail and prefers the top of the recycled stack to creating a new
    /// one.
    /// </summary>
    void AddBody(int index)
    {
        Body newBody = this.recycledBody;
        if (newBody != null)
        {
            // Segments are removed and re-added at the tail in stack order, so the popped segment
            // already carries the right index, name, sorting order and target, and only its sprite
            // is refreshed.
            this.recycledBody = newBody.nextBody;
            newBody.nextBody = null;
            newBody.gameObject.SetActive(true);
            newBody.sprite = this.skin.GetBodySprite(index - 1, this.length);
        }
        else
        {
            newBody = Body.Create(this.skin.GetBodySprite(index - 1, length)); 
            newBody.name = index.ToString();
            newBody.gameObject.layer = this.gameObject.layer;
            // Negative sorting order draws segments farther down the chain behind earlier ones.
            newBody.GetComponent<SpriteRenderer>().sortingOrder = -index;
            newBody.index = index;
            newBody.transform.SetParent(this.transform);
            // Each segment follows the segment that was the tail when it was created.
            newBody.target = this.lastBody.transform;
        }

        // A new segment appears on top of the old tail and unfolds from there on later steps.
        newBody.transform.position = this.lastBody.transform.position;
        newBody.transform.localScale = new Vector3(this.scale,this.scale, 1);
        if (this.IsSneaking())
        {
            newBody.StartSneak();
        }

        this.lastBody.nextBody = newBody;
        // The old tail's sprite is recomputed for its index against the current length. Index 0 is
        // skipped, so a head acting as the tail keeps its head sprite.
        if (this.lastBody.index > 0)
        {
            this.lastBody.sprite = this.skin.GetBodySprite(this.lastBody.index - 1, this.length);
        }
        this.lastBody = newBody;

        if (index == GameManager.instance.initLength)
        {
            this.initLastBody = this.lastBody;
        }
    }

    /// <summary>
    /// Moves the tail onto the recycled stack and deactivates it. It relies on prevBody being set,
    /// and it needs at least one segment behind the head.
    /// </summary>
    void RemoveBody()
    {
        // Sneak state is cleared so that AddBody can apply it afresh when the segment is reused.
        this.lastBody.StopSneak();

        this.lastBody.nextBody = this.recycledBody;
        this.recycledBody = this.lastBody;
        this.lastBody = this.lastBody.prevBody;
        if (this.lastBody.index > 0)
        {
            this.lastBody.sprite = this.skin.GetBodySprite(this.lastBody.index - 1, this.length);
        }
        this.lastBody.nextBody = null;
        this.recycledBody.gameObject.SetActive(false);

    }
    void UpdateScale()
    {
        Vector3 localScale = new Vector3(this.scale, this.scale, 1);
        // The head's transform is rescaled here only while head.scale is 0, and every segment is
        // always rescaled.
        if (this.head.scale == 0)
        {
            this.head.transform.localScale = localScale;
        }

        Body curBody = this.head.nextBody;
        while (curBody != null)
        {
            curBody.transform.localScale = localScale;

            curBody = curBody.nextBody;
        }

    }

    public float AngleOf(Transform target)
    {
        return head.AngleOf(target);
    }

    public float AngleTo(Transform target)
    {
        return head.AngleTo(target);
    }

    public float AngleTo(Body body)
    {
        return head.AngleTo(body);
    }

    public void UpdateRecord(int rank)
    {
        this.rank = rank;
        if (record != null)
        {
            this.record.UpdateRecord(rank, kills, score, length);
        }
    }

    /// <summary>
    /// True when the head's pending turn exceeds the per-step limit maxTurnAngle in either
    /// direction.
    /// </summary>
    public bool IsTurning()
    {
        return Mathf.Abs(this.turnAngle) > this.maxTurnAngle;
    }

    public void Turn(float deltaAngle)
    {
        this.head.Turn(deltaAngle);
    }

    public void ForwardTo(Vector2 targetPosition)
    {
        float destAngle = GameUtil.Angle(targetPosition - position);
        // The raw difference is passed to head.Turn without being wrapped into a range here.
        float deltaAngle = destAngle - angle;
        this.head.Turn(deltaAngle);
    }

    public void BackwardTo(Vector2 targetPosition)
    {
        float destAngle = GameUtil.Angle(targetPosition - position);
        // Adding 180 turns away from the target. For example, facing 0 degrees with the target at
        // 0 degrees gives a turn of 180.
        float deltaAngle = 180 + destAngle - angle;
        this.head.Turn(deltaAngle);
    }

    /// <summary>
    /// Props and, for the player, puzzle pieces are collected. Everything else, including puzzles
    /// touched by AI snakes, is eaten as food.
    /// </summary>
    public void Eat(Food food)
    {
        if (food is NMProp)
        {
            // Any prop raises one randomly chosen prop counter.
            PickupProp();
            food.DestroyItem();
        }
        else if (isPlayer && food is Puzzle)
        {

            Puzzle fragment = food as Puzzle;
            GameController.GetInstance().PickupPuzzle(fragment.skinName);
            fragment.DestroyItem();
        }
        else
        {
            // Food that has an owner is scaled down by corpseScale before it is added.
            float eatScale = food.owner != null ? food.scale * GameManager.instance.corpseScale : food.scale;
            this.Grow(eatScale);

            // Each meal adds a random 3 to 8 points, since the integer upper bound of Random.Range
            // is excluded.
            this.score += UnityEngine.Random.Range(3, 9);
            if (isPlayer)
            {
                if (food.IsCoin())
                {
                    NMBaseController.GetInstance().ShowCoinHint();
                }
                else
                {
                    // Score coin reward is the floor of score times scoreGainCoinsRatio, so score
                    // 57 with ratio 0.1 gives 5.
                    int gain = Mathf.FloorToInt(this.score * GameManager.instance.scoreGainCoinsRatio);
                    if (gain > scoreGain)
                    {
                        this.scoreGain = gain;
                    }
                }
               
            }
         
            NMBaseController.GetInstance().SetDirtyRecord();
          
            NMBaseController.GetInstance().DestroyFood(food);
        }
    }

    /// <summary>
    /// Adds at most one segment per call and carries the surplus weight over. With bodyWeight 1 and
    /// an adjusted weight of 2.5, length goes up by 1 and 1.5 stays for later calls.
    /// </summary>
    public void Grow(float weight)
    {
        weight *= GameManager.instance.growSpeed;

        if ((this.skin.skillType & (byte)SkillType.EAT_FAST) > 0)
        {
            weight *= GameManager.instance.skinSkillfood;
        }

        this.growWeight += weight;
        if (this.growWeight > this.bodyWeight)
        {
            this.growWeight -= this.bodyWeight;
            this.length++;
        }
    }

    /// <summary>
    /// Each call drops a corpse at the tail, whether or not a segment is lost. Length falls by at
    /// most one per call and never below initLength; at that floor skill.OnExhausted is called
    /// instead.
    /// </summary>
    public virtual void Shrink(float weight)
    {
        if ((this.skin.skillType & (byte)SkillType.BODY_CONSUME) > 0)
        {
            weight *= GameManager.instance.skinSkillConsume;
        }

        NMBaseController.GetInstance().GenerateCorpse(null, this.lastBody.position, scale, GameManager.instance.RandomFoodColor());
        this.shrinkWeight += weight;
        if (this.shrinkWeight >= this.bodyWeight)
        {
            this.shrinkWeight -= this.bodyWeight;
            if (this.length > GameManager.instance.initLength)
            {
                this.length--;
            }
            else
            {
                this.skill.OnExhausted();
            }
        }
    }

    /// <summary>
    /// Rushing is inferred from speed alone: any speed above the base speed, including the SPEED
    /// skin bonus, counts as a rush.
    /// </summary>
    public bool IsRushing()
    {
        float normalSpeed = GameManager.instance.moveSpeed;
        if ((skin.skillType & (byte)SkillType.SPEED) > 0)
        {
            normalSpeed *= GameManager.instance.skinSkillSpeed;
        }
        return this.moveSpeed > normalSpeed;
    }

    /// <summary>
    /// Setting trackTime to 0 makes the next FixedUpdate step at once. Speed becomes the global
    /// base times rushScale, so the skin SPEED bonus does not apply while rushing.
    /// </summary>
    public void StartRush()
    {
        // StartRush and StopRush must alternate, because each one scales trackInterval relative to
        // its current value.
        this.trackTime = 0;
        this.trackInterval /= GameManager.instance.rushScale;
        this.moveSpeed = GameManager.instance.moveSpeed * GameManager.instance.rushScale;
    }

    public void StopRush()
    {
        this.trackTime = 0;
        this.trackInterval *= GameManager.instance.rushScale;
        // Undoes the rush and floors the result at the base speed before the skin bonus is applied
        // again. For example, base 3 with rushScale 2 takes speed 6 back to 3, then times
        // skinSkillSpeed for SPEED skins.
        this.moveSpeed = this.moveSpeed / GameManager.instance.rushScale;
        if (this.moveSpeed < GameManager.instance.moveSpeed)
        {
            this.moveSpeed = GameManager.instance.moveSpeed;
        }

        if ((this.skin.skillType & (byte)SkillType.SPEED) > 0)
        {
            this.moveSpeed *= GameManager.instance.skinSkillSpeed;
        }
    }

    public bool IsInvincible()
    {
        return this.head.IsInvincible();
    }

    public void StartInvincible()
    {
        this.head.StartInvincible();
        Body curBody = this.head;
        while (curBody != null)
        {
            curBody.StartInvincible();
            curBody = curBody.nextBody;
        }
    }

    public void StopInvincible()
    {
        this.head.StopInvincible();
        Body curBody = this.head;
        while (curBody != null)
        {
            curBody.StopInvincible();
            curBody = curBody.nextBody;
        }
    }

    public bool IsSneaking()
    {
        return this.head.IsSneaking();
    }

    public void StartSneak()
    {
        this.head.StartSneak();
        Body curBody = this.head;
        while (curBody != null)
        {
            curBody.StartSneak();
            curBody = curBody.nextBody;
        }
    }

    public void StopSneak()
    {
        this.head.StopSneak();
        Body curBody = this.head;
        while (curBody != null)
        {
            curBody.StopSneak();
            curBody = curBody.nextBody;
        }
    }


    /// <summary>
    /// Read by ScanFood on each physics step to choose the wider edible scan.
    /// </summary>
    public void StartMagnet()
    {
        magnet = true;
    }

    public void StopMagnet()
    {
        magnet = false;
    }

    /// <summary>
    /// Restarts a dead snake at position with its initial length, score, speed and step interval,
    /// reusing its existing segments.
    /// </summary>
    public void Reborn(Vector2 position)
    {
        if (this.controller != null)
        {
            this.controller.Reset();
        }

        this.bornPosition = position;
        this.head.Reset(this.bornPosition);
        this.length = GameManager.instance.initLength;
        if ((this.skin.skillType & (byte)SkillType.MAXLENGTH) > 0)
        {
            this.length += GameManager.instance.skinSkillLength;
        }
        // Joining the live tail to the recycled stack forms one list, so initLastBody's next
        // segment becomes the top of a stack that holds every extra segment.
        this.lastBody.nextBody = this.recycledBody;
        this.lastBody = this.initLastBody;
        this.recycledBody = this.lastBody.nextBody;
        Body curBody = this.head.nextBody;
        // A player whose skin differs from playerSkin switches to it, and the head and the first
        // length minus 1 segments get new sprites.
        if (isPlayer&&skin!=GameManager.instance.playerSkin)
        {
            skin = GameManager.instance.playerSkin;
            this.head.sprite = this.skin.headSprite;
            Body skinBody = curBody;
            for (int i = 0; i < length - 1; i++)
            {
                skinBody.sprite = GameManager.instance.playerSkin.GetBodySprite(i, length);
                skinBody = skinBody.nextBody;
            }

        }
        // Segments from the head to initLastBody are reactivated and stacked on the head's
        // position.
        while (curBody != this.recycledBody)
        {
            curBody.gameObject.SetActive(true);
            curBody.transform.position = this.head.transform.position;
            curBody = curBody.nextBody;
        }

        this.lastBody.nextBody = null;
        if (this.lastBody.index > 0)
        {
            this.lastBody.sprite = this.skin.GetBodySprite(this.lastBody.index - 1, this.length);
        }
        this.gameObject.SetActive(true);
        // The walk continues through the recycled stack and deactivates the extra segments.
        while (curBody != null)
        {
            curBody.gameObject.SetActive(false);

            curBody = curBody.nextBody;
        }

        this.kills = this.score = 0;
        this.killsGain = this.scoreGain = 0;
        this.scale = GameManager.instance.initScale;

        this.moveSpeed = GameManager.instance.moveSpeed;
        if ((this.skin.skillType & (byte)SkillType.SPEED) > 0)
        {
            this.moveSpeed *= GameManager.instance.skinSkillSpeed;
        }
        this.maxTurnAngle = GameManager.instance.maxTurnAngle;
        this.trackInterval = GameManager.instance.initTrackInterval;
        this.trackTime = 0;

        // The effect is created again because Die destroyed it.
        if (skin.effect != null)
        {
            GameObject effectGO = GameObject.Instantiate(skin.effect);
            effectGO.transform.SetParent(head.transform, false);

            effect = effectGO.GetComponent<ParticleSystem>();

        }
        NMBaseController.GetInstance().SetDirtyRecord();
    }

    /// <summary>
    /// Unlike Reborn, this keeps length, score, kills, skin and speed. It only moves the chain to
    /// position, reactivates the snake, rebuilds the effect and restores blood.
    /// </summary>
    public virtual void Revive(Vector2 position)
    {

        if (this.controller != null)
        {
            this.controller.Reset();
        }

        this.bornPosition = position;
        this.head.Reset(this.bornPosition);
        Body curBody = this.head.nextBody;
        while (curBody != null)
        {
            curBody.transform.position = this.head.transform.position;
            curBody = curBody.nextBody;
        }

        this.gameObject.SetActive(true);

        if (skin.effect != null)
        {
            GameObject effectGO = GameObject.Instantiate(skin.effect);
            effectGO.transform.SetParent(head.transform, false);

            effect = effectGO.GetComponent<ParticleSystem>();

        }

        blood = GameManager.instance.bloodNormal;
    }

    public virtual void GenerateCorpses()
    {
        // Drops one corpse at the head and one at each segment, passing this snake as the corpse
        // owner.
        Body curBody = this.head;
        while (curBody != null)
        {
            NMBaseController.GetInstance().GenerateCorpse(this, curBody.position, scale, GameManager.instance.RandomFoodColor());
            curBody = curBody.nextBody;
        }       
    }

    public void Kill(Snake other)
    {
        Debug.Log("【" + other.name + "】 killed by 【" + this.name + "】");

        if (NMBaseController.GetInstance() is NMGameController)
        {
            NMGameController.GetInstance().ShowKillHint(this.name, other.name);
        }


        other.Die();

        kills++;
        if (isPlayer)
        {

            // A first kill starts combo at 1, and a kill within comboInterval of the previous one
            // increments it. A later kill restarts it at 1, so with an interval of 3 s, kills at
            // 10 s and 12 s give 2 and one at 16 s gives 1.
            if (combo == 0)
            {
                NMBaseController.GetInstance().ShowComboHint(++combo);
            }
            else if (Time.time - killTime > GameManager.instance.comboInterval)
            {
                combo = 1;
                NMBaseController.GetInstance().ShowComboHint(combo);
            }
            else
            {
                NMBaseController.GetInstance().ShowComboHint(++combo);
            }
            killTime = Time.time;
            // Kill coin reward is the floor of kills times killsGainCoinsRatio, and it is only
            // ever raised.
            int gain = Mathf.FloorToInt(this.kills * GameManager.instance.killsGainCoinsRatio);
            if (gain > this.killsGain)
            {
                this.killsGain = gain;
            }
            NMBaseController.GetInstance().ShowKillsHint(other.name, Color.gray);
        }

    }

    public virtual void Die()
    {
        lock (this)
        {
          
            // Once the object is inactive, further calls return here, so the death effects run
            // once per life.
            if (!this.alive)
            {
                return;
            }
            this.combo = 0;
            this.skill.Cancel();
            // Deactivation comes first, so alive is already false for any call made during the
            // rest of the death handling.
            this.gameObject.SetActive(false);
            if (!isPlayer)
            {
                GenerateCorpses();
            }
            if (this.effect != null)
            {
                GameObject.Destroy(this.effect.gameObject);
            }
            if (NMBaseController.GetInstance() is NMGameController)
            {
                record.gameObject.SetActive(false);
                // A length of 0 goes through the setter, and its clamps put scale and
                // trackInterval at their initial values.
                length = 0;

                if (!isPlayer)
                {
                    // The dropped prop appears where the head was at death.
                    NMGameController.GetInstance().CreateProp(position);
                     
                    NMGameController.GetInstance().snakeAlive--;
                }
                else
                {
                    NMBaseController.GetInstance().WillGameOver(); 
                }
            }
        }
    }

    /// <summary>
    /// These helpers pass this snake's layer to the controller as a single-bit mask.
    /// </summary>
    public Collider2D FindBlock(Vector2 position, float radius)
    {
        return NMBaseController.GetInstance().FindBlock(position, radius, 1 << this.gameObject.layer);
    }

    public Collider2D FindBlock(Vector2 pointA, Vector2 pointB)
    {
        return NMBaseController.GetInstance().FindBlock(pointA, pointB, 1 << this.gameObject.layer);
    }

    public int FindBlocks(Vector2 position, float radius, Collider2D[] c2ds)
    {
        return NMBaseController.GetInstance().FindBlocks(position, radius, c2ds, 1 << this.gameObject.layer);
    }

    public int FindBlocks(Vector2 pointA, Vector2 pointB, Collider2D[] c2ds)
    {
        return NMBaseController.GetInstance().FindBlocks(pointA, pointB, c2ds, 1 << this.gameObject.layer);
    }

    public int FindBorders(Vector2 position, float radius, Collider2D[] c2ds)
    {
        return NMBaseController.GetInstance().FindBorders(position, radius, c2ds);
    }

    public void PickupProp()
    {
        // Each of the four prop counters has an equal chance. For AI snakes the counter setter
        // also attaches the skill.
        int randomSkillType=UnityEngine.Random.Range(0, 4);
        switch (randomSkillType)
        {
            case 0:
                propBomb++;
                break;
            case 1:
                propInvincible++;
                break;
            case 2:
                propMagnet++;
                break;
            case 3:
                propTreatment++;
                break;

        }

    }
    /// <summary>
    /// Adds up to count different skills in random order. A count of 0 means aiPropCount, and any
    /// count above 4 still adds all four.
    /// </summary>
    public void AddPropRandom(int count = 0)
    {

        if (count == 0)
        {
            count = NMGameController.GetInstance().aiPropCount;
        }

        int[] seq = { 1, 2, 3, 4 };
      
        Shuffle(seq);
        for (int i = 0; i < seq.Length && i < count; i++)
        {
            AddProp(seq[i]);
        }

    }

    /// <summary>
    /// Fisher-Yates shuffle. The upper bound of the integer Random.Range is excluded, so k ranges
    /// over 0 to n and each element can stay in place.
    /// </summary>
    private void Shuffle(int[] array)
    {
        int n = array.Length;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            int value = array[k];
            array[k] = array[n];
            array[n] = value;
        }
    }
    private void AddProp(int index)
    {
        // Codes 1 to 4 mean treatment, invincible, magnet and bomb, and any other value adds
        // nothing.
        switch (index)
        {
            case 1:
                gameObject.AddComponent<NMSkillTreatment>().snake=this;
                break;
            case 2:
                gameObject.AddComponent<NMSkillInvincible>().snake = this;
                break;
            case 3:
                gameObject.AddComponent<NMSkillMagnet>().snake = this;
                break;
            case 4:
                gameObject.AddComponent<NMSkillBomb>().snake = this;
                break;

        }
    }

    public void RemoveComponent( Component c)
    {
        Destroy(c);
    }

    /// <summary>
    /// Each hit costs one blood. At 0 or below, the snake passed in, the attacker, is credited with
    /// the kill through Kill.
    /// </summary>
    public virtual void Injured(Snake snake)
    {
        blood--;
        if (blood <= 0)
        {
            
            snake.Kill(this);
        }
    }

}
