/*
 * Toggle button: each click flips isOpen and raises onSwitch with the new value. Update eases the
 * child Image toward its start position when open, or moveOffset to the right of it when closed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SwitchButton : MonoBehaviour
{
    public bool isOpen;
    public float moveOffset;
    public float moveSpeed;
    private Vector3 openedPosition;
    private Transform switchImageTransform;

    public OnSwitchEvent onSwitch;

    // Use this for initialization
    void Start()
    {
        this.switchImageTransform = this.transform.Find("Image");
        // The Image's position at Start is taken as the open position.
        this.openedPosition = this.switchImageTransform.localPosition;
        this.GetComponent<Button>().onClick.AddListener(delegate () {
            this.isOpen = !this.isOpen;
            this.onSwitch.Invoke(this.isOpen);
        });
    }

    void Update()
    {
        Vector3 dstPosition = this.isOpen ? this.openedPosition : this.openedPosition + new Vector3(this.moveOffset, 0, 0);
        // Moving a deltaTime times moveSpeed fraction of the remaining distance each frame eases
        // the image out as it nears the target.
        this.switchImageTransform.localPosition = Vector3.Lerp(this.switchImageTransform.localPosition, dstPosition, Time.deltaTime * this.moveSpeed);
    }
}

[System.Serializable]
public class OnSwitchEvent : UnityEvent<bool>
{

}
