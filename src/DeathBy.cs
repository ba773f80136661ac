/// <summary>
/// Three death modes; an unset value defaults to Animation, the zero value.
/// </summary>
public enum DeathBy
{
    Animation,
    AnimationWithRagdoll,
    Ragdoll,
}
