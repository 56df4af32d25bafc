/*
 * Wraps a TimeSpan so XmlSerializer can write it as an ISO 8601 duration string and read it back.
 * Implicit conversions let callers use it as a plain TimeSpan.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Core.Contract.Spitfire
{
    /// <summary>
    /// Serializable time span class.
    /// Converts a TimeSpan into an ISO 8601 format. 
    /// http://msdn.microsoft.com/en-us/library/ms162713.aspx
    /// 
    /// The schema definition item would be defined as:
    /// <xsd:element name="Duration" type="xsd:duration"></xsd:element>
    /// </summary>
    public class XmlTimeSpan
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor; it starts the value at a zero
        /// duration.
        /// </summary>
        public XmlTimeSpan() : this(TimeSpan.Zero) { }

        // Internal value
        private TimeSpan m_internal = TimeSpan.Zero;

        public static implicit operator TimeSpan(XmlTimeSpan input)
        {
            // A null wrapper converts to a zero TimeSpan instead of throwing.
            if (input == null) return TimeSpan.Zero;
            return input.m_internal;
        }

        public TimeSpan ToTimeSpan()
        {
            return m_internal;
        }


        public XmlTimeSpan(TimeSpan input)
        {
            m_internal = input;
        }

        public static implicit operator XmlTimeSpan(TimeSpan input)
        {
            return new XmlTimeSpan(input);
        }

        public void FromTimeSpan(TimeSpan input)
        {
            m_internal = input;
        }

        /// <summary>
        /// XmlText makes the duration the element's text content, so 1 hour 30 minutes is written
        /// as PT1H30M. The setter throws a FormatException on a malformed string.
        /// </summary>
        [XmlText()]
        public string Value
        {
            get
            {
                return XmlConvert.ToString(m_internal);
            }
            set
            {
                m_internal = XmlConvert.ToTimeSpan(value);
            }
        }
    }
}
