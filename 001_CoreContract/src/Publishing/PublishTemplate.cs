/*
 * Describes a print layout: page size and orientation, the free items placed on the page, and WKT
 * positions for the map, legend, scale line, scale number and north arrow. The scale number and
 * north arrow each have a flag beside them, and the scale number also carries its own label
 * settings.
 */
using System;
using System.Collections.Generic;
using ThinkGeo.Core;

namespace Core.Contract.Publishing
{
	public class PublishTemplate
	{
		public Guid Id { get; set; }
		public string Name { get; set; }

		public PrinterPageSize PageSize { get; set; }

		/// <summary>
		/// Maps the page size enum to a display label: Custom gives "Custom", AnsiA to AnsiD give
		/// "A4", "A3", "A2" and "A1", and any other value gives "Error!".
		/// </summary>
		public string PageSizeEnglish
		{
			get
			{
				switch (PageSize)
				{
					case PrinterPageSize.Custom:
						return "Custom";
					case PrinterPageSize.AnsiA:
						return "A4";
					case PrinterPageSize.AnsiB:
						return "A3";
					case PrinterPageSize.AnsiC:
						return "A2";
					case PrinterPageSize.AnsiD:
						return "A1";
					default: return "Error!";
				}
			}
		}

		/// <summary>
		/// Width and height for a page size that is not one of the named sizes.
		/// </summary>
		public float PageSizeCustomWidth { get; set; }
		public float PageSizeCustomHeight { get; set; }

		public PrinterOrientation PageOrientation { get; set; }

		public List<BasePrinterLayerParams> Items { get; set; }

		public string MapLayerPositionWKT { get; set; }
		public string LegendLayerPositionWKT { get; set; }
		public string ScaleLineLayerPositionWKT { get; set; }

		public bool HasScaleNumber { get; set; }
		public string ScaleNumberLayerPositionWKT { get; set; }
		public LabelPrinterLayerParams ScaleNumberLayerParams { get; set; }

		public bool HasNorthArrow { get; set; }
		public string NorthArrowWKT { get; set; }

		public PublishTemplate()
		{
			// Items starts as an empty list, so a new template can take items without a null
			// check.
			Items = new List<BasePrinterLayerParams>();
		}
	}
}
