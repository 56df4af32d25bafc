/*
 * Observable holder for six values: code, route header id, number, operator id, an average and a
 * direction name. Each setter stores the value and raises a notification only when it differs from
 * the current one, comparing strings ordinally, so a case-only change still notifies.
 */
using System;
using PointMap.Wpf;

namespace Core.Contract
{
	public class ServiceFrequencyPerStopsContract : ObservableObject
	{
		#region Fields
		private string _code;
		private int _directionId;
		private string _number;
		private string _operatorId;
		private double _average;
		private string _directionName;
		#endregion

		#region Properties
		public string Code
		{
			get { return _code; }
			set
			{
				if (string.Equals(_code, value, StringComparison.Ordinal))
				{
					return;
				}
				_code = value;
				OnPropertyChanged(nameof(Code));
			}
		}

		/// <summary>
		/// Backed by _directionId, while the notification it raises names RouteHeaderId.
		/// </summary>
		public int RouteHeaderId
		{
			get { return _directionId; }
			set
			{
				if (_directionId == value)
				{
					return;
				}
				_directionId = value;
				OnPropertyChanged(nameof(RouteHeaderId));
			}
		}

		public string Number
		{
			get { return _number; }
			set
			{
				if (string.Equals(_number, value, StringComparison.Ordinal))
				{
					return;
				}
				_number = value;
				OnPropertyChanged(nameof(Number));
			}
		}

		public string OperatorId
		{
			get { return _operatorId; }
			set
			{
				if (string.Equals(_operatorId, value, StringComparison.Ordinal))
				{
					return;
				}
				_operatorId = value;
				OnPropertyChanged(nameof(OperatorId));
			}
		}

		public double Average
		{
			get { return _average; }
			set
			{
				// Exact double comparison. NaN never equals itself, so assigning NaN when the
				// value is already NaN still raises a notification.
				if (_average == value)
				{
					return;
				}
				_average = value;
				OnPropertyChanged(nameof(Average));
			}
		}

		public string DirectionName
		{
			get { return _directionName; }
			set
			{
				if (string.Equals(_directionName, value, StringComparison.Ordinal))
				{
					return;
				}
				_directionName = value;
				OnPropertyChanged(nameof(DirectionName));
			}
		}
		#endregion
	}
}
