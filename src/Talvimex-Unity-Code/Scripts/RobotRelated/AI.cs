/*
 * Base for a part's AI: Init registers it with its part through MakeAI, and Vehicle and Transform
 * are read through that part.
 */
using UnityEngine;

public class AI : PartComponent {

    protected Transform _transform;

    public Vehicle Vehicle { get { return part.Vehicle; } }
    public Transform Transform { get { return part.Transform; } }

    public override void Init(Part initializer)
    {
        base.Init(initializer);
        part.MakeAI(this); 
    }

    protected virtual void Awake()
    {
        _transform = transform;
    }
}
