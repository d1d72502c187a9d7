/// <summary>
/// Pooled objects that set themselves up once when the pool starts.
/// </summary>
public interface IInit
{
    void Initialize();
}
