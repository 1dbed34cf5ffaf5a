namespace Helpers
{
    /// <summary>
    /// A saved value wrapper; serializes as {"Value": ...}.
    /// </summary>
    public class Observable<T>
    {
        public T Value { get; set; }
    }
}
