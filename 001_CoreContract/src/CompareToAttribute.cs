/*
 * Validates an object by comparing two of its own properties, read by name through reflection,
 * using the first value's CompareTo against the second. A missing property or a value that is not
 * IComparable counts as null; two nulls pass and a single null fails.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Core.Contract
{
    public class CompareToAttribute : ValidationAttribute
    {
        #region Private Fields

        private readonly CompareToOperation _operation;
        private readonly string _comparisionPropertyName1;
        private readonly string _comparisionPropertyName2;

        #endregion Private Fields

        #region Public Constructors

        public CompareToAttribute(CompareToOperation operation, string comparisonPropertyName1, string comparisonPropertyName2)
        {
            _operation = operation;
            _comparisionPropertyName1 = comparisonPropertyName1;
            _comparisionPropertyName2 = comparisonPropertyName2;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// The value passed in is the object carrying both properties, so the attribute belongs on
        /// the class. For LessThan with names Start and End and values 3 and 5, 3.CompareTo(5) is
        /// negative and the object is valid.
        /// </summary>
        public override bool IsValid(object value)
        {
            var property1 = GetComparablePropertyValue(value, _comparisionPropertyName1);
            var property2 = GetComparablePropertyValue(value, _comparisionPropertyName2);

            // Is Valid is done using property type's CompareTo method

            //If both is null
            if (property1 == null && property2 == null) return true;

            //If any is null
            if (property1 == null || property2 == null) return false;

            // Values of different types can make CompareTo throw, for example an int compared with
            // a double.
            var result = property1.CompareTo(property2);

            switch (_operation)
            {
                case CompareToOperation.LessThan:
                    return result < 0;

                case CompareToOperation.EqualTo:
                    return result == 0;

                case CompareToOperation.GreaterThan:
                    return result > 0;

                // Any operation value not listed above makes every object invalid.
                default:
                    return false;
            }
        }

        #endregion Public Methods

        #region Private Methods

        private static IComparable GetComparablePropertyValue(object obj, string propertyName)
        {
            if (obj == null) return null;
            var property = obj.GetType().GetProperty(propertyName);
            if (property == null) return null;
            return property.GetValue(obj, null) as IComparable;
        }

        #endregion Private Methods
    }
}
