/*
 * The serializable, observable base for items placed on a print layout, holding how each item
 * resizes and drags and its position as WKT text. Setters raise a change only on a real change.
 */
using System;
using System.Xml.Serialization;
using PointMap.Wpf;
using ThinkGeo.Core;

namespace Core.Contract.Publishing
{
	/// <summary>
	/// XmlInclude lets XmlSerializer write and read the two derived types when they are held as
	/// this base type, as in PublishTemplate.Items.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(ImagePrinterLayerParams))]
	[XmlInclude(typeof(LabelPrinterLayerParams))]
	public abstract class BasePrinterLayerParams : ObservableObject
	{
		private PrinterResizeMode _resizeMode;
		public PrinterResizeMode ResizeMode
		{
			get => _resizeMode;
			set
			{
				if (_resizeMode == value) return;
				_resizeMode = value;
				OnPropertyChanged(nameof(ResizeMode));
			}
		}

		private PrinterDragMode _dragMode;
		public PrinterDragMode DragMode
		{
			get => _dragMode;
			set
			{
				if (_dragMode == value) return;
				_dragMode = value;
				OnPropertyChanged(nameof(DragMode));
			}
		}

		private string _positionWkt;
		public string PositionWKT
		{
			get => _positionWkt;
			set
			{
				if (string.Equals(_positionWkt, value, StringComparison.Ordinal)) return;
				_positionWkt = value;
				OnPropertyChanged(nameof(PositionWKT));
			}
		}
	}
}
