/*
 * Extends the service record with two free-text fields that use the same change-only notification,
 * and gives it a display string built from its number and operator id. A second small class
 * carries a single destination header id with no notification.
 */
using System;
using Core.Contract.Interfaces.Spitfire;

namespace Core.Contract.Spitfire
{
    public class DRTServiceContract : ServiceBaseContract
    {
        #region Propertie

        public string RestrictionsOfUse
        {
            get { return this._restrictionsOfUse; }
            set
            {
                // The ordinal check means a case-only edit still notifies.
                if (string.Equals(this._restrictionsOfUse, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._restrictionsOfUse = value;
                this.RaisePropertyChanged("RestrictionsOfUse");
            }
        }

        public string BookingInformation
        {
            get { return this._bookingInformation; }
            set
            {
                if (string.Equals(this._bookingInformation, value, StringComparison.Ordinal))
                {
                    return;
                }
                this._bookingInformation = value;
                this.RaisePropertyChanged("BookingInformation");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Concatenation turns a null part into an empty string, so Number "12" with OperatorId
        /// "OP1" gives "12-OP1", and both null give "-".
        /// </summary>
        public override string ToString()
        {
            return Number + "-" + OperatorId;
        }

        #endregion

        private string _restrictionsOfUse;

        private string _bookingInformation;
    }
    
    
    /// <summary>
    /// A plain holder with an auto-property; changes to it raise no events.
    /// </summary>
    public class GetContourPointsParam
    {
        public GetContourPointsParam()
        {

        }

        public int DestinationHeaderId { get; set; }
    }
}
