/*
 * Route record holding instruction text and type, a classification and exception text, plus the
 * directed links it applies to. The link list starts empty.
 */
using System;
using System.Collections.Generic;

namespace Core.Contract.GML
{
    [Serializable()]
    public class RoadRouteInformation : GMLBase
    {
        public RoadRouteInformation()
        {
            DirectedLinks = new List<DirectedLink>();
        }

        public string Instruction { get; set; }
        public Common.Enumerations.InstructionType InstructionType { get; set; }
        public string Classification { get; set; }
        public string Exception { get; set; }
        public List<DirectedLink> DirectedLinks { get; set; }
    }
}
