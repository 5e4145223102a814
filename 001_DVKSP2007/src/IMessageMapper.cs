namespace DVK.SP2007
{
    /// <summary>
    /// Interface that ensures objects like: mappers and parsers
    /// have their Map() methods unified, so that they could be
    /// written as extension methods.
    /// </summary>
    public interface IMessageMapper<T>
    {
        /// <summary>
        /// Returns the mapped object built from the data given to the mapper's constructor.
        /// </summary>
        T Map();
    }
}
