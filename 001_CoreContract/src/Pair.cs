/*
 * Mutable holder of a key and a value. The parameterless constructor leaves both at their type
 * defaults.
 */
namespace Core.Contract
{
    public class Pair<T, TP>
    {
        #region Ctors
        public Pair(T key, TP value)
        {
            Key = key;
            Value = value;
        }

        public Pair()
        {
        }
        #endregion

        #region Properties

        public T Key { get; set; }
        public TP Value { get; set; }
        #endregion
    }
}
