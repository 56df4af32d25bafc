/*
 * A currency entry made of an ISO code and a name, both written as XML attributes. Equality is by
 * value, so two separate instances with the same code and name are equal and hash alike.
 */
using System;
using System.Xml.Serialization;

namespace Core.Contract.Setting
{
    [Serializable]
    public class CurrencySettingItem
    {
        private CurrencySettingItem()
        {
        }

        public CurrencySettingItem(string isoCode, string name)
        {
            IsoCode = isoCode;
            Name = name;
        }

        [XmlAttribute]
        public string IsoCode { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        public override bool Equals(object obj)
        {
            var settingItem = obj as CurrencySettingItem;

            // Both strings compare with string ==, which is ordinal and case-sensitive; null on
            // both sides counts as a match.
            return settingItem != null && settingItem.Name == Name && settingItem.IsoCode == IsoCode;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((IsoCode != null ? IsoCode.GetHashCode() : 0) * 397) ^
                    (Name != null ? Name.GetHashCode() : 0);
            }
        }
    }
}
