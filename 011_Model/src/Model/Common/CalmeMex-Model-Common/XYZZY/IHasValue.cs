namespace CalmeMex.Model.Common.XYZZY
{
    /// <summary>
    /// The IHasValue Interface.
    /// </summary>
    /// <typeparam name="T">
    /// the value parameter to return
    /// </typeparam>
    public interface IHasValue<out T>
    {
        /// <summary>
        /// Gets the value of type T. 
        /// </summary>
        T Value { get; }
    }
}
