/// <summary>
/// Marker attribute that takes a type argument and keeps nothing.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    /// <summary>
    /// The type is discarded, so only the attribute's presence remains.
    /// </summary>
    public MonoPInvokeCallbackAttribute(System.Type type)
    {
    }
}
