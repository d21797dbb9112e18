/// <summary>
/// Empty class with no fields or methods; it holds no state and does nothing.
/// </summary>
public class Baidu_PayFunc {
}
