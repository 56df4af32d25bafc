/*
 * Carries the inputs for geocoding a DataTable: the column to read, the column that will hold
 * shapes and the point source. It also holds a busy message, a cancellation token and projection
 * codes inherited from BaseArgs. Every setter raises a change notification only when the value
 * really differs: strings are compared ordinally, references with Object.Equals, and the token
 * with ==.
 */
using System;
using System.Data;
using System.Threading;
using Core.Contract.ImportingSources;
using Core.Contract.Spitfire.Args;
using Core.Contract.Controls.Notification;

namespace Core.Contract.IGeoCoder
{
    [Serializable]
    public class GeocoderArgs : BaseArgs
    {
        private string _columnName;
        private DataTable _dataTable;
        private string _shapeColumnName;
        private ImportingPointBaseSource _source;
        private IBusyMessage _busyMessage;
        private CancellationToken _cancellationToken;

        /// <summary>
        /// Only code inside this class can create an instance without the four inputs.
        /// </summary>
        private GeocoderArgs()
        {
        }

        public GeocoderArgs(DataTable dataTable, string columnName, string shapeColumnName, ImportingPointBaseSource source)
        {
            // The constructor assigns through the properties, so the change checks run and a
            // notification fires for each non-null argument.
            DataTable = dataTable;
            ColumnName = columnName;
            ShapeColumnName = shapeColumnName;
            Source = source;
        }

        /// <summary>
        /// Chains to the four-argument constructor first, then sets the projection codes inherited
        /// from BaseArgs.
        /// </summary>
        public GeocoderArgs(DataTable dataTable, string columnName, string shapeColumnName, ImportingPointBaseSource source, int internalProjection, int externalProjection)
            : this(dataTable, columnName, shapeColumnName, source)
        {
            InternalProjection = internalProjection;
            ExternalProjection = externalProjection;
        }

        public String ColumnName
        {
            get { return _columnName; }
            set
            {
                // With an ordinal comparison, "Name" and "name" differ, so a change of case alone
                // still notifies.
                if (String.Equals(_columnName, value, StringComparison.Ordinal))
                    return;

                _columnName = value;
                RaisePropertyChanged("ColumnName");
            }
        }

        public DataTable DataTable
        {
            get { return _dataTable; }
            set
            {
                // Object.Equals copes with null on either side. Assigning the same table instance
                // again raises nothing.
                if (Object.Equals(_dataTable, value))
                    return;

                _dataTable = value;
                RaisePropertyChanged("DataTable");
            }
        }

        public String ShapeColumnName
        {
            get { return _shapeColumnName; }
            set
            {
                if (String.Equals(_shapeColumnName, value, StringComparison.Ordinal))
                    return;

                _shapeColumnName = value;
                RaisePropertyChanged("ShapeColumnName");
            }
        }

        public ImportingPointBaseSource Source
        {
            get { return _source; }
            set
            {
                if (Object.Equals(_source, value))
                    return;

                _source = value;
                RaisePropertyChanged("Source");
            }
        }

        public IBusyMessage BusyMessage
        {
            get { return _busyMessage; }
            set
            {
                if (object.Equals(_busyMessage, value))
                    return;

                _busyMessage = value;
                RaisePropertyChanged("BusyMessage");
            }
        }

        public CancellationToken CancellationToken
        {
            get { return _cancellationToken; }
            set
            {
                // Tokens compare equal when they come from the same source, or when both are
                // default, so re-assigning such a token is ignored.
                if (_cancellationToken == value)
                    return;
                _cancellationToken = value;
                RaisePropertyChanged("CancellationToken");
            }
        }
    }
}
