/*
 * Holds the on-board facility set for one trip as text fields, plus the trip and network ids that
 * link it; change notification is inherited from ObservableObject. Every setter compares first and
 * calls OnPropertyChanged only when the value really changes. Strings compare ordinally, so an
 * edit that only changes letter case still counts. TripHeaderId points at the owning trip, and
 * TripHeaderModel stores this set's key in its own TripHeaderServiceFacilitySetId, so the two can
 * be matched in either direction.
 */
using PointMap.Wpf;
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace Core.Contract.Spitfire
{
	public class TripHeaderServiceFacilitySetContract : ObservableObject
	{
		private int _tripHeaderServiceFacilitySetId;
		/// <summary>
		/// Key of this facility set; a TripHeaderModel refers back to it through its
		/// TripHeaderServiceFacilitySetId.
		/// </summary>
		public int TripHeaderServiceFacilitySetId
		{
			get { return _tripHeaderServiceFacilitySetId; }
			set
			{
				if (_tripHeaderServiceFacilitySetId == value)
					return;
				_tripHeaderServiceFacilitySetId = value;

				OnPropertyChanged(ci.TripHeaderServiceFacilitySetId);
			}
		}

		private int _tripHeaderId;
		public int TripHeaderId
		{
			get { return _tripHeaderId; }
			set
			{
				if (_tripHeaderId == value)
					return;
				_tripHeaderId = value;

				OnPropertyChanged(ci.TripHeaderId);
			}
		}

		private string _cateringFacilityList;
		/// <summary>
		/// Each facility list is kept as a single unparsed string. Two nulls count as equal, but
		/// null against an empty string counts as a change and raises an event.
		/// </summary>
		public string CateringFacilityList
		{
			get { return _cateringFacilityList; }
			set
			{
				if (string.Equals(_cateringFacilityList, value, StringComparison.Ordinal))
					return;
				_cateringFacilityList = value;
				OnPropertyChanged(ci.CateringFacilityList);
			}
		}

		private string _fareClasses;
		/// <summary>
		/// FareClasses follows the same rule as the facility lists: the text is stored and passed
		/// on exactly as given.
		/// </summary>
		public string FareClasses
		{
			get { return _fareClasses; }
			set
			{
				if (string.Equals(_fareClasses, value, StringComparison.Ordinal))
					return;
				_fareClasses = value;
				OnPropertyChanged(ci.FareClasses);
			}
		}

		private string _nuisanceFacilityList;
		public string NuisanceFacilityList
		{
			get { return _nuisanceFacilityList; }
			set
			{
				if (string.Equals(_nuisanceFacilityList, value, StringComparison.Ordinal))
					return;
				_nuisanceFacilityList = value;
				OnPropertyChanged(ci.NuisanceFacilityList);
			}
		}

		private string _passengerCommsFacilityList;
		public string PassengerCommsFacilityList
		{
			get { return _passengerCommsFacilityList; }
			set
			{
				if (string.Equals(_passengerCommsFacilityList, value, StringComparison.Ordinal))
					return;
				_passengerCommsFacilityList = value;
				OnPropertyChanged(ci.PassengerCommsFacilityList);
			}
		}

		private string _sanitaryFacilityList;
		public string SanitaryFacilityList
		{
			get { return _sanitaryFacilityList; }
			set
			{
				if (string.Equals(_sanitaryFacilityList, value, StringComparison.Ordinal))
					return;
				_sanitaryFacilityList = value;
				OnPropertyChanged(ci.SanitaryFacilityList);
			}
		}

		private string _accommodationFacilityList;
		public string AccommodationFacilityList
		{
			get { return _accommodationFacilityList; }
			set
			{
				if (string.Equals(_accommodationFacilityList, value, StringComparison.Ordinal))
					return;
				_accommodationFacilityList = value;
				OnPropertyChanged(ci.AccommodationFacilityList);
			}
		}

		private string _luggageCarriageFacilityList;
		public string LuggageCarriageFacilityList
		{
			get { return _luggageCarriageFacilityList; }
			set
			{
				if (string.Equals(_luggageCarriageFacilityList, value, StringComparison.Ordinal))
					return;
				_luggageCarriageFacilityList = value;
				OnPropertyChanged(ci.LuggageCarriageFacilityList);
			}
		}

		private string _reservationFacilityList;
		public string ReservationFacilityList
		{
			get { return _reservationFacilityList; }
			set
			{
				if (string.Equals(_reservationFacilityList, value, StringComparison.Ordinal))
					return;
				_reservationFacilityList = value;
				OnPropertyChanged(ci.ReservationFacilityList);
			}
		}
		private int pTNetworkId;
		/// <summary>
		/// The backing field is named pTNetworkId instead of using the underscore prefix of the
		/// others; the setter behaves the same way.
		/// </summary>
		public int PTNetworkId
		{
			get { return pTNetworkId; }
			set
			{
				if (pTNetworkId == value)
					return;
				pTNetworkId = value;
				OnPropertyChanged(ci.PTNetworkId);
			}
		}
	}
}
