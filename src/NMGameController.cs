/*
 * Runs the survival match on top of the shared base controller: each frame it advances the elapsed
 * time, occasionally spawns a prop, then lets the base update run. Skills call back into it to
 * spawn bombs and healing effects, and kill events show a hint. The alive counter drives the
 * ending: when it drops to one, the end sequence runs once, plays a sound and runs the base
 * game-over, then after 1.5 seconds hides the overlay and checks for ads. GameOver opens the
 * results panel and passes the alive count to it as the player's rank.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class NMGameController : NMBaseController
{

    public GameObject overlayCanvas;
    public float propPro = 0.2f;
    public float propInterval = 5;
    public GameObject propObj;
    /// <summary>
    /// Elapsed time of the last spawn roll, so a roll happens once per propInterval seconds rather
    /// than every frame.
    /// </summary>
    float propTime;
    public int aiPropCount = 2;
    public float aiGetPropMinInterval = 6;
    public float aiGetPropMaxInterval = 15;

    public GameObject lostLife;

    public NMTreatment treatmentObj;

    public GameObject boomObj;

    public NMKillHint killHint;

    public new static NMGameController GetInstance()
    {
        return NMBaseController.GetInstance() as NMGameController;
    }

    int _snakeAlive;
    /// <summary>
    /// Setting this to exactly 1 triggers WillGameOver, which is guarded so that repeated
    /// assignments end the match only once.
    /// </summary>
    public int snakeAlive
    {
        get { return _snakeAlive; }
        set { _snakeAlive = value;if (value == 1) WillGameOver(); }
    }

    // Use this for initialization
    protected override void Start()
    {
        GoogleAnalyticsV4.instance.LogScreen("NMGame");
        base.Start();
        snakeComparer = new LengthComparer();
        snakeAlive = maxSnakes;
    }

    // Update is called once per frame
    protected override void Update()
    {
        elapseTime += Time.deltaTime;

        GenerateProp();
        
        base.Update();
    }

    void GenerateProp()
    {
        // Example: with an interval of 5 and propPro of 0.2, one roll every 5 seconds succeeds one
        // time in five, so a prop appears about every 25 seconds on average.
        if (elapseTime - propTime > propInterval)
        {
            propTime = elapseTime;
            if (UnityEngine.Random.Range(0f, 1f) < propPro)
            {
                CreateProp(GameManager.instance.NMRandomPosition());
            }
        }
    }

    public void CreateProp(Vector2 position)
    {
        GameObject obj = Instantiate(propObj);
        obj.transform.position = position;
    }

    public void CreateBoom(Snake snake)
    {
        NMBoom boom = Instantiate(boomObj).GetComponent<NMBoom>();
        boom.transform.position = snake.position;
        boom.owner = snake;
    }

    public void CreateTreatment(GameObject head)
    {
        NMTreatment treatment = Instantiate(treatmentObj);
        treatment.target = head;
    }

    public override void WillGameOver()
    {
        if (!gameOvered)
        {
            gameOvered = true;
            // Only the last-survivor ending uses the first sound, and any other call uses the
            // second.
            if (snakeAlive == 1)
            {
                GameManager.instance.PlaySound(15);
            }
            else
            {
                GameManager.instance.PlaySound(2);
            }

            DoGameOver();
            Invoke("DoWillGameOver",1.5f);
        }
       
    }

    public void DoWillGameOver()
    {
        overlayCanvas.SetActive(false);
        GameManager.instance.DoCheckAds();
    }

    public override void GameOver()
    {
        base.GameOver();
        NMGameOverPanel panel = Panel.Open("NMGameOverPanel") as NMGameOverPanel;
        panel.rank = snakeAlive;
    }

    public void ShowKillHint(string killerName,string killedName)
    {
        killHint.gameObject.SetActive(true);
        killHint.SetText(killerName, killedName);
    }

    public class LengthComparer : SnakeComparer
    {
        System.Collections.Comparer _comparer = new System.Collections.Comparer(CultureInfo.CurrentCulture);

        /// <summary>
        /// Longer snakes sort first because the length comparison is negated, and equal lengths
        /// fall back to the base comparer.
        /// </summary>
        public override int Compare(System.Object x, System.Object y)
        {
            if (((Snake)x).length == ((Snake)y).length)
            {
                return base.Compare(x, y);
            }

            return -_comparer.Compare(((Snake)x).length, ((Snake)y).length);
        }
    }
}
