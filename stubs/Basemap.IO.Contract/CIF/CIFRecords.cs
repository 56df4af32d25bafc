// Replacement for the Basemap.IO library, written for this project from its callers and the ATCO-CIF record layouts.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Basemap.IO.Contract.CIF
{
    /// <summary>Route direction of a journey header: O outbound, I inbound.</summary>
    public enum CIFDirection
    {
        Empty,
        O,
        I
    }

    /// <summary>Bank holiday running of a journey: A also on bank holidays, B only on them, X not on them.</summary>
    public enum CIFBankHolidayType
    {
        Empty,
        A,
        B,
        X
    }

    /// <summary>Activity at an intermediate stop (B, P, S, N).</summary>
    public enum CIFActivity
    {
        CBoth,
        CPickUpOnly,
        CSetDownOnly,
        CNeither
    }

    /// <summary>Timing point indicator: T1 a timing point, T0 not.</summary>
    public enum CIFTimingPointIndicator
    {
        CODBTimingPoint,
        CODBNoTimingToDisplay
    }

    /// <summary>Fare stage indicator: F1 a fare stage, F0 not.</summary>
    public enum CIFFareStageIndicator
    {
        StageAtLine,
        NoStageAtLine
    }

    /// <summary>One fixed-width record of an ATCO-CIF file.</summary>
    public abstract class CIFLine
    {
        /// <summary>"hhmm" (or "yyyyMMdd", "yyyyMMddHHmmss") as a date-time; hours past 23 run into the next day.</summary>
        public static DateTime StringToDateTime(string value)
        {
            value = value.Trim();
            if (value.Length == 4)
            {
                var minutes = int.Parse(value.Substring(0, 2), CultureInfo.InvariantCulture) * 60 + int.Parse(value.Substring(2, 2), CultureInfo.InvariantCulture);
                return DateTime.MinValue.AddMinutes(minutes);
            }

            return DateTime.ParseExact(value, value.Length == 8 ? "yyyyMMdd" : "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>The record as text.</summary>
        public abstract override string ToString();

        /// <summary>Left-aligned text cut or padded to a width.</summary>
        protected static string Field(string value, int width)
        {
            value = value ?? string.Empty;
            return value.Length > width ? value.Substring(0, width) : value.PadRight(width);
        }

        /// <summary>A time as hhmm, counting hours past midnight of the day it belongs to.</summary>
        protected static string Time(DateTime time)
        {
            var span = time - DateTime.MinValue;
            return ((int)span.TotalHours).ToString("00", CultureInfo.InvariantCulture) + span.Minutes.ToString("00", CultureInfo.InvariantCulture);
        }

        protected static string Code(CIFTimingPointIndicator timing) => timing == CIFTimingPointIndicator.CODBTimingPoint ? "T1" : "T0";

        protected static string Code(CIFFareStageIndicator fareStage) => fareStage == CIFFareStageIndicator.StageAtLine ? "F1" : "F0";
    }

    /// <summary>File header: ATCO-CIF, version, originator, source product, production date and time.</summary>
    public class ATCOLine : CIFLine
    {
        public ATCOLine(string fileType, string majorVersion, string minorVersion, string fileOriginator, string sourceProduct, DateTime productionTime, string productionDate)
        {
            FileType = fileType;
            MajorVersion = string.IsNullOrEmpty(majorVersion) ? "05" : majorVersion;
            MinorVersion = string.IsNullOrEmpty(minorVersion) ? "00" : minorVersion;
            FileOriginator = fileOriginator;
            SourceProduct = sourceProduct;
            ProductionTime = productionTime;
            ProductionDate = productionDate;
        }

        /// <summary>The caller's name for the kind of file; the record itself always starts with ATCO-CIF.</summary>
        public string FileType { get; }
        public string MajorVersion { get; }
        public string MinorVersion { get; }
        public string FileOriginator { get; }
        public string SourceProduct { get; }
        public DateTime ProductionTime { get; }
        public string ProductionDate { get; }

        public override string ToString()
        {
            var date = string.IsNullOrEmpty(ProductionDate) ? ProductionTime.ToString("yyyyMMdd", CultureInfo.InvariantCulture) : ProductionDate;
            return "ATCO-CIF" + Field(MajorVersion, 2) + Field(MinorVersion, 2) + Field(FileOriginator, 32) + Field(SourceProduct, 16)
                + Field(date, 8) + ProductionTime.ToString("HHmmss", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>QS journey header.</summary>
    public class QSLine : CIFLine
    {
        public QSLine(char transmodel, string nationalOperatorCode, string lineName, string startDate, string endDate,
            bool monFriRun, bool tueFriRun, bool wedFriRun, bool thuFriRun, bool friFriRun, bool satFriRun, bool sunFriRun,
            string natOpPermitNumber, CIFBankHolidayType bankHoliday, string trip_Id, string routeSection, string VehicleType,
            string regionalOpCode, CIFDirection direction)
        {
            TransactionType = transmodel;
            OperatorCode = string.IsNullOrEmpty(nationalOperatorCode) ? regionalOpCode : nationalOperatorCode;
            RouteNumber = lineName;
            StartDate = startDate;
            EndDate = endDate;
            Days = new[] { monFriRun, tueFriRun, wedFriRun, thuFriRun, friFriRun, satFriRun, sunFriRun };
            RegistrationNumber = natOpPermitNumber;
            BankHoliday = bankHoliday;
            UniqueJourneyIdentifier = trip_Id;
            RunningBoard = routeSection;
            this.VehicleType = VehicleType;
            Direction = direction;
        }

        public char TransactionType { get; }
        public string OperatorCode { get; }
        public string RouteNumber { get; }
        public string StartDate { get; }
        public string EndDate { get; }
        /// <summary>Monday to Sunday.</summary>
        public bool[] Days { get; }
        public string RegistrationNumber { get; }
        public CIFBankHolidayType BankHoliday { get; }
        /// <summary>Unique within the operator; MakeUniqueIds may replace it.</summary>
        public string UniqueJourneyIdentifier { get; set; }
        public string RunningBoard { get; }
        public string VehicleType { get; }
        public CIFDirection Direction { get; }

        public override string ToString()
        {
            var days = string.Concat(Array.ConvertAll(Days, d => d ? "1" : "0"));
            return "QS" + TransactionType + Field(OperatorCode, 4) + Field(UniqueJourneyIdentifier, 6) + Field(StartDate, 8) + Field(EndDate, 8)
                + days + " " + (BankHoliday == CIFBankHolidayType.Empty ? " " : BankHoliday.ToString()) + Field(RouteNumber, 4)
                + Field(RunningBoard, 6) + Field(VehicleType, 8) + Field(RegistrationNumber, 8) + (Direction == CIFDirection.Empty ? " " : Direction.ToString());
        }
    }

    /// <summary>QO journey origin: location, departure, bay, timing point, fare stage.</summary>
    public class QOLine : CIFLine
    {
        public QOLine(string location, DateTime departureTime, string bayNumber, CIFTimingPointIndicator timingPoint, CIFFareStageIndicator fareStage)
        {
            Location = location;
            DepartureTime = departureTime;
            BayNumber = bayNumber;
            TimingPoint = timingPoint;
            FareStage = fareStage;
        }

        public string Location { get; }
        public DateTime DepartureTime { get; }
        public string BayNumber { get; }
        public CIFTimingPointIndicator TimingPoint { get; }
        public CIFFareStageIndicator FareStage { get; }

        public override string ToString() => "QO" + Field(Location, 12) + Time(DepartureTime) + Field(BayNumber, 3) + Code(TimingPoint) + Code(FareStage);
    }

    /// <summary>QI intermediate stop: location, arrival, departure, activity, bay, timing point, fare stage.</summary>
    public class QILine : CIFLine
    {
        public QILine(string location, DateTime arrivalTime, DateTime departureTime, CIFActivity activity, string bayNumber,
            CIFTimingPointIndicator timingPoint, CIFFareStageIndicator fareStage)
        {
            Location = location;
            ArrivalTime = arrivalTime;
            DepartureTime = departureTime;
            Activity = activity;
            BayNumber = bayNumber;
            TimingPoint = timingPoint;
            FareStage = fareStage;
        }

        public string Location { get; }
        public DateTime ArrivalTime { get; }
        public DateTime DepartureTime { get; }
        public CIFActivity Activity { get; }
        public string BayNumber { get; }
        public CIFTimingPointIndicator TimingPoint { get; }
        public CIFFareStageIndicator FareStage { get; }

        public override string ToString() => "QI" + Field(Location, 12) + Time(ArrivalTime) + Time(DepartureTime) + "BPSN"[(int)Activity]
            + Field(BayNumber, 3) + Code(TimingPoint) + Code(FareStage);
    }

    /// <summary>QT journey destination: location, arrival, bay, timing point, fare stage.</summary>
    public class QTLine : CIFLine
    {
        public QTLine(string location, DateTime arrivalTime, string bayNumber, CIFTimingPointIndicator timingPoint, CIFFareStageIndicator fareStage)
        {
            Location = location;
            ArrivalTime = arrivalTime;
            BayNumber = bayNumber;
            TimingPoint = timingPoint;
            FareStage = fareStage;
        }

        public string Location { get; }
        public DateTime ArrivalTime { get; }
        public string BayNumber { get; }
        public CIFTimingPointIndicator TimingPoint { get; }
        public CIFFareStageIndicator FareStage { get; }

        public override string ToString() => "QT" + Field(Location, 12) + Time(ArrivalTime) + Field(BayNumber, 3) + Code(TimingPoint) + Code(FareStage);
    }

    /// <summary>A location: its QL record (name) and QB record (grid reference, district, town).</summary>
    public class QLGroup
    {
        public QLGroup(string location, string gazetteerCode, string pointType, string fullLocation, string nationalGazetteerId,
            double easting, double northing, string districtName, string townName)
        {
            Location = location;
            GazetteerCode = gazetteerCode;
            PointType = pointType;
            FullLocation = fullLocation;
            NationalGazetteerId = nationalGazetteerId;
            Easting = easting;
            Northing = northing;
            DistrictName = districtName;
            TownName = townName;
        }

        public string Location { get; }
        public string GazetteerCode { get; }
        public string PointType { get; }
        public string FullLocation { get; }
        public string NationalGazetteerId { get; }
        public double Easting { get; }
        public double Northing { get; }
        public string DistrictName { get; }
        public string TownName { get; }

        public string QLRecord => "QLN" + Pad(Location, 12) + Pad(FullLocation, 48) + Pad(GazetteerCode, 1) + Pad(PointType, 1) + Pad(NationalGazetteerId, 8);

        public string QBRecord => "QBN" + Pad(Location, 12) + Grid(Easting) + Grid(Northing) + Pad(DistrictName, 24) + Pad(TownName, 24);

        private static string Pad(string value, int width) => (value ?? string.Empty).Length > width ? value.Substring(0, width) : (value ?? string.Empty).PadRight(width);

        private static string Grid(double metres) => Math.Round(metres).ToString("00000000", CultureInfo.InvariantCulture);
    }

    /// <summary>A journey: its QS header and its QO, QI and QT stop records in order.</summary>
    public class QsVehicleJourney
    {
        public int Id { get; set; }
        public QSLine Header { get; set; }
        public List<CIFLine> Lines { get; } = new List<CIFLine>();

        public void AddLine(CIFLine line)
        {
            Lines.Add(line);
        }
    }
}
