using Core.Common.Enum;
using Spitfire.Contract;
using System;
using System.Linq;

namespace Core.Contract.Spitfire
{
    /// <summary>
    /// This class is a container for the data to be sent for autogenerting tripTimes
    /// </summary>
    public class AutoGenerateTripTimesParamaters
    {
        /// <summary>
        /// Start date for counting Auto generated trips
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// End date for validity period
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Days of operation for auto generation days
        /// </summary>
        public DaysEnum DayOfOperation { get; set; }

        /// <summary>
        /// This property is auto generated property depends on days of operation for auto generation days
        /// It could be consist of original character of day and using '_' to fill the unvalid days of week 
        /// There is no setter, so it is a ReadOnly property
        /// </summary>
        public string DayOfOperationReadOnly
        {
            // Letters follow the declaration order of DaysEnum, skipping none, so reordering the
            // enum changes this string.
            get
            {
                //Convert DaysOfOperation that is formatted as a Enum into a string, using a '_' to show that day is not selected, 
                //e.g. if user check Monday, Tuesday and skip Wednesday, you will get a string that looks like this: "MT___"
                char nonExistChar = '_';

                // Each selected day gives the first character of its enum name, so two days
                // sharing an initial give the same letter. With Monday and Wednesday set over five
                // days the result is "M_W__".
                var days = Enum.GetValues(typeof(DaysEnum)).Cast<DaysEnum>().Where(s => s != DaysEnum.none).Select(s => DayOfOperation.HasFlag(s) ? s.ToString()[0] : nonExistChar);
                return string.Join("", days);
            }
        }

        /// <summary>
        /// This property indicates the start time of run and bus is effecting driving on it during Auto generating tripTimes 
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// This property indicates the waiting period on the first stop of each route and it is set by developer or user.
        /// It is optional.
        /// </summary>
        public int TimeAtStop { get; set; }

        /// <summary>
        /// This property indicates the speed of bus on the route in km/hour
        /// </summary>
        public Pair<SpeedColumn, string> SelectedSpeed { get; set; }

        /// <summary>
        /// This property indicates threshould for speed used between each two points
        /// </summary>
        public int DefaultSpeed { get; set; } = 40;

        /// <summary>
        /// TripHeader that contains all property for Expected headersign on the route (TripHeader)
        /// </summary>
        public TripHeaderModel TripHeader { get; set; }

        /// <summary>
        /// RouteHeader that contains all property for CostumerId and TisLot for auto generate new TripHeader
        /// </summary>
        public RouteHeaderContract RouteHeader { get; set; }

        /// <summary>
        /// this property brings a variance of the roadnetwork to the possible use of using the roadnetwork in calculating strop times
        /// </summary>
        public bool UseRoadNetwork { get; set; }

        /// <summary>
        /// Multiplier applied when the road network is used; the default 1.2 stretches a 10 km
        /// distance to 12 km.
        /// </summary>
        public double RoadVarianceFactor { get; set; } = 1.2;
    }
}
