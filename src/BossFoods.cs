/*
 * Spawns count food children on Awake, each rotated by an equal share of 360 degrees; count 8
 * gives 45-degree steps.
 */
using UnityEngine;

public class BossFoods : MonoBehaviour
{
    public int count;
    public GameObject foodObj;

    private float angle;
    void Awake()
    {
        angle = 360f / count;
        for(int i = 0;i<count;i++)
        {
            var obj = Instantiate(foodObj);
            obj.transform.SetParent(transform);
            obj.transform.localEulerAngles = new Vector3(0, 0, i * angle);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
