/// <summary>
/// A standing enemy object (a barricade, a fuel tank): it pays its reward when destroyed but counts
/// as no kill.
/// </summary>
public class CONEnemyStatic : CONEnemyControllerBase
{
}
