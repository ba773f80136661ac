using UnityEngine;

/// <summary>
/// Single values are separate bits and the named sets are their OR. Test one kind with (mask &amp;
/// RefreshMask.Update) != 0. An unnamed mix such as Manual | OnActivate prints as 17.
/// </summary>
public enum RefreshMask
{
    /// <summary>If the refresh is triggered manually.</summary>
    Manual = 1,

    /// <summary>If the refresh is triggered on Update.</summary>
    Update = 2,

    /// <summary>If the refresh is triggered on FixedUpdate.</summary>
    FixedUpdate = 4,

    /// <summary>If the refresh is triggered on a timer.</summary>
    Timer = 8,

    /// <summary>If the game object is activated.</summary>
    OnActivate = 16,

    /// <summary>If the game object is deactivated.</summary>
    OnDeactivate = 32,

    /// <summary>If the game object's active state is changed.</summary>
    ActiveStateChanged = 64,

    /// <summary>Refresh is to be performed Manually or OnUpdate.</summary>
    ManualOrUpdate = Manual | Update,

    /// <summary>Refresh is to be performed Manually or OnFixedUpdate.</summary>
    ManualOrFixedUpdate = Manual | FixedUpdate,

    /// <summary>Refresh is to be performed both OnUpdate and OnFixedUpdate.</summary>
    Updates = Update | FixedUpdate,

    /// <summary>Refresh is to be performed Manually or Both OnUpdate and OnFixedUpdate.</summary>
    ManualOrUpdates = Manual | Update | FixedUpdate,

    /// <summary>Refresh is to be performed Manually or OnTimer.</summary>
    ManualOrTimer = Manual | Timer,

    /// <summary>Refresh is to be performed OnUpdate or OnTimer.</summary>
    UpdateOrTimer = Update | Timer,

    /// <summary>Refresh is to be performed Manually, OnUpdate or OnTimer.</summary>
    ManualOrUpdateOrTimer = Manual | Update | Timer,

    /// <summary>Refresh is to be performed OnFixedUpdate or OnTimer.</summary>
    FixedUpdateOrTimer = FixedUpdate | Timer,

    /// <summary>All refresh types are enabled.</summary>
    All = Manual | Update | FixedUpdate | Timer | OnActivate | OnDeactivate | ActiveStateChanged
}
