/*
 * Declares the value sets for a base-building game: building info fields, tween loop and easing
 * modes, worker states, command kinds, damage and targeting options, payment currencies and shop
 * categories. Each enum is a plain list of values; the code that uses them gives them meaning.
 */
namespace BE
{
    public enum AttackType
    {
        None,
        Melee
    }

    /// <summary>
    /// None is -1, so the remaining members start at 0: CapacityGold is 0 and StorageCapacity is 5.
    /// </summary>
    public enum BDInfo
    {
        None = -1,
        CapacityGold,
        CapacityElixir,
        Capacity,
        ProductionRate,
        HitPoint,
        StorageCapacity
    }

    public enum BETweenLoop
    {
        normal,
        pingpong,
        mirror
    }

    public enum BETweenMethod
    {
        linear,
        easeIn,
        easeOut,
        easeInOut,
        easeOutIn,
        easeInBack,
        easeOutBack
    }

    public enum BETweenType
    {
        position,
        rotation,
        scale,
        alpha,
        color,
        active,
        anchoredPosition3D,
        anchoredPosition,
        size,
        alphaStandart
    }

    public enum BEWorketState
    {
        None,
        Idle,
        Move,
        Work
    }

    public enum CommandType
    {
        None,
        Create,
        CreateCancel,
        Info,
        Upgrade,
        UpgradeCancel,
        UpgradeFinish,
        Boost,
        BoostAll,
        Training,
        Research
    }

    public enum DamageType
    {
        None,
        SingleTarget,
        Splash
    }

    /// <summary>
    /// None = -1 puts Gold at 0, Elixir at 1 and Gem at 2, so Max is 3, equal to the count of
    /// currencies before it.
    /// </summary>
    public enum PayType
    {
        None = -1,
        Gold,
        Elixir,
        Gem,
        Max
    }

    public enum PreffredTarget
    {
        None,
        Resource,
        Defense
    }

    public enum ShopType
    {
        Normal,
        InApp,
        House
    }

    public enum TargetMove
    {
        None,
        Ground,
        Air,
        GroundnAir
    }
}
