/*
 * Supplies Toast instances. GetInstance finds an existing manager or adds one to the object named
 * Canvas, and Create reuses a recycled toast or instantiates the Toast prefab under the manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ToastManager : MonoBehaviour
{
    private static ToastManager _instance;

    public static ToastManager GetInstance()
    {
        if (ToastManager._instance == null)
        {
            ToastManager._instance = GameObject.FindObjectOfType<ToastManager>();
            if (ToastManager._instance == null)
            {
                ToastManager._instance = GameObject.Find("Canvas").AddComponent<ToastManager>();
            }
        }
        return ToastManager._instance;
    }

    private GameObject toastPrefab;
    private Stack toasts = new Stack();

    public Toast Create()
    {
        Toast toast = null;
        if (this.toasts.Count > 0)
        {
            // A toast pushed through Recycle is reactivated here with whatever position it had.
            toast = this.toasts.Pop() as Toast;
            toast.gameObject.SetActive(true);
        }
        else
        {
            if (this.toastPrefab == null)
            {
                // The prefab is loaded from Resources on first need and cached for later calls.
                this.toastPrefab = Resources.Load<GameObject>("Toast");
            }
            GameObject obj = GameObject.Instantiate<GameObject>(this.toastPrefab);
            obj.name = this.toastPrefab.name;
            toast = obj.GetComponent<Toast>();
            toast.transform.SetParent(this.transform, false);
        }
        return toast;
    }

    public void Recycle(Toast toast)
    {
        this.toasts.Push(toast);
    }
}
