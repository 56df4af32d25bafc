/*
 * Adds an image file name to a print layout item, with the same change-only notification as the
 * base.
 */
using System;

namespace Core.Contract.Publishing
{
	[Serializable]

	public class ImagePrinterLayerParams : BasePrinterLayerParams
	{
		private string _imageFilename;
		public string ImageFilename
		{
			get => _imageFilename;
			set
			{
				if (string.Equals(_imageFilename, value, StringComparison.Ordinal)) return;
				_imageFilename = value;
				OnPropertyChanged(nameof(ImageFilename));
			}
		}
	}
}
