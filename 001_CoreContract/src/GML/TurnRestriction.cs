/*
 * Serializable record of a turn restriction: the link and node ids it involves, its permitted
 * status, exception and other-links text, and a map point.
 */
using System;
using System.Windows;
using Core.Contract.Interfaces;
using Core.Contract.Sector;

namespace Core.Contract.GML
{
    [Serializable]
    public class TurnRestriction:GMLBase
    {

		public int LinkFromId { get; set; }
		public int LinkToId { get; set; }
		public int FromNodeId { get; set; }
		public int AtNodeId { get; set; }
		public int ToNodeId { get; set; }

		public string PermittedStatus { get; set; }
		public string Exception { get; set; }
		public string OtherLinks { get; set; }

		public Point XYCoord { get; set; }	

	}
}
