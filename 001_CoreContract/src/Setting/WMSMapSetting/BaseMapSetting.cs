/*
 * Shared base for every background-map provider setting: it holds the proxy details common to all
 * providers and leaves the validity check and the zoom level set to each subclass. Every setter
 * compares the new value with the stored one and calls RaisePropertyChanged only on a real change,
 * so assigning the same value again produces no event.
 */
using Core.Common.Mvvm;
using System;
using System.ComponentModel.DataAnnotations;

namespace Core.Contract.Setting.WMSMapSetting
{
    [System.Serializable]
    public abstract class BaseMapSetting : DataErrorInfoBase
    {
        private bool _webProxyEnabled;
        private string _webProxy;
        private string _username;
        private string _password;
        private int _port;

        /// <summary>
        /// A subclass returns true when its settings are usable and puts a user-facing hint in
        /// validationMessage. The providers here assign that message on both outcomes, so show it
        /// only when the result is false.
        /// </summary>
        public abstract bool IsValid(out string validationMessage);
        public abstract ThinkGeo.Core.ZoomLevelSet ZoomLevelSet { get; }

        public bool WebProxyEnabled
        {
            get => _webProxyEnabled;
            set
            {
                if (_webProxyEnabled == value)
                    return;

                _webProxyEnabled = value;
                RaisePropertyChanged(nameof(WebProxyEnabled));
            }
        }

        public string WebProxy
        {
            get => _webProxy;
            set
            {
                // Static string.Equals treats two nulls as equal but null and empty as different,
                // so changing a null field to an empty string still raises a change.
                if (string.Equals(_webProxy, value))
                    return;

                _webProxy = value;
                RaisePropertyChanged(nameof(WebProxy));

            }
        }

        public int Port
        {
            get => _port;
            set
            {
                if (_port == value)
                    return;

                _port = value;
                RaisePropertyChanged(nameof(Port));

            }
        }

        public string Username
        {
            get => _username;
            set
            {
                if (string.Equals(_username, value))
                    return;

                _username = value;
                RaisePropertyChanged(nameof(Username));

            }
        }

        public string Password
        {
            get => _password;
            set
            {
                if (string.Equals(_password, value))
                    return;

                _password = value;
                RaisePropertyChanged(nameof(Password));

            }
        }

        protected BaseMapSetting()
        {
        }
    }
}
