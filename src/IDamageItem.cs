/// <summary>
/// Anything that explosions and weapons can hurt.
/// </summary>
public interface IDamageItem
{
    void SetDamage(float damage, ACTDamageObject.eTypeDamage type);
}
