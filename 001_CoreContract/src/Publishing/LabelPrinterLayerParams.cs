/*
 * Adds text and font settings to a print layout item. Colors and the font name are kept as
 * strings, and each setter raises a change only when the value differs. FontSizes offers the
 * choices a user can pick for SelectFontSize.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Core.Contract.Publishing
{
	[Serializable]	
	public class LabelPrinterLayerParams : BasePrinterLayerParams
	{
		#region Properties

		private string _text;
		public string Text
		{
			get => _text;
			set
			{
				if (string.Equals(_text, value, StringComparison.Ordinal)) return;
				_text = value;
				OnPropertyChanged(nameof(Text));
			}
		}

		private bool _isWrapText;
		public bool IsWrapText
		{
			get => _isWrapText;
			set
			{
				if (_isWrapText == value) return;
				_isWrapText = value;
				OnPropertyChanged(nameof(IsWrapText));
			}
		}

		private string _fontName;
		public string FontName
		{
			get => _fontName;
			set
			{
				if (string.Equals(_fontName, value, StringComparison.Ordinal)) return;
				_fontName = value;
				OnPropertyChanged(nameof(FontName));
			}
		}

		/// <summary>
		/// XmlIgnore keeps this list out of the serialized layout. The getter builds a new 13-item
		/// list from 8 to 32 in steps of 2 on every read, so changes to a returned list are lost.
		/// </summary>
		[XmlIgnore]
		public List<float> FontSizes => new List<float>
		{
			8, 10, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30, 32
		};


		private float _selectFontSize;
		public float SelectFontSize
		{
			get => _selectFontSize;
			set
			{
				// Exact float comparison, so any different value, even a tiny one, raises a
				// change.
				if (_selectFontSize == value) return;
				_selectFontSize = value;
				OnPropertyChanged(nameof(SelectFontSize));
			}
		}


		private string _fontColor;
		public string FontColor
		{
			get => _fontColor;
			set
			{
				if (string.Equals(_fontColor, value, StringComparison.Ordinal)) return;
				_fontColor = value;
				OnPropertyChanged(nameof(FontColor));
			}
		}


		private string _borderColor;
		/// <summary>
		/// The notification uses this property's own name, BordorColor, so bindings must use that
		/// spelling.
		/// </summary>
		public string BordorColor
		{
			get => _borderColor;
			set
			{
				if (string.Equals(_borderColor, value, StringComparison.Ordinal)) return;
				_borderColor = value;
				OnPropertyChanged(nameof(BordorColor));
			}
		}

		private string _backColor;
		public string BackColor
		{
			get => _backColor;
			set
			{
				if (string.Equals(_backColor, value, StringComparison.Ordinal)) return;
				_backColor = value;
				OnPropertyChanged(nameof(BackColor));
			}
		}

		#endregion
	}
}
