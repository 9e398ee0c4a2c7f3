/// <summary>
/// An easing curve: the value at time t of a change c from b that lasts d.
/// </summary>
public interface Easing
{
    float Calc(float t, float b, float c, float d);
}
