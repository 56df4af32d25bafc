/*
 * Road-network import arguments that add road and path source folders and a flag choosing between
 * the ITN and OS Highways folder labels. MainFolderName is computed from IsOSHighWay, so toggling
 * the flag announces both.
 */
using System;

namespace Core.Contract.Spitfire.Args
{
    public class ITNRoadNetworkAddingArgs : RoadNetworkAddingArgs
    {
        private string _itnRoadSourceFolder;
        private string _itnPathSourceFolder;
        private bool _isOsHighway;

        public string ITNRoadSourceFolder
        {
            get
            {
                return _itnRoadSourceFolder;
            }

            set
            {
                if (string.Equals(_itnRoadSourceFolder, value, StringComparison.Ordinal))
                {
                    return;
                }

                _itnRoadSourceFolder = value;
                RaisePropertyChanged("ITNRoadSourceFolder");
            }
        }

        public string ITNPathSourceFolder
        {
            get
            {
                return _itnPathSourceFolder;
            }

            set
            {
                if (string.Equals(_itnPathSourceFolder, value, StringComparison.Ordinal))
                {
                    return;
                }

                _itnPathSourceFolder = value;
                RaisePropertyChanged("ITNPathSourceFolder");
            }
        }

        public bool IsOSHighWay
        {
            get
            {
                return _isOsHighway;
            }

            set
            {
                if (_isOsHighway == value)
                {
                    return;
                }

                _isOsHighway = value;
                // MainFolderName has no setter, so its change is raised here whenever the flag it
                // depends on flips.
                RaisePropertyChanged("MainFolderName");
                RaisePropertyChanged("IsOSHighWay");
            }
        }

        /// <summary>
        /// The base parameterless constructor runs first, so ColumnMapper starts as an empty
        /// dictionary while the other two mappers stay null.
        /// </summary>
        public ITNRoadNetworkAddingArgs()
        {
            // The field already defaults to false, so this assignment hits the setter's early
            // return and raises nothing.
            IsOSHighWay = false;
        }

        public string MainFolderName
        {
            get
            {
                return !IsOSHighWay ? "ITN Road Folder:" : "OS Highways Folder:";
            }
        }
    }
}
