/*
 * Builds an in-memory vector source over a road table and, in its constructor, groups the rows by
 * the DescriptiveTerm column into one value filter for each road class that actually occurs. The
 * base constructor has already validated the shape column and stored Data, so the term queries can
 * run against it. Each filter gets a rounded line style whose width ranks the class, from 3 for
 * motorways down to 1 for restricted roads, pedestrian streets and alleys. GetDefaultRoadStyle
 * gives a separate 1.5-wide style.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using ThinkGeo.Core;

using Core.Contract.Params;
using Core.Contract.Sector;
using Core.Contract.Styles;
using LineStyle = Core.Contract.Styles.LineStyle;

namespace Core.Contract.Sources
{
    [Serializable]
    public class GmlVectorSource : InMemoryVectorSource
    {
        #region Fields

        /// <summary>
        /// Road classes are tried in this order, which also sets the order of the sectors added.
        /// The field is not serialised, and a field initialiser does not run on deserialisation, so
        /// a deserialised instance holds null here.
        /// </summary>
        [NonSerialized]
        private readonly List<string> _descriptiveTerms = new List<string>
                                                              {
                                                                  "Motorway", "Trunk Road", "Primary Route", "Local Street", "Minor Road", "Private Road - Restricted Access",
                                                                  "Private Road - Publicly Accessible", "A Road", "B Road", "Pedestrianised Street", "Alley"
                                                              };

        #endregion

        #region Constructors

        public GmlVectorSource(DataTable data, string shapeColumnName, ProjectionArgs projectionArgs)
            :base(data, shapeColumnName, projectionArgs)
        {
            foreach (var term in _descriptiveTerms)
            {
                // DataTable.Select evaluates a filter expression. A term with no matching rows is
                // skipped, so no sector is created for a class that never occurs.
                if(Data.Select(" DescriptiveTerm = '" + term + "'").Any() == false)
                {
                    continue;
                }

                // The same column description, a 50-character string named DescriptiveTerm, is
                // assigned again for each term that matches.
                Column = Sector.Column.Create(new FeatureSourceColumn("DescriptiveTerm", "System.String", 50));
                var vFilter = new ValueFilter(this, term);

                // Every term in the list has a case below, so each filter added to Sectors carries
                // a style.
                switch (term)
                {
                    case "Motorway":
                        vFilter.Style = new LineStyle {LineColor = "#FF0909F2", LineWidth = 3, IsRounded = true};
                        break;
                    case "Trunk Road":
                    case "Primary Route":
                    case "A Road":
                        vFilter.Style = new LineStyle {LineColor = "#FFF20B09", LineWidth = 2, IsRounded = true};
                        break;
                    case "B Road":
                        vFilter.Style = new LineStyle {LineColor = "#FF2FA709", LineWidth = 2, IsRounded = true};
                        break;
                    case "Local Street":
                    case "Minor Road":
                    case "Private Road - Publicly Accessible":
                        vFilter.Style = new LineStyle {LineColor = "#FFCBCBCB", LineWidth = 1.5f, IsRounded = true};
                        break;

                    case "Private Road - Restricted Access":
                    case "Pedestrianised Street":
                    case "Alley":
                        vFilter.Style = new LineStyle {LineColor = "#FF0A0101", LineWidth = 1, IsRounded = true};
                        break;
                    default:
                        break;
                    
                }

                Sectors.Add(vFilter);
            }
        }
 
        #endregion

        #region Methods

        /// <summary>
        /// Returns a new instance on each call, so a caller can change it without affecting other
        /// callers.
        /// </summary>
        public static LineStyle GetDefaultRoadStyle()
        {
            return new LineStyle
                       {
                           LineColor = "#FF851472", LineWidth = 1.5f, IsRounded = true
                       };
        }

        #endregion
    } // end of class GmlVectorSource
} // end of namespace Core.Contract.Sources
