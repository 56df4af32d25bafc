/*
 * A serializable pair of a name string and a location string, with no behaviour.
 */
namespace Core.Contract
{
    [System.Serializable]
    public class ApplicationAttribute
    {
        #region Public Properties

        public string Location { get; set; }
        public string Name { get; set; }

        #endregion Public Properties
    }
}
