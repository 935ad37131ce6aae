using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using CalneTo;

public class Panel : MonoBehaviour, IPointerDownHandler
{
    public bool destoryOnClosed = true;
    public bool cancelByClickBlank = false;
    public bool cancelByBack = true;

    public static string parentName = "Canvas";

    protected System.Action<string> onClick;

    #region Static - Open, Close, Cancel

    /// <summary>
    /// Return whether the panel is opened, find by name
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool IsOpened(string name)
    {
        var parent = GameObject.Find(parentName);
        if (parent == null)
        {
            return false;
        }

        var target = parent.transform.Find(name);

        return target == null ? false : target.gameObject.activeSelf;
    }

    /// <summary>
    /// Open a panel by prefab with onClick action
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="onClick"></param>
    public static Panel Open(GameObject prefab, System.Action<string> onClick = null)
    {
        var parent = GameObject.Find(parentName);
        if (parent == null)
        {
            return null;
        }

        var target = prefab == null ? null : parent.transform.Find(prefab.name);
        if (target == null && prefab != null)
        {
            target = GameObject.Instantiate(prefab).transform;
            target.gameObject.name = prefab.name;
            target.SetParent(parent.transform, false);
        }

        if (target == null)
        {
            return null;
        }

        // 默认会被设置为 active, 除非特别指定总是激活
        target.gameObject.SetActive(false);

        var panel = target.GetComponent<Panel>();
        panel.Open(onClick);
        return panel;
    }

    /// <summary>
    /// Open a panel by name with onClick action
    /// </summary>
    /// <param name="name"></param>
    /// pname : Panel parent name
    /// <param name="onClick"></param>
    public static Panel Open(string name, System.Action<string> onClick = null, string pName = null)
    {
        var parent = GameObject.Find(string.IsNullOrEmpty(pName) ? parentName : pName);
        if (parent == null)
        {
            return null;
        }

        var target = parent.transform.Find(name);
        // 预制体里面没有，从全局找一个
        if (target == null && GameManager.instance.prefabs.ContainsKey(name))
        {
            var prefab = GameManager.instance.prefabs[name];
            target = GameObject.Instantiate(prefab).transform;
            target.gameObject.name = prefab.name;
            target.SetParent(parent.transform, false);
        }

        if (target == null)
        {
            Debug.LogWarning("Cannot find " + name + " prefab!");
            return null;
        }

        // 默认会被设置为 active, 除非特别指定总是激活
        target.gameObject.SetActive(false);

        var panel = target.GetComponent<Panel>();
        panel.Open(onClick);
        return panel;
    }

    /// <summary>
    /// Close a panel by name
    /// </summary>
    /// <param name="name"></param>
    public static void Close(string name)
    {
        var parent = GameObject.Find(parentName);
        if (parent == null)
        {
            return;
        }

        var target = parent.transform.Find(name);
        if (target != null)
        {
            var panel = target.GetComponent<Panel>();
            panel.Close();
        }
    }

    /// <summary>
    /// Cancel a panel by name
    /// </summary>
    /// <param name="name"></param>
    public static void Cancel(string name)
    {
        var parent = GameObject.Find(parentName);
        if (parent == null)
        {
            return;
        }

        var target = parent.transform.Find(name);
        if (target != null)
        {
            var panel = target.GetComponent<Panel>();
            panel.Cancel();
        }
    }

    public static bool CancelByBack()
    {
        var parent = GameObject.Find(parentName);
        if (parent == null)
        {
            return false;
        }

        var panels = parent.GetComponentsInChildren<Panel>();
        for (int i = panels.Length - 1; i >= 0; i--)
        {
            var panel = panels[i];
            if (panel.cancelByBack == true)
            {
                panel.Cancel();
                return true;
            }
        }
        return false;
    }

    #region Check Back Button
    /// <summary>
    /// Check whether back button pressed, and do the final action
    /// </summary>
    /// <param name="finalAction">Final action.</param>
    public static void CheckBackButton(System.Action finalAction = null)
    {
        if (Input.GetKeyDown(KeyCode.Escape) && CancelByBack() == false)
        {
            if (finalAction != null)
            {
                finalAction();
            }
        }
    }
    #endregion

    #endregion

    #region Event
    void Awake()
    {
        OnAwake();
    }

    void Start()
    {
        OnStart();
    }

    void Update()
    {
        OnUpdate();
    }
    #endregion

    #region Virtual Method
    /// <summary>
    /// OnAwake will be called after Awake
    /// </summary>
    protected virtual void OnAwake()
    {
    }

    /// <summary>
    /// OnStart will be called after Start
    /// </summary>
    protected virtual void OnStart()
    {
    }

    /// <summary>
    /// OnUpdate will be called after Update
    /// </summary>
    protected virtual void OnUpdate()
    {
    }
    #endregion

    #region Instance Method
    /// <summary>
    /// Return whether the panel opened
    /// </summary>
    /// <returns></returns>
    public virtual bool IsOpened()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Opend by onClick action
    /// </summary>
    /// <param name="onClick"></param>
    public virtual void Open(System.Action<string> onClick = null)
    {
        this.onClick = onClick;
        if (IsOpened() == false)
        {
            OnOpen();
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Close the panel
    /// </summary>
    public virtual void Close()
    {
        if (IsOpened() == true)
        {
            OnClose();
            if (destoryOnClosed == false)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Cancel and close the panel
    /// </summary>
    public virtual void Cancel()
    {
        if (IsOpened() == true)
        {
            OnCancel();
            Close();
        }
    }

    /// <summary>
    /// OnOpen will be called after Open
    /// </summary>
    protected virtual void OnOpen()
    {
        EzAnalytics.LogEvent(name, "Open");
    }

    /// <summary>
    /// OnClose will be called after Close
    /// </summary>
    protected virtual void OnClose()
    {
        EzAnalytics.LogEvent(name, "Close");
    }

    /// <summary>
    /// OnCancel will be called after Cancel
    /// </summary>
    protected virtual void OnCancel()
    {
        OnClick("Cancel");
    }

    /// <summary>
    /// OnClick will be called after onClick action
    /// </summary>
    /// <param name="button"></param>
    public void OnClick(string button)
    {
        EzAnalytics.LogEvent(name, "Click", button);

        if (onClick != null)
        {
            onClick(button);
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (cancelByClickBlank == true && eventData.pointerEnter == gameObject)
        {
            Cancel();
        }
    }
    #endregion
}
