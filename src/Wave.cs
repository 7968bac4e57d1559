/// <summary>
/// Holds one ripple's center x, age in ticks and signed strength.
/// </summary>
public class Wave
{
    public float centerx;

    public float time;

    public float magnitude;
}
