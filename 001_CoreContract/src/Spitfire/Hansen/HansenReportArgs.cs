/*
 * Holds the options for one Hansen report as a bindable object and keeps a derived deterrence
 * score in step with them. Each setter stores its value only when it differs, raises
 * PropertyChanged through the MvvmLight base class, and for the selection properties then calls
 * UpdateHansenScore. That method clears the score and looks up a new value in the
 * HansenCalculationSettings given to the constructor. The travel reason picks the table and the
 * calculate-by dimension picks the field; depending on the reason, the age range or the zero-car
 * flag picks a sub-table. Output type and CSV path are stored and notified but never feed the
 * score.
 */
using System;
using Core.Common.Enumerations;
using GalaSoft.MvvmLight;

namespace Core.Contract.Spitfire.Hansen
{
    /// <summary>
    /// The score is both an input and an output. A caller may set HansenDeterrenceScore directly,
    /// but that value lasts only until the next change to the reason, calculate-by, gender, age
    /// range, travel mode, area type or zero-car flag, because each of those setters reruns the
    /// lookup and overwrites it.
    /// </summary>
    public class HansenReportArgs : ObservableObject
    {
        /// <summary>
        /// Chooses which dimension picks the score field: Gender, AreaType or TravelMode. The
        /// lookup compares it with each of these three in turn, so a value other than these leaves
        /// the score null.
        /// </summary>
        private HansenCalculateBy _hansenCalculateBy;
        /// <summary>
        /// Nullable so that null can mean no score was found. It starts null and stays null after
        /// construction, because the constructor runs no lookup; it gets a value only once a
        /// selection setter sees a changed value.
        /// </summary>
        private float? _hansenDeterrenceScore;
        /// <summary>
        /// Read only for ToLocalCentres and ToHealthcare, where true switches the lookup from the
        /// All sub-table to the ZeroCarHouse sub-table. For ToWork and ToLearning it does not
        /// affect the result, though changing it still reruns the lookup.
        /// </summary>
        private bool _zeroCarHousehold;
        /// <summary>
        /// Read only when HansenCalculateBy is AreaType; its value is kept while another dimension
        /// is active and is used again when AreaType is chosen.
        /// </summary>
        private HansenAreaType _hansenAreaType;
        /// <summary>
        /// Read only when HansenCalculateBy is TravelMode; otherwise it is kept but ignored.
        /// </summary>
        private HansenTravelMode _hansenTravelMode;
        /// <summary>
        /// Read only when HansenCalculateBy is Gender; otherwise it is kept but ignored.
        /// </summary>
        private HansenGender _hansenGender;
        /// <summary>
        /// Read only for ToLearning, where it selects the sub-table (FiveToTen, TenToFifteen,
        /// FiveToFifteen or SixteenToNineteen). The other three reasons never read it.
        /// </summary>
        private HansenAgeRange _hansenAgeRange;
        /// <summary>
        /// Selects the settings table. A value matching none of the four reason blocks in the
        /// lookup leaves the score null.
        /// </summary>
        private HansenTravelReason _hansenTravelReason;
        /// <summary>
        /// Not read by the lookup: changing it raises PropertyChanged but never recomputes the
        /// score.
        /// </summary>
        private HansenOutputType _hansenOutputType;
        /// <summary>
        /// Not read by the lookup either; it is stored and notified only.
        /// </summary>
        private string _csvOutputPath;

        /// <summary>
        /// Source of every score value. It is read afresh on each recompute rather than copied at
        /// construction, so the score reflects this settings object as it stands at the last
        /// selection change. The constructor stores it without a check, and the lookup dereferences
        /// it whenever a reason and dimension match, so it must be non-null before such a setter
        /// call.
        /// </summary>
        private readonly HansenCalculationSettings _hansenCalculationSettings;

        /// <summary>
        /// Only stores the settings. All selection fields start at their enum defaults and the
        /// score starts at null, and nothing is computed until a setter sees a changed value.
        /// </summary>
        public HansenReportArgs(HansenCalculationSettings hansenCalculationSettings)
        {
            this._hansenCalculationSettings = hansenCalculationSettings;
        }

        /// <summary>
        /// Public in both directions. The setter uses lifted nullable equality, so null to null is
        /// a no-op, while null to a number, or one number to another, stores and notifies.
        /// </summary>
        public float? HansenDeterrenceScore
        {
            get
            {
                return _hansenDeterrenceScore;
            }
            set
            {
                // When the score is already null, the clearing step at the start of
                // UpdateHansenScore stops here and raises nothing. When a lookup returns the same
                // number as before, the clear still raises one event carrying null and the lookup
                // raises another carrying the number.
                if (HansenDeterrenceScore == value) return;
                _hansenDeterrenceScore = value;
                // The lambda form lets the MvvmLight base take the property name from the
                // expression, so renaming the property keeps the notification name in step.
                RaisePropertyChanged(() => HansenDeterrenceScore);
            }
        }

        public bool ZeroCarHousehold
        {
            get
            {
                return _zeroCarHousehold;
            }
            set
            {
                // Returning before the recompute means that assigning the same flag twice neither
                // clears the score nor raises any event.
                if (_zeroCarHousehold == value) return;
                _zeroCarHousehold = value;
                RaisePropertyChanged(() => ZeroCarHousehold);
                // Runs after the notification, so a PropertyChanged handler for ZeroCarHousehold
                // that reads HansenDeterrenceScore still sees the old score. The new score arrives
                // in its own PropertyChanged events raised from inside the lookup.
                UpdateHansenScore();
            }
        }

        /// <summary>
        /// Switches which of the three dimension blocks runs inside the chosen reason. The unused
        /// dimensions keep their stored values and come back into play when this is switched back.
        /// </summary>
        public HansenCalculateBy HansenCalculateBy
        {
            get
            {
                return _hansenCalculateBy;
            }
            set
            {
                if (_hansenCalculateBy == value) return;
                _hansenCalculateBy = value;
                RaisePropertyChanged(() => HansenCalculateBy);
                // The field is already assigned when UpdateHansenScore runs, so the lookup reads
                // the new dimension through the property. The other selection setters keep the
                // same order.
                UpdateHansenScore();
            }
        }

        /// <summary>
        /// Picks one of the four tables (ToWork, ToLearning, ToLocalCentres or ToHealthcare). Each
        /// reason block in the lookup is a separate if on this value, so at most one runs.
        /// </summary>
        public HansenTravelReason HansenTravelReason
        {
            get
            {
                return _hansenTravelReason;
            }
            set
            {
                if (_hansenTravelReason == value) return;
                _hansenTravelReason = value;
                RaisePropertyChanged(() => HansenTravelReason);
                UpdateHansenScore();
            }
        }

        /// <summary>
        /// Feeds the score only under ToLearning. Under any other reason, changing it still
        /// triggers a recompute, which reads the same table entry as before.
        /// </summary>
        public HansenAgeRange HansenAgeRange
        {
            get
            {
                return _hansenAgeRange;
            }
            set
            {
                if (_hansenAgeRange == value) return;
                _hansenAgeRange = value;
                RaisePropertyChanged(() => HansenAgeRange);
                UpdateHansenScore();
            }
        }

        /// <summary>
        /// Used when HansenCalculateBy is Gender. The All, Male and Female values map to the fields
        /// of the same names in the chosen sub-table.
        /// </summary>
        public HansenGender HansenGender
        {
            get
            {
                return _hansenGender;
            }
            set
            {
                if (_hansenGender == value) return;
                _hansenGender = value;
                RaisePropertyChanged(() => HansenGender);
                UpdateHansenScore();
            }
        }

        /// <summary>
        /// Used when HansenCalculateBy is TravelMode. Bus, LightRail, Rail and Taxi map to the
        /// fields of the same names; a value without a case leaves the score null.
        /// </summary>
        public HansenTravelMode HansenTravelMode
        {
            get
            {
                return _hansenTravelMode;
            }
            set
            {
                if (_hansenTravelMode == value) return;
                _hansenTravelMode = value;
                RaisePropertyChanged(() => HansenTravelMode);
                UpdateHansenScore();
            }
        }

        /// <summary>
        /// Used when HansenCalculateBy is AreaType. The five area values InnerLondon, OuterLondon,
        /// Metropolitan, UrbanOver25k and UrbanUnder25k map to fields of the same names.
        /// </summary>
        public HansenAreaType HansenAreaType
        {
            get
            {
                return _hansenAreaType;
            }
            set
            {
                if (_hansenAreaType == value) return;
                _hansenAreaType = value;
                RaisePropertyChanged(() => HansenAreaType);
                UpdateHansenScore();
            }
        }

        /// <summary>
        /// Stored and notified only. It does not call UpdateHansenScore, so switching the output
        /// type keeps the current score.
        /// </summary>
        public HansenOutputType HansenOutputType
        {
            get
            {
                return _hansenOutputType;
            }
            set
            {
                if (_hansenOutputType == value) return;
                _hansenOutputType = value;
                RaisePropertyChanged(() => HansenOutputType);
            }
        }

        public string CsvOutputPath
        {
            get
            {
                return _csvOutputPath;
            }
            set
            {
                // Ordinal comparison is exact by character, so "a.csv" to "A.csv" counts as a
                // change and notifies. Two nulls compare equal and return early, while null and an
                // empty string count as different.
                if (String.Equals(_csvOutputPath, value, StringComparison.Ordinal)) return;
                _csvOutputPath = value;
                RaisePropertyChanged(() => CsvOutputPath);
            }
        }

        /// <summary>
        /// Recomputes the score from the current selections in three steps: clear it to null, enter
        /// the block for the current reason, then enter the block for the current dimension and
        /// read one settings field. Every assignment goes through the public setter, so listeners
        /// normally see a null notification followed by the new value. The first event is skipped
        /// when the score was already null, and the second is absent when nothing matches. A
        /// combination with no matching case keeps the null from the first step.
        /// </summary>
        private void UpdateHansenScore()
        {
            // Clearing first makes an unmatched combination report null instead of keeping the
            // previous selection's number. If a selection falls through every case below, the
            // stale score does not survive the change.
            HansenDeterrenceScore = null;

            //ToWork
            if (HansenTravelReason == HansenTravelReason.ToWork)
            {
                // Work trips use only the All sub-table of ToWork; neither the age range nor the
                // zero-car flag is read here. Example: the Gender dimension with HansenGender.Male
                // reads ToWork.All.Male, whatever the age range holds.
                if (HansenCalculateBy == HansenCalculateBy.Gender)
                {
                    switch (HansenGender)
                    {
                        case HansenGender.All:
                            HansenDeterrenceScore = _hansenCalculationSettings.ToWork.All.All;
                            break;
                        case HansenGender.Male:
                            HansenDeterrenceScore = _hansenCalculationSettings.ToWork.All.Male;
                            break;
                        case HansenGender.Female:
                            HansenDeterrenceScore = _hansenCalculationSettings.ToWork.All.Female;
                            break;
                    }
                }
                // Area-type lookup for work trips: each of the five area values reads the field of
                // the same name in ToWork.All.
                if (HansenCalculateBy == HansenCalculateBy.AreaType)
                {
                    switch (HansenAreaType)
                    {
                        case HansenAreaType.InnerLondon:
                            HansenDeterrenceScore = _hansenCalculationSettings.ToWork.All.InnerLondon;
                            break;
                        case HansenAreaType.OuterLondon:
                            HansenDeterrenceScore = _hansenCalculationSettings.ToWork.All.OuterLondon;
                            break;
                        case HansenAreaType.Metropolitan:
                            HansenDeterrenceScore = _hansenCalculationSettings.ToWork.All.Metropolitan;
                            break;
                        case HansenAreaType.UrbanOver25k:
                            HansenDeterrenceScore = _hansenCalculationSettings.ToWork.All.UrbanOver25k;
                            break;
                        case HansenAreaType.UrbanUnder25k:
                            HansenDeterrenceScore = _hansenCalculationSettings.ToWork.All.UrbanUnder25k;
                            break;
                    }
                }
                // Travel-mode lookup for work trips: each mode reads the field of the same name in
                // ToWork.All.
                if (HansenCalculateBy == HansenCalculateBy.TravelMode)
                {
                    switch (HansenTravelMode)
                    {
                        case HansenTravelMode.Bus:
                            HansenDeterrenceScore = _hansenCalculationSettings.ToWork.All.Bus;
                            break;
                        case HansenTravelMode.LightRail:
                            HansenDeterrenceScore = _hansenCalculationSettings.ToWork.All.LightRail;
                            break;
                        case HansenTravelMode.Rail:
                            HansenDeterrenceScore = _hansenCalculationSettings.ToWork.All.Rail;
                            break;
                        case HansenTravelMode.Taxi:
                            HansenDeterrenceScore = _hansenCalculationSettings.ToWork.All.Taxi;
                            break;
                    }
                }
            }

            //ToLearning
            if (HansenTravelReason == HansenTravelReason.ToLearning)
            {
                // For learning trips the outer switch is on the dimension value and the inner
                // switch is on the age range. The age range picks the ToLearning sub-table and the
                // outer value names the field. Example: Female with TenToFifteen reads
                // ToLearning.TenToFifteen.Female. ZeroCarHousehold is not read anywhere in this
                // block.
                if (HansenCalculateBy == HansenCalculateBy.Gender)
                {
                    switch (HansenGender)
                    {
                        case HansenGender.All:
                            // An age range with no case here matches nothing, and the score keeps
                            // the null set at the start of the method.
                            switch (HansenAgeRange)
                            {
                                case HansenAgeRange.FiveToTen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToTen.All;
                                    break;
                                case HansenAgeRange.TenToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.TenToFifteen.All;
                                    break;
                                case HansenAgeRange.FiveToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToFifteen.All;
                                    break;
                                case HansenAgeRange.SixteenToNineteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.SixteenToNineteen.All;
                                    break;
                            }
                            break;
                        case HansenGender.Male:
                            switch (HansenAgeRange)
                            {
                                case HansenAgeRange.FiveToTen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToTen.Male;
                                    break;
                                case HansenAgeRange.TenToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.TenToFifteen.Male;
                                    break;
                                case HansenAgeRange.FiveToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToFifteen.Male;
                                    break;
                                case HansenAgeRange.SixteenToNineteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.SixteenToNineteen.Male;
                                    break;
                            }
                            break;
                        case HansenGender.Female:
                            switch (HansenAgeRange)
                            {
                                case HansenAgeRange.FiveToTen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToTen.Female;
                                    break;
                                case HansenAgeRange.TenToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.TenToFifteen.Female;
                                    break;
                                case HansenAgeRange.FiveToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToFifteen.Female;
                                    break;
                                case HansenAgeRange.SixteenToNineteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.SixteenToNineteen.Female;
                                    break;
                            }
                            break;
                    }
                }

                // The same two-level scheme keyed by area: the age range picks the ToLearning
                // sub-table and the area type picks its field. Example: OuterLondon with
                // SixteenToNineteen reads ToLearning.SixteenToNineteen.OuterLondon.
                if (HansenCalculateBy == HansenCalculateBy.AreaType)
                {

                    switch (HansenAreaType)
                    {
                        case HansenAreaType.InnerLondon:
                            switch (HansenAgeRange)
                            {
                                case HansenAgeRange.FiveToTen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToTen.InnerLondon;
                                    break;
                                case HansenAgeRange.TenToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.TenToFifteen.InnerLondon;
                                    break;
                                case HansenAgeRange.FiveToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToFifteen.InnerLondon;
                                    break;
                                case HansenAgeRange.SixteenToNineteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.SixteenToNineteen.InnerLondon;
                                    break;
                            }
                            break;
                        case HansenAreaType.OuterLondon:
                            switch (HansenAgeRange)
                            {
                                case HansenAgeRange.FiveToTen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToTen.OuterLondon;
                                    break;
                                case HansenAgeRange.TenToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.TenToFifteen.OuterLondon;
                                    break;
                                case HansenAgeRange.FiveToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToFifteen.OuterLondon;
                                    break;
                                case HansenAgeRange.SixteenToNineteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.SixteenToNineteen.OuterLondon;
                                    break;
                            }
                            break;
                        case HansenAreaType.Metropolitan:
                            switch (HansenAgeRange)
                            {
                                case HansenAgeRange.FiveToTen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToTen.Metropolitan;
                                    break;
                                case HansenAgeRange.TenToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.TenToFifteen.Metropolitan;
                                    break;
                                case HansenAgeRange.FiveToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToFifteen.Metropolitan;
                                    break;
                                case HansenAgeRange.SixteenToNineteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.SixteenToNineteen.Metropolitan;
                                    break;
                            }
                            break;
                        case HansenAreaType.UrbanOver25k:
                            switch (HansenAgeRange)
                            {
                                case HansenAgeRange.FiveToTen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToTen.UrbanOver25k;
                                    break;
                                case HansenAgeRange.TenToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.TenToFifteen.UrbanOver25k;
                                    break;
                                case HansenAgeRange.FiveToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToFifteen.UrbanOver25k;
                                    break;
                                case HansenAgeRange.SixteenToNineteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.SixteenToNineteen.UrbanOver25k;
                                    break;
                            }
                            break;
                        case HansenAreaType.UrbanUnder25k:
                            switch (HansenAgeRange)
                            {
                                case HansenAgeRange.FiveToTen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToTen.UrbanUnder25k;
                                    break;
                                case HansenAgeRange.TenToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.TenToFifteen.UrbanUnder25k;
                                    break;
                                case HansenAgeRange.FiveToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToFifteen.UrbanUnder25k;
                                    break;
                                case HansenAgeRange.SixteenToNineteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.SixteenToNineteen.UrbanUnder25k;
                                    break;
                            }
                            break;
                    }
                }
                // Travel-mode version of the learning lookup. Example: Bus with FiveToFifteen
                // reads ToLearning.FiveToFifteen.Bus. FiveToFifteen is read from its own sub-table
                // and is not computed from the FiveToTen and TenToFifteen entries.
                if (HansenCalculateBy == HansenCalculateBy.TravelMode)
                {
                    switch (HansenTravelMode)
                    {
                        case HansenTravelMode.Bus:
                            switch (HansenAgeRange)
                            {
                                case HansenAgeRange.FiveToTen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToTen.Bus;
                                    break;
                                case HansenAgeRange.TenToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.TenToFifteen.Bus;
                                    break;
                                case HansenAgeRange.FiveToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToFifteen.Bus;
                                    break;
                                case HansenAgeRange.SixteenToNineteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.SixteenToNineteen.Bus;
                                    break;
                            }
                            break;
                        case HansenTravelMode.LightRail:
                            switch (HansenAgeRange)
                            {
                                case HansenAgeRange.FiveToTen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToTen.LightRail;
                                    break;
                                case HansenAgeRange.TenToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.TenToFifteen.LightRail;
                                    break;
                                case HansenAgeRange.FiveToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToFifteen.LightRail;
                                    break;
                                case HansenAgeRange.SixteenToNineteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.SixteenToNineteen.LightRail;
                                    break;
                            }
                            break;
                        case HansenTravelMode.Rail:
                            switch (HansenAgeRange)
                            {
                                case HansenAgeRange.FiveToTen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToTen.Rail;
                                    break;
                                case HansenAgeRange.TenToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.TenToFifteen.Rail;
                                    break;
                                case HansenAgeRange.FiveToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToFifteen.Rail;
                                    break;
                                case HansenAgeRange.SixteenToNineteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.SixteenToNineteen.Rail;
                                    break;
                            }
                            break;
                        case HansenTravelMode.Taxi:
                            switch (HansenAgeRange)
                            {
                                case HansenAgeRange.FiveToTen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToTen.Taxi;
                                    break;
                                case HansenAgeRange.TenToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.TenToFifteen.Taxi;
                                    break;
                                case HansenAgeRange.FiveToFifteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.FiveToFifteen.Taxi;
                                    break;
                                case HansenAgeRange.SixteenToNineteen:
                                    HansenDeterrenceScore = _hansenCalculationSettings.ToLearning.SixteenToNineteen.Taxi;
                                    break;
                            }
                            break;
                    }
                }
            }

            //ToLocalCentres
            if (HansenTravelReason == HansenTravelReason.ToLocalCentres)
            {
                // Local-centre trips ignore the age range. Instead the zero-car flag chooses
                // between the ZeroCarHouse and All sub-tables of ToLocalCentres, and the dimension
                // value picks the field inside it. Example: the Gender dimension with
                // HansenGender.All and the flag true reads ToLocalCentres.ZeroCarHouse.All.
                if (HansenCalculateBy == HansenCalculateBy.Gender)
                {
                    switch (HansenGender)
                    {
                        case HansenGender.All:
                            // Two different things are called All here. The field name is the
                            // gender value, while the All in the else branch is the sub-table
                            // chosen when the flag is false, so ToLocalCentres.All.All means both
                            // at once.
                            if(ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.ZeroCarHouse.All;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.All.All;
                            }
                            break;
                        case HansenGender.Male:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.ZeroCarHouse.Male;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.All.Male;
                            }
                            break;
                        case HansenGender.Female:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.ZeroCarHouse.Female;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.All.Female;
                            }
                            break;
                    }
                }

                // Area-type lookup for local centres. Metropolitan reads
                // ToLocalCentres.All.Metropolitan when the flag is false and
                // ToLocalCentres.ZeroCarHouse.Metropolitan when it is true.
                if (HansenCalculateBy == HansenCalculateBy.AreaType)
                {

                    switch (HansenAreaType)
                    {
                        case HansenAreaType.InnerLondon:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.ZeroCarHouse.InnerLondon;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.All.InnerLondon;
                            }
                            break;
                        case HansenAreaType.OuterLondon:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.ZeroCarHouse.OuterLondon;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.All.OuterLondon;
                            }
                            break;
                        case HansenAreaType.Metropolitan:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.ZeroCarHouse.Metropolitan;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.All.Metropolitan;
                            }
                            break;
                        case HansenAreaType.UrbanOver25k:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.ZeroCarHouse.UrbanOver25k;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.All.UrbanOver25k;
                            }
                            break;
                        case HansenAreaType.UrbanUnder25k:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.ZeroCarHouse.UrbanUnder25k;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.All.UrbanUnder25k;
                            }
                            break;
                    }
                }
                // Travel-mode lookup for local centres, with the same flag split. Example: Taxi
                // with the flag true reads ToLocalCentres.ZeroCarHouse.Taxi.
                if (HansenCalculateBy == HansenCalculateBy.TravelMode)
                {
                    switch (HansenTravelMode)
                    {
                        case HansenTravelMode.Bus:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.ZeroCarHouse.Bus;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.All.Bus;
                            }
                            break;
                        case HansenTravelMode.LightRail:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.ZeroCarHouse.LightRail;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.All.LightRail;
                            }
                            break;
                        case HansenTravelMode.Rail:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.ZeroCarHouse.Rail;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.All.Rail;
                            }
                            break;
                        case HansenTravelMode.Taxi:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.ZeroCarHouse.Taxi;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToLocalCentres.All.Taxi;
                            }
                            break;
                    }
                }
            }

            //ToHealthcare
            if (HansenTravelReason == HansenTravelReason.ToHealthcare)
            {
                // Healthcare trips mirror the local-centre block field for field, reading from
                // ToHealthcare instead: the zero-car flag picks the sub-table and the age range is
                // not read. Each block lists its cases separately, so a new dimension value needs
                // a case added to both.
                if (HansenCalculateBy == HansenCalculateBy.Gender)
                {
                    switch (HansenGender)
                    {
                        case HansenGender.All:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.ZeroCarHouse.All;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.All.All;
                            }
                            break;
                        case HansenGender.Male:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.ZeroCarHouse.Male;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.All.Male;
                            }
                            break;
                        case HansenGender.Female:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.ZeroCarHouse.Female;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.All.Female;
                            }
                            break;
                    }
                }

                // Area-type lookup for healthcare. Example: UrbanUnder25k with the flag true reads
                // ToHealthcare.ZeroCarHouse.UrbanUnder25k.
                if (HansenCalculateBy == HansenCalculateBy.AreaType)
                {

                    switch (HansenAreaType)
                    {
                        case HansenAreaType.InnerLondon:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.ZeroCarHouse.InnerLondon;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.All.InnerLondon;
                            }
                            break;
                        case HansenAreaType.OuterLondon:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.ZeroCarHouse.OuterLondon;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.All.OuterLondon;
                            }
                            break;
                        case HansenAreaType.Metropolitan:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.ZeroCarHouse.Metropolitan;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.All.Metropolitan;
                            }
                            break;
                        case HansenAreaType.UrbanOver25k:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.ZeroCarHouse.UrbanOver25k;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.All.UrbanOver25k;
                            }
                            break;
                        case HansenAreaType.UrbanUnder25k:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.ZeroCarHouse.UrbanUnder25k;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.All.UrbanUnder25k;
                            }
                            break;
                    }
                }
                // Travel-mode lookup for healthcare. Example: LightRail with the flag false reads
                // ToHealthcare.All.LightRail. This is the last block, so a selection that reaches
                // here without a matching case ends the method with the score still null.
                if (HansenCalculateBy == HansenCalculateBy.TravelMode)
                {
                    switch (HansenTravelMode)
                    {
                        case HansenTravelMode.Bus:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.ZeroCarHouse.Bus;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.All.Bus;
                            }
                            break;
                        case HansenTravelMode.LightRail:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.ZeroCarHouse.LightRail;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.All.LightRail;
                            }
                            break;
                        case HansenTravelMode.Rail:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.ZeroCarHouse.Rail;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.All.Rail;
                            }
                            break;
                        case HansenTravelMode.Taxi:
                            if (ZeroCarHousehold)
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.ZeroCarHouse.Taxi;
                            }
                            else
                            {
                                HansenDeterrenceScore =
                                    _hansenCalculationSettings.ToHealthcare.All.Taxi;
                            }
                            break;
                    }
                }
            }
        }
    }
}
