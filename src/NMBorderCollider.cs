/*
 * Builds a ring of border colliders by cloning one template per frame, each rotated one
 * fragmentAngle step further, until there are 360/fragmentAngle children.
 */
using UnityEngine;

public class NMBorderCollider : MonoBehaviour {
	public Transform prefab;
	public float fragmentAngle;
	private int maxCount;

	// Use this for initialization
	void Start () {
		if (null == prefab) {
			prefab = transform.GetChild(0);
		}
		// For example, fragmentAngle 10 gives 36 pieces. When the template is child 0, it counts
		// as one of them.
		maxCount = (int)(360 / fragmentAngle);
		Update();
	}
	
	// Update is called once per frame
	void Update () {
		if (transform.childCount < maxCount) {
			Transform collider = Instantiate(prefab);
			collider.name = prefab.name + "_" + transform.childCount;
			collider.SetParent(transform, false);
			// The angle uses the child count after parenting minus one, which is the clone's own
			// child index. With the template as child 0, the first clone gets fragmentAngle.
			collider.localEulerAngles = new Vector3(0, 0, fragmentAngle * (transform.childCount - 1));
		}
	}
}
