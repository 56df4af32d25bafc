/*
 * Base record giving every road-network item a TOID string identifier.
 */
using System;

namespace Core.Contract.GML
{
    [Serializable()]
    public class GMLBase
    {
        public string TOID { get; set; }
        public GMLBase()
        {
        }
    }
}
