/*
 * Spins a loading icon around its z axis and scales each frame's turn by a random factor between
 * min and max, so the rotation looks uneven.
 */
using UnityEngine;

public class NMRandomLoading : MonoBehaviour {

    public float min;
    public float max;
    public float speed;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        transform.localEulerAngles += new Vector3(0, 0, Time.deltaTime * speed * UnityEngine.Random.Range(min, max));
	}
}
