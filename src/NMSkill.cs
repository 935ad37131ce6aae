/*
 * Base skill component whose Start and Update forward to the OnStart and OnUpdate hooks, and whose
 * OnSkill schedules SkillStop after the cooldown from GetCD. For non-player snakes the skill is a
 * temporary component that SkillStop removes from its snake, while player skills stay on their
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class NMSkill : MonoBehaviour
{


    public float cd
    {
        get { return GetCD(); }
    }

    public bool isPlayer;

    public Snake snake
    {
        get;
        set;
    }

    // Use this for initialization
    void Start()
    {
        OnStart();
    }

    // Update is called once per frame
    void Update()
    {
        OnUpdate();
    }

    protected virtual void OnStart()
    {

    }

    protected virtual void OnUpdate()
    {

    }

    public virtual void OnClick()
    {

    }

    public virtual void OnSkill()
    {
        Invoke("SkillStop", cd);
    }
    public virtual void SkillStop()
    {
        if (!isPlayer)
        {
            snake.RemoveComponent(this);
        }
    }

    protected virtual float GetCD()
    {
        return 0;
    }
}
