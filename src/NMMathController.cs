/*
 * Simulates the lobby filling up: a counter starts at 1 and rises at random intervals until it
 * reaches maxCount, and then the match scene loads. Each step waits a random time between
 * minTime/maxCount and maxTime/maxCount seconds. On the first play counted by the game manager,
 * the help panel opens instead, and OnHelpCancel starts the filling when it closes.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class NMMathController : MonoBehaviour
{
    static NMMathController _instance;

    public Text totalText;
    public Text currentText;

    public int maxCount;
    float min,max;

    public float minTime = 3, maxTime = 8;
    public static NMMathController GetInstance()
    {
        if (_instance == null)
        {
            _instance = GameObject.FindObjectOfType<NMMathController>();
        }

        return _instance;
    }

    // Use this for initialization
    void Start()
    {
        GameManager.instance.playNMTimes++;
        totalText.text = "/" + maxCount;
        // Example: maxCount 10 with 3 and 8 seconds gives steps of 0.3 to 0.8 s, and nine steps
        // take the count from 1 to 10, so the lobby fills in 2.7 to 7.2 s.
        min = minTime / maxCount;
        max = maxTime / maxCount;

        if (GameManager.instance.playNMTimes == 1)
        {
            OpenHelp();
        }
        else
        {
            StartAddPlayer();
        }
    }

    int count = 1;
    // Update is called once per frame
    void Update()
    {
        currentText.text = count + "";
    }

    public void StartAddPlayer()
    {
        Invoke("AddPlayer", UnityEngine.Random.Range(min, max));
    }

    public void AddPlayer()
    {
        count++;
        if (count < maxCount)
        {
            StartAddPlayer();
        }
        else
        {
            GameManager.instance.LoadScene("NMGame");
        }
    }

    public void OpenHelp(bool cancelByClickBlank = false)
    {
        Panel panel = Panel.Open("HelpPanel");
        panel.cancelByClickBlank = cancelByClickBlank;
    }

    public void OnHelpCancel()
    {
        if (GameManager.instance.playNMTimes == 1)
        {
            StartAddPlayer();
        }
    }
}
