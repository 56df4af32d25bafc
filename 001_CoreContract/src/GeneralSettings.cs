using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Core.Themes;

namespace Core.Contract
{
    [Serializable]
    public class GeneralSettings : INotifyPropertyChanged
    {
        public GeneralSettings()
        {
            NewPTNetworkStylingEnabled = true;
            Theme = ThemeEnum.Light;
            CultureInfo = "en-GB";
        }

        public string CultureInfo
        {
            get { return cultureInfo; }
            set
            {
                if(string.Equals(cultureInfo,value, StringComparison.Ordinal)) return;
                cultureInfo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CultureInfo"));
            }
        }

        public bool IsV2RunBefore
        {
            get { return isV2RunBefore; }
            set
            {
                if (isV2RunBefore == value) return;
                isV2RunBefore = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsV2RunBefore"));
            }
        }

        public bool NewPTNetworkStylingEnabled
        {
            get { return newPTNetworkStylingEnabled; }
            set
            {
                if (newPTNetworkStylingEnabled == value) return;
                newPTNetworkStylingEnabled = value;
                OnPropertyChanged(new PropertyChangedEventArgs("NewPTNetworkStylingEnabled"));
            }
        }

        public bool NewRoadNetworkStylingEnabled
        {
            get { return newRoadNetworkStylingEnabled; }
            set
            {
                if (newRoadNetworkStylingEnabled == value) return;
                newRoadNetworkStylingEnabled = value;
                OnPropertyChanged(new PropertyChangedEventArgs("NewRoadNetworkStylingEnabled"));
            }
        }

        public ProjectOwner ProjectOwner
        {
            get { return projectOwner; }
            set
            {
                if (Equals(projectOwner, value)) return;
                projectOwner = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ProjectOwner"));
            }
        }

        public ThemeEnum Theme
        {
            get { return theme; }
            set
            {
                if (theme == value) return;
                theme = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Theme"));
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

		private bool newPTNetworkStylingEnabled;

		private bool newRoadNetworkStylingEnabled;

        private string cultureInfo;

        private bool isV2RunBefore;

        private ProjectOwner projectOwner;
        
        private ThemeEnum theme;

        [GeneratedCode("PropertyChanged.Fody", "4.0.1.0")]
        [DebuggerNonUserCode()]
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            var handler = PropertyChanged;
            if (handler == null)
                return;

            handler((object) this, eventArgs);
        }
    }
}
