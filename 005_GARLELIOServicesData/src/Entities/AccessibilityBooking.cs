/*
 * Entity for a row of dbo.AccessibilityBooking, keyed by Id plus PTNetworkId and linked to one
 * Service through ServiceId. All booking details are kept as strings.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
	public class AccessibilityBooking : IDataTableModel
	{
		public int Id { get; set; }

		public int PTNetworkId { get; set; }

		public string WheelchairBookingRequired { get; set; }

		public string BookingMethod { get; set; }

		public string BookingUrl { get; set; }

		public string Note { get; set; }

		public string TelNationalNumber { get; set; }

		public int ServiceId { get; set; }

		/// <summary>
		/// Foreign entity
		/// </summary>
		public virtual Service Service { get; set; }

	}
}
