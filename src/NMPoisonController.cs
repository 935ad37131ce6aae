/*
 * Drives the shrinking poison zone, where the object's scale is the safe circle's diameter and its
 * position is the centre. Each stage waits its durationTime and shows a one-second countdown from
 * hintPreTime before the end. It then advances the level, schedules the next stage and tweens the
 * circle to a smaller size and a new random centre over aniTime. While tweening, the shape's
 * cutout follows the scale and the fog position, and the children are hidden once the circle is
 * very small. Other code asks whether a point lies outside the circle and how far it is from the
 * edge.
 */
using DG.Tweening;
using Shapes2D;
using System;
using UnityEngine;
using UnityEngine.UI;

public class NMPoisonController : MonoBehaviour
{

    static NMPoisonController _instance;

    public LevelInfo[] levelInfos;
    int _level = 0;
    public int level
    {
        get { return _level; }
        set { _level = value; }
    }

    public float poisonTimeInterval = 0.2f;
    public int poisonLength = 1;
    public GameObject hintObj;
    public Text hintText;
    public float hintPreTime = 3;
    float hintTime;


    public Shape shape;

    public Transform fog;

    public static NMPoisonController GetInstance()
    {
        if (_instance == null)
        {
            _instance = GameObject.FindObjectOfType<NMPoisonController>();
        }

        return _instance;
    }

    // Use this for initialization
    void Start()
    {
        StartPoison();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Reset()
    {
        transform.SetActiveAllChildren(true);
        transform.position = Vector2.zero;
        // The diameter starts at 50, and StartDuration shrinks it to (5 − level) × 10, which gives
        // 40, 30, 20 and 10 after stages 1 to 4.
        transform.localScale = Vector3.one * 50;
    }

    public void StartPoison()
    {
        if (level < levelInfos.Length)
        {
            Invoke("StartDuration", levelInfos[_level].durationTime);
            // Example: a durationTime of 20 with a hintPreTime of 3 starts the countdown at 17 s,
            // so it shows 3, 2 and 1 before the spread.
            Invoke("StartShowHit", levelInfos[_level].durationTime - hintPreTime);
        }
    }
  
    public void StartShowHit()
    {
        hintObj.SetActive(true);
        hintTime = hintPreTime;
        ChangeHintText();
    }

    public void ChangeHintText()
    {
        hintText.text = string.Format(Localization.GetText("PoisonHint"), hintTime);
        hintTime--;
        if (hintTime > 0)
        {
            Invoke("ChangeHintText", 1);
        }
    }

    public void StartDuration()
    {
        
        hintText.text = string.Format(Localization.GetText("PoisonSpread"));
        // The level rises before StartPoison so the next stage reads the following LevelInfo,
        // which is why the tweens below use index level − 1, the stage just finished.
        level++;
        StartPoison();
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.one * (5 - level) * 10, "time", levelInfos[_level-1].aniTime, "easetype", iTween.EaseType.linear, "onupdate", "OnScaleUpdate", "oncomplete", "OnScaleComplete"));
        Vector3 pos = GameManager.instance.NMRandomPosition(5);
        iTween.MoveTo(this.gameObject, iTween.Hash("position", pos, "islocal", false, "easetype", iTween.EaseType.linear, "time", levelInfos[_level - 1].aniTime));
    }

    public void OnScaleUpdate()
    {
        // The cutout size is the scale divided by 100, so the starting scale of 50 gives 0.5.
        shape.settings.innerCutout = transform.localScale / 100;
        shape.transform.position = fog.position;
        if (transform.localScale.x < 2.6f)
        {
            transform.SetActiveAllChildren(false);
        }
    }

    public void OnScaleComplete()
    {
        hintObj.SetActive(false);
    }
    
    public bool IsInPoison(Vector2 position)
    {
        float dis = Vector2.Distance(position,transform.position);
        // A point counts as poisoned once its distance from the centre reaches the radius, which
        // is half the scale.
        return dis>= transform.localScale.x/2;
    }

    public float DistanceSafe(Vector2 position)
    {
        // Example: with a scale of 40, a point 5 from the centre is 15 from the edge.
        return IsInPoison(position)?0:transform.localScale.x/2 - Vector2.Distance(position,transform.position);
    }

    public bool HasSafe()
    {
        // True up to and including the fourth shrink target of 10.
        return transform.localScale.x >= 10;
    }

}

[Serializable]
public class LevelInfo
{
    /// <summary>
    /// durationTime is how long the stage holds before shrinking, and aniTime is how long the
    /// shrink lasts.
    /// </summary>
    public float durationTime;
    public float aniTime;
}
