/*
 * Base class for snake steering. It caches the Snake and Skill components and forwards the Unity
 * lifecycle calls to virtual hooks, and Snake calls Track each movement step and Reset on Reborn
 * or Revive.
 */
using UnityEngine;

public class SnakeController : MonoBehaviour
{
    protected Snake snake;
    public Skill skill;

    void Awake()
    {
        this.snake = this.GetComponent<Snake>();
        // Create adds the Skill before the controller, so this lookup finds it.
        this.skill = this.GetComponent<Skill>();
        this.OnAwake();
    }

    void Start()
    {
        this.OnStart();
    }

    void Update()
    {
        this.OnUpdate();
    }

    void FixedUpdate()
    {
        this.OnFixedUpdate();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnUpdate()
    {
    }

    protected virtual void OnFixedUpdate()
    {
    }

    public virtual void Track()
    {
    }

    public virtual void Reset()
    {
    }
}
