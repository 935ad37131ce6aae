/*
 * Healing effect that moves to its target each frame and destroys itself after time seconds. If
 * the target is gone, it stays where it last was.
 */
using UnityEngine;

public class NMTreatment : MonoBehaviour {

    public GameObject target;
    public float time = 1;

	// Use this for initialization
	void Start () {
        Invoke("DestroyDelay", time);
	}
	
	// Update is called once per frame
	void Update () {
		if(target != null)
        {
            transform.position = target.transform.position;
        }
	}

    public void DestroyDelay()
    {
        Destroy(this.gameObject);
    }
}
