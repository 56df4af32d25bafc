using System.Collections.Generic;

namespace Core.Contract.Spitfire.Fares
{
    /// <summary>A stop of a route as shown in the fare table.</summary>
    public class FareStopModel
    {
        public int StopId { get; set; }
        public string StopName { get; set; }
    }

    /// <summary>
    /// One row of the fare table: a boarding stop of a user ticket and the prices to each later
    /// stop of the route.
    /// </summary>
    public class FareHeaderModel
    {
        public int UserTicketId { get; set; }
        public int ColumnIndex { get; set; }
        public FareStopModel Stop { get; set; }
        public List<FareValueModel> FareValues { get; set; }
    }

    /// <summary>The price from the row's stop to this stop; null when there is none.</summary>
    public class FareValueModel
    {
        public FareHeaderModel FareHeaderModel { get; set; }
        public FareStopModel Stop { get; set; }
        public float? Price { get; set; }
    }

    /// <summary>A user ticket of a route.</summary>
    public class UserTicketModel : IFareBase
    {
        public int UserTicketId { get; set; }
        public int PTNetworkId { get; set; }
        public int RouteHeaderId { get; set; }
        public string Name { get; set; }
        public string UserProfile { get; set; }
        public string SalesOfferPackage { get; set; }
    }

    /// <summary>A pass of a route: travel for a duration at one price.</summary>
    public class FarePassModel : IFareBase
    {
        public int FaresPassId { get; set; }
        public int PTNetworkId { get; set; }
        public int RouteHeaderId { get; set; }
        public string Name { get; set; }
        public string UserProfile { get; set; }
        public string SalesOfferPackage { get; set; }
        public string Duration { get; set; }
        public float Price { get; set; }
    }
}
