namespace ZALRATIA
{
    enum BlockType
    {
        Wood,
        Ice,
        Stone,
        UnBreakable,
        Bonus
    }

    enum BlockState
    {
        Normal,
        Dead
    }

    enum ShapeType
    {
        Rect,
        Circle,
        Tri
    }

    enum EnemyState
    {
        Normal,
        Dead
    }

    /// <summary>
    /// Ordered: FruitManager and Fruit compare states with &lt; and &gt;.
    /// </summary>
    enum FruitState
    {
        BeforeIdle,
        Idle,
        Normal,
        Extra1,
        Extra2,
        Effect,
        Dead
    }

    /// <summary>
    /// Coconut comes first: default(FruitType) is the plain launch.
    /// </summary>
    enum FruitType
    {
        Coconut,
        Banana,
        Watermelon,
        Grapes,
        Pineapple
    }

    enum EffectType
    {
        Poof
    }

    enum CamState
    {
        CameraStart,
        IdleLeft,
        IdleRight,
        OnLeft,
        OnRight
    }

    enum currentPressed
    {
        None
    }
}
