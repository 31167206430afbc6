/// <summary>
/// Contracts for objects that accept a DamageSource hit and for skipping cinematics.
/// </summary>
public interface IDamageable
{
    void TakeDamage(DamageSource source);
}

public interface ISkipManager
{
    void SkipCinematic();
}
