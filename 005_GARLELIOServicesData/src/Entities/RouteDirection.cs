/*
 * Holds a named direction within one public transport network, keyed per network, together with
 * the route headers that run in it; the header list starts empty.
 */
using System.Collections.Generic;
using Core.Common.Extensions;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
	public class RouteDirection : IDataTableModel
	{
		public RouteDirection()
		{
			this.RouteHeaders = new List<RouteHeader>();
		}
        public int PTNetworkId { get; set; }
        public int RouteDirectionId { get; set; }
        public string Name { get; set; }
		public virtual PTNetwork PTNetwork { get; set; }
		public virtual ICollection<RouteHeader> RouteHeaders { get; set; }
	}
}
