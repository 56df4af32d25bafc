/*
 * Shows one or more raster image files as a single map source. Construction names the source from
 * the single file, or gives a collection label, and then runs Initialise. Initialise loads a
 * raster layer per path, unions their bounding boxes into Extent and attaches one shared
 * projection converter to every layer's image source. Style changes raise StyleChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Core.Contract.Helpers;
using Core.Contract.Interfaces;
using Core.Contract.Params;
using ThinkGeo.Core;
using PointMap;
using PointMap.Wpf;
using Core.Common.Enumerations;
using Core.Contract.Styles;
using Style = Core.Contract.Styles.Style;
namespace Core.Contract.Sources
{
	[Serializable]
	public class RasterSource : ProjectionSource, IFileSource
	{
		private readonly string[] _filePaths;

		/// <summary>
		/// This field is not serialized, so after deserialization it is null and Initialise reloads
		/// the layers from the stored paths.
		/// </summary>
		[NonSerialized]private RasterLayer[] _gdiPlusRasterLayers;
		private bool _isQueryable = false;
		private SpitfireExtensions _type;
		private Style _style;
		private bool _isTiling;

		public RasterSource(string[] filePaths, ProjectionArgs projectionArgs)
			: base(projectionArgs)
		{
			// An empty path array reaches filePaths[0] and throws IndexOutOfRangeException.
			DisplayName = filePaths.Length > 1 ? "(Raster Image Collection)" : Path.GetFileNameWithoutExtension(filePaths[0]);
			_filePaths = filePaths;
			IsQueryable = false;
			ProjectionArgs = projectionArgs;
			Initialise();
		}

		public RasterLayer[] NativeImageRasterLayers
		{
			get { return _gdiPlusRasterLayers; }
			set
			{
				if (Equals(NativeImageRasterLayers, value)) return;
				_gdiPlusRasterLayers = value;
                OnPropertyChanged(Members.NativeImageRasterLayers);
            }
		}

		public bool IsQueryable
		{
			get
			{
				return _isQueryable; }
				set
				{
					if (_isQueryable==value)return;
					_isQueryable = value;
                    OnPropertyChanged(Members.IsQueryable);
                }
		}

		public RectangleShape CalculateExtend()
		{
			var boundingBoxes = new Collection<BaseShape>();
			// Each layer is opened only long enough to read its bounding box, and the boxes are
			// then merged into one rectangle.
			foreach (var nativeImageRasterLayer in NativeImageRasterLayers)
			{
				nativeImageRasterLayer.Open();
				boundingBoxes.Add(nativeImageRasterLayer.GetBoundingBox());
				nativeImageRasterLayer.Close();
			}
			return MapUtil.GetBoundingBoxOfItems(boundingBoxes);

		}

		internal RasterLayer[] CreateFeatureLayer()
		{
			var rasterLayers = new Collection<RasterLayer>();

			foreach (var filePath in _filePaths)
			{
				// Paths are loaded in order, so layer i matches Files[i].
				var rasterlayer = RasterFileHelper.Load(filePath);
				rasterLayers.Add(rasterlayer);
			}
			return rasterLayers.ToArray();
		}

		public SpitfireExtensions Type
		{
			get { return _type; }
			set
			{
				if (_type ==value)return;
				_type = value;
                OnPropertyChanged(Members.Type);
            }
		}

		public override void Initialise()
		{
			// Existing layers are reused, and the same converter object, possibly null, is shared
			// by all layers.
			if (NativeImageRasterLayers == null) NativeImageRasterLayers = CreateFeatureLayer();
			Extent = CalculateExtend();

			var projectionConverter = InitiateProjection();
			foreach (var rasterLayer in NativeImageRasterLayers)
			{
				rasterLayer.ImageSource.ProjectionConverter = projectionConverter;
			}
		}

		public bool IsTiling
		{
			get { return _isTiling; }
			set
			{
				if (_isTiling==value)return;
				_isTiling = value;
                OnPropertyChanged(Members.IsTiling);
            }
		}

		public Style Style
		{
			get { return _style; }
			set
			{
				// Reference comparison means that assigning a different but equal style still
				// raises StyleChanged.
				if (ReferenceEquals(_style, value)) return;
				_style = value;
                OnPropertyChanged(Members.Style);
				RaiseStyleChanged(new ItemsChangedEventArgs(new[] { this }, ItemsChangedEventArgs.ChangeTypes.Style));
			}
		}

		/// <summary>
		/// As with VisibilityChanged, listeners are not serialized.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler<ItemsChangedEventArgs> StyleChanged;
		public void RaiseStyleChanged(ItemsChangedEventArgs args)
		{
			if (StyleChanged != null) StyleChanged(this, args);
		}

		public string[] Files
		{
			get { return _filePaths; }
		}
	}
}
