/*
 * Holds default parameter sets for four trip purposes, each as one or more HansenRows filled with
 * fixed numbers when the object is built. HansenCalculationSettings creates one instance of each
 * purpose class and exposes them as properties, and the purpose classes create their own rows in
 * their constructors. Every setter compares with object.Equals and raises PropertyChanged only
 * when the stored reference changes, so edits inside a row are not reported by these classes. All
 * classes are serializable, and the purpose classes keep their event handlers out of the
 * serialized data.
 */
using Core.Common.Mvvm;
using System.ComponentModel;

namespace Core.Contract
{
    [System.Serializable]
    public class HansenCalculationSettings : DataErrorInfoBase
    {
        #region Public Constructors

        /// <summary>
        /// Each new settings object gets its own fresh purpose objects, so two instances never
        /// share rows until a setter assigns the same object to both.
        /// </summary>
        public HansenCalculationSettings()
        {
            ToWork = new ToWork();
            ToLearning = new ToLearning();
            ToLocalCentres = new ToLocalCentres();
            ToHealthcare = new ToHealthcare();
        }

        #endregion Public Constructors

        #region Public Properties

        public ToWork ToWork
        {
            get => toWork;
            set
            {
                // object.Equals skips the notification for the same instance or for null to null;
                // whether two distinct objects with equal values count as equal depends on their
                // own Equals.
                if (Equals(toWork, value)) return;
                toWork = value;
                // Only replacing the whole ToWork object triggers this notification; changes
                // inside it are raised on ToWork's own event.
                RaisePropertyChanged(nameof(ToWork));
            }
        }

        public ToLearning ToLearning
        {
            get => toLearning;
            set
            {
                if (Equals(toLearning, value)) return;
                toLearning = value;
                RaisePropertyChanged(nameof(ToLearning));
            }
        }

        public ToLocalCentres ToLocalCentres
        {
            get => toLocalCentres;
            set
            {
                if (Equals(toLocalCentres, value)) return;
                toLocalCentres = value;
                RaisePropertyChanged(nameof(ToLocalCentres));
            }
        }

        public ToHealthcare ToHealthcare
        {
            get => toHealthcare;
            set
            {
                if (Equals(toHealthcare, value)) return;
                toHealthcare = value;
                RaisePropertyChanged(nameof(ToHealthcare));
            }
        }

        #endregion Public Properties

        #region Private Fields

        /// <summary>
        /// Set in the constructor through the property setters, so they are non-null after
        /// construction unless a caller later assigns null.
        /// </summary>
        private ToWork toWork;
        private ToLearning toLearning;
        private ToLocalCentres toLocalCentres;
        private ToHealthcare toHealthcare;

        #endregion Private Fields
    }

    /// <summary>
    /// Carries a single row set for this purpose; unlike the settings root it implements
    /// INotifyPropertyChanged directly with its own event and raiser.
    /// </summary>
    [System.Serializable]
    public class ToWork : System.ComponentModel.INotifyPropertyChanged
    {
        #region Public Constructors

        public ToWork()
        {
            // Assigned through the setter, but no handler can be attached yet during construction,
            // so no event is observed.
            All = new HansenRows
            {
                All = 0.038f,
                Male = 0.034f,
                Female = 0.043f,
                InnerLondon = 0.053f,
                OuterLondon = 0.044f,
                Metropolitan = 0.044f,
                UrbanOver25k = 0.036f,
                UrbanUnder25k = 0.03f,
                Bus = 0.044f,
                LightRail = 0,
                Rail = 0,
                Taxi = 0.054f
            };
        }

        #endregion Public Constructors

        #region Public Properties

        public HansenRows All { get => all; set { if (Equals(all, value)) return; all = value; RaisePropertyChanged(nameof(All)); } }

        #endregion Public Properties

        #region Private Fields

        private HansenRows all;

        #endregion Private Fields

        #region Public Events

        /// <summary>
        /// The attribute targets the event's backing delegate field, so subscribers are not
        /// serialized along with the object.
        /// </summary>
        [field: System.NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events

        #region Protected Methods

        protected void RaisePropertyChanged(string propertyName)
        {
            // The null-conditional reads the delegate once, so the call is skipped when nobody
            // subscribed and a handler removed mid-call cannot cause a null reference.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Protected Methods
    }

    /// <summary>
    /// Holds four row sets named by ranges instead of one, each with its own property and change
    /// notification.
    /// </summary>
    [System.Serializable]
    public class ToLearning : INotifyPropertyChanged
    {
        #region Public Constructors

        public ToLearning()
        {
            FiveToTen = new HansenRows
            {
                All = 0.082f,
                Male = 0,
                Female = 0,
                InnerLondon = 0,
                OuterLondon = 0,
                Metropolitan = 0,
                UrbanOver25k = 0,
                UrbanUnder25k = 0,
                Bus = 0.076f,
                LightRail = 0,
                Rail = 0,
                Taxi = 0
            };
            TenToFifteen = new HansenRows
            {
                All = 0.051f,
                Male = 0,
                Female = 0,
                InnerLondon = 0,
                OuterLondon = 0,
                Metropolitan = 0.047f,
                UrbanOver25k = 0.052f,
                UrbanUnder25k = 0.068f,
                Bus = 0.050f,
                LightRail = 0,
                Rail = 0,
                Taxi = 0
            };
            // This combined row is its own literal data, not derived from the two narrower rows:
            // its All of 0.054 is not the 0.0665 mean of 0.082 and 0.051, so editing FiveToTen or
            // TenToFifteen never changes it.
            FiveToFifteen = new HansenRows
            {
                All = 0.054f,
                Male = 0,
                Female = 0,
                InnerLondon = 0,
                OuterLondon = 0,
                Metropolitan = 0.048f,
                UrbanOver25k = 0.055f,
                UrbanUnder25k = 0.072f,
                Bus = 0.052f,
                LightRail = 0,
                Rail = 0,
                Taxi = 0
            };
            // Zero entries here are stored like any other value; nothing in these classes treats
            // them specially.
            SixteenToNineteen = new HansenRows
            {
                All = 0.037f,
                Male = 0,
                Female = 0,
                InnerLondon = 0,
                OuterLondon = 0,
                Metropolitan = 0.033f,
                UrbanOver25k = 0.040f,
                UrbanUnder25k = 0.035f,
                Bus = 0.046f,
                LightRail = 0,
                Rail = 0,
                Taxi = 0
            };
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Each setter replaces a whole row object and raises the event named after its own
        /// property, which lets bindings refresh only that row.
        /// </summary>
        public HansenRows FiveToTen { get => fiveToTen; 
            set { if (Equals(fiveToTen, value)) return; fiveToTen = value; RaisePropertyChanged(nameof(FiveToTen)); } }

        public HansenRows TenToFifteen { get => tenToFifteen;
            set { if (Equals(tenToFifteen, value)) return; tenToFifteen = value; RaisePropertyChanged(nameof(TenToFifteen)); } }

        public HansenRows FiveToFifteen { get => fiveToFifteen;
            set { if (Equals(fiveToFifteen, value)) return; fiveToFifteen = value; RaisePropertyChanged(nameof(FiveToFifteen)); } }

        public HansenRows SixteenToNineteen { get => sixteenToNineteen; 
            set { if (Equals(sixteenToNineteen, value)) return; sixteenToNineteen = value; RaisePropertyChanged(nameof(SixteenToNineteen)); } }
        #endregion Public Properties

        #region Private Fields

        private HansenRows fiveToTen;
        private HansenRows tenToFifteen;
        private HansenRows fiveToFifteen;
        private HansenRows sixteenToNineteen;

        #endregion Private Fields

        #region Public Events

        [field: System.NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events

        #region Protected Methods

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Protected Methods
    }

    /// <summary>
    /// Pairs a general row set with a separate ZeroCarHouse set, built the same way as in
    /// ToHealthcare.
    /// </summary>
    [System.Serializable]
    public class ToLocalCentres : System.ComponentModel.INotifyPropertyChanged
    {
        #region Public Constructors

        public ToLocalCentres()
        {
            All = new HansenRows
            {
                All = 0.071f,
                Male = 0,
                Female = 0,
                InnerLondon = 0.072f,
                OuterLondon = 0.073f,
                Metropolitan = 0.081f,
                UrbanOver25k = 0.085f,
                UrbanUnder25k = 0.065f,
                Bus = 0.070f,
                LightRail = 0,
                Rail = 0,
                Taxi = 0.012f
            };
            // Holds its own values, not a scaled copy of All: for InnerLondon, 0.067 here against
            // 0.072 in All.
            ZeroCarHouse = new HansenRows
            {
                All = 0.080f,
                Male = 0,
                Female = 0,
                InnerLondon = 0.067f,
                OuterLondon = 0.083f,
                Metropolitan = 0.082f,
                UrbanOver25k = 0.092f,
                UrbanUnder25k = 0.059f,
                Bus = 0.082f,
                LightRail = 0,
                Rail = 0,
                Taxi = 0.013f
            };
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Same replace-and-notify pattern as the other purpose classes; a null assignment is
        /// stored and notified like any other value.
        /// </summary>
        public HansenRows All { get => all; 
            set { if (Equals(all, value)) return; all = value; RaisePropertyChanged(nameof(All)); } }

        public HansenRows ZeroCarHouse { get => zeroCarHouse; 
            set { if (Equals(zeroCarHouse, value)) return; zeroCarHouse = value; RaisePropertyChanged(nameof(ZeroCarHouse)); } }

        #endregion Public Properties

        #region Private Fields

        private HansenRows all;
        private HansenRows zeroCarHouse;

        #endregion Private Fields

        #region Public Events

        [field: System.NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events

        #region Protected Methods

        /// <summary>
        /// Each purpose class has its own copy of this raiser, so a change to notification
        /// behaviour must be made in all four.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Protected Methods
    }

    /// <summary>
    /// Uses the same two row sets as ToLocalCentres.
    /// </summary>
    [System.Serializable]
    public class ToHealthcare : System.ComponentModel.INotifyPropertyChanged
    {
        #region Public Constructors

        public ToHealthcare()
        {
            All = new HansenRows
            {
                All = 0.042f,
                Male = 0.039f,
                Female = 0.042f,
                InnerLondon = 0,
                OuterLondon = 0,
                Metropolitan = 0.056f,
                UrbanOver25k = 0.061f,
                UrbanUnder25k = 0.031f,
                Bus = 0.047f,
                LightRail = 0,
                Rail = 0,
                Taxi = 0.097f
            };
            // Its All value equals All.All at 0.042, yet it is a separate object, so changing one
            // leaves the other untouched.
            ZeroCarHouse = new HansenRows
            {
                All = 0.042f,
                Male = 0.043f,
                Female = 0.056f,
                InnerLondon = 0,
                OuterLondon = 0,
                Metropolitan = 0.056f,
                UrbanOver25k = 0.060f,
                UrbanUnder25k = 0.027f,
                Bus = 0.048f,
                LightRail = 0,
                Rail = 0,
                Taxi = 0.012f
            };
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// These setters use the same equality check as the others, so assigning the current row
        /// again raises nothing.
        /// </summary>
        public HansenRows All { get => all; set { if (Equals(all, value)) return; all = value; RaisePropertyChanged(nameof(All)); } }

        public HansenRows ZeroCarHouse { get => zeroCarHouse; set { if (Equals(zeroCarHouse, value)) return; zeroCarHouse = value; RaisePropertyChanged(nameof(ZeroCarHouse)); } }

        #endregion Public Properties

        #region Private Fields

        private HansenRows all;
        private HansenRows zeroCarHouse;

        #endregion Private Fields

        #region Public Events

        /// <summary>
        /// Kept out of serialization like the events of the other purpose classes.
        /// </summary>
        [field: System.NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events

        #region Protected Methods

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Protected Methods
    }
}
