/*
 * Event data handing a GeocoderArgs, with its table and settings, to completion listeners.
 */
using System;

namespace Core.Contract.IGeoCoder
{
    public class GeocoderCompletedArgs : EventArgs
    {
        public GeocoderArgs GeocoderResult { get; set; }
        public GeocoderCompletedArgs(GeocoderArgs result)
        {
            GeocoderResult = result;
        }
    }
}
