/*
 * Adds an id and name to a road type's speed set, with Fody weaving change notification and
 * ToString giving the "Code - Name" display label.
 */
using PropertyChanged;

namespace Core.Contract.Spitfire
{
    [AddINotifyPropertyChangedInterface]
    public class RoadTypeContract : global::Spitfire.Contract.RoadTypeSpeed
    {
        #region public properties

        public int Id { get; set; }

        public string Name { get; set; }

        public string DisplayName { get { return ToString(); } }

        #endregion public properties


        public override string ToString()
        {
            return $"{Code} - {Name}";
        }
    }
}
