/*
 * A bindable set of stop search criteria: network id, code, name, town and optional coordinates.
 * Each setter raises a change notification only when the value actually differs, so bound views
 * are not refreshed for a no-op assignment.
 */
using GalaSoft.MvvmLight;
using System;

namespace Core.Contract.Params
{
	public class StopSearchParams : ObservableObject
	{
		private int _ptNetworkId;
		public int PTNetworkId
		{
			get => _ptNetworkId;
			set
			{
				if (_ptNetworkId == value) return;
				_ptNetworkId = value;
				RaisePropertyChanged(nameof(PTNetworkId));
			}
		}

		/// <summary>
		/// The string criteria start as empty strings rather than null, and comparisons are
		/// ordinal, so "a" and "A" count as different values.
		/// </summary>
		private string _code = string.Empty;
		public string Code
		{
			get => _code;
			set
			{
				if (string.Equals(_code, value, StringComparison.Ordinal)) return;
				_code = value;
				RaisePropertyChanged(nameof(Code));
			}
		}

		private string _name = string.Empty;
		public string Name
		{
			get => _name;
			set
			{
				if (string.Equals(_name, value, StringComparison.Ordinal)) return;
				_name = value;
				RaisePropertyChanged(nameof(Name));
			}
		}

		private string _town = string.Empty;
		public string Town
		{
			get => _town;
			set
			{
				if (string.Equals(_town, value, StringComparison.Ordinal)) return;
				_town = value;
				RaisePropertyChanged(nameof(Town));
			}
		}

		public double? XCoord
		{
			get => _xCoord;
			set
			{
				// Equals on the boxed nullable values treats null and null as equal, and a number
				// and null as different.
				if (Equals(XCoord, value)) return;
				_xCoord = value;
				RaisePropertyChanged(nameof(XCoord));
			}
		}


		public double? YCoord
		{
			get => _yCoord;
			set
			{
				if (Equals(YCoord, value)) return;
				_yCoord = value;
				RaisePropertyChanged(nameof(YCoord));
			}
		}

		private double? _xCoord;
		private double? _yCoord;
	}
}
