/*
 * A timed loading overlay kept as a child named LoadingPanel under Canvas. StartLoading creates it
 * from a prefab or reactivates it. Update hides it once timeout seconds have passed, and
 * StopLoading hides it early.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingPanel : MonoBehaviour
{
    private float loadingTime = 0;
    public float timeout = 3;

    // Use this for initialization
    void Start()
    {
        loadingTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        loadingTime += Time.deltaTime;
        if (loadingTime > timeout)
        {
            gameObject.SetActive(false);
            loadingTime = 0;
        }
    }

    public static bool IsLoading()
    {
        var panel = GameObject.Find("Canvas").transform.Find("LoadingPanel");
        return panel == null ? false : panel.gameObject.activeSelf;
    }

    public static void StartLoading(float timeout)
    {
        // A panel that is already active is left as it is, so a second call does not extend its
        // timeout.
        if (IsLoading())
            return;

        var parent = GameObject.Find("Canvas").transform;
        var panel = parent.Find("LoadingPanel");

        if (panel == null)
        {
            panel = GameObject.Instantiate(GameManager.instance.loadingPanelPrefab).transform;
            // Renaming removes the "(Clone)" suffix so that later Find calls by name locate the
            // panel.
            panel.name = GameManager.instance.loadingPanelPrefab.name;
            panel.SetParent(parent, false);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        var component = panel.GetComponent<LoadingPanel>();
        component.timeout = timeout;
        // Reset here because a reused panel keeps its old elapsed time, and Start does not run
        // again on reactivation.
        component.loadingTime = 0;
    }

    public static void StopLoading()
    {
        var panel = GameObject.Find("Canvas").transform.Find("LoadingPanel");
        if (panel != null)
        {
            panel.gameObject.SetActive(false);
        }
    }
}
