/*
 * Base for map data sources that carry projection settings. It exposes change-notifying properties
 * for name, visibility, drawing progress and extent. It keeps Extent in the internal projection
 * and projects it out on read. InitiateProjection builds and opens the converter that derived
 * sources attach to their layers. Visibility changes also raise VisibilityChanged for this single
 * source.
 */
using System;
using PointMap;
using PointMap.Wpf;
using Core.Contract.Params;
using Core.Common.Events;
using Core.Contract.Helpers;
using Core.Contract.Interfaces;
using ThinkGeo.Core;
using System.Linq.Expressions;
namespace Core.Contract.Sources
{
	[Serializable]
	public abstract class ProjectionSource : ObservableObject, IDataSource, IMapVisual, IDisposable, IProjectable, ICloneable
	{
		private string _displayName;
		private int _drawingProgress;
		private string _id;
		private RectangleShape _extent;
		private bool _isInitialized;
		private bool _isVisible = true;
		private ProjectionArgs _projectionArgs;

		protected ProjectionSource(ProjectionArgs projectionArgs)
		{
			ProjectionArgs = projectionArgs;
			IsInitialized = false;
		}

		public virtual void Initialise()
		{
			IsInitialized = true;
		}

		/// <summary>
		/// The handler list is left out of serialization, so a deserialized source starts with no
		/// listeners.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler<ItemsChangedEventArgs> VisibilityChanged;

		public bool IsInitialized
		{
			get { return _isInitialized; }
			set
			{
				if (_isInitialized == value) return;
				_isInitialized = value;
                OnPropertyChanged(Members.IsInitialized);
            }
		}

		public string Id
		{
			// The first read without a set value creates and keeps a new GUID, so the Id stays
			// stable afterwards.
			get { return _id ?? (_id = Guid.NewGuid().ToString()); }
			set
			{
				if (string.Equals(_id, value, StringComparison.Ordinal)) return;
				_id = value;
                OnPropertyChanged(Members.Id);
            }
		}

		public string DisplayName
		{
			get { return _displayName; }
        	set
        	{
        		if (value ==_displayName)return;
        		_displayName = value;
                OnPropertyChanged(Members.DisplayName);
                RaisePropertyChanged(()=>DisplayName);
        	}
		}

		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				if (_isVisible == value) return;
				_isVisible = value;
                OnPropertyChanged(Members.IsVisible);
                RaisePropertyChanged(() => IsVisible);
				// Listeners on VisibilityChanged receive this source as the only changed item.
				RaiseVisibilityChanged(new ItemsChangedEventArgs(new[] { this }, ItemsChangedEventArgs.ChangeTypes.Visibility));
			}
		}

		public int DrawingProgress
		{
			get { return _drawingProgress; }
			set
			{
				if (value ==_drawingProgress)return;
				_drawingProgress = value;
                OnPropertyChanged(Members.DrawingProgress);
                RaisePropertyChanged(() => DrawingProgress);
        	}
		}
		public void RaiseVisibilityChanged(ItemsChangedEventArgs args)
		{
			if (VisibilityChanged != null) VisibilityChanged(this, args);
		}

		public void NotifyExtentChange()
		{
			RaisePropertyChanged(() => Extent);
		}

		public RectangleShape Extent
		{
			get
			{
				// The stored extent is in the internal projection. It is returned projected to the
				// WMS projection when a background is on, and to the external one otherwise; null
				// passes through unchanged.
				if (_extent == null)return _extent;

				return Core.Contract.Extensions.Extensions.Project(_extent, new ProjectionArgs(ProjectionArgs.InternalProjection, ProjectionArgs.BackgroundEnabled ? ProjectionDefinitions.WmsProjectionId : ProjectionArgs.ExternalProjection));
			}
			set
			{
				if (Equals(_extent, value)) return;
				_extent = value;
                OnPropertyChanged(Members.Extent);
                RaisePropertyChanged(() => Extent);
        	}
		}

		public ProjectionArgs ProjectionArgs
		{
			get { return _projectionArgs; }
			protected set
			{
				if (Equals(_projectionArgs, value)) return;
				_projectionArgs = value;
                // Extent is announced too, since its getter depends on these arguments.
                OnPropertyChanged(Members.Extent);
                OnPropertyChanged(Members.ProjectionArgs);
        	}
		}

		public ProjectionConverter InitiateProjection()
		{
			// Returns null only when no projection is needed, the background is not ignored and it
			// is disabled. Otherwise the target is the WMS projection for an active, unignored
			// background, and the external projection in every other case.
			if (ProjectionArgs.DontNeedProjectionApply())
			{
				if (!ProjectionArgs.IgnoreBackGround)
				{
					if (ProjectionArgs.BackgroundEnabled == false) return null;
				}
			}

			var projectionConverter =
				   ProjectionHelper.GetProj4Projection(new ProjectionArgs(ProjectionArgs.InternalProjection,
					   ProjectionArgs.BackgroundEnabled && !ProjectionArgs.IgnoreBackGround
						 ? ProjectionDefinitions.WmsProjectionId : ProjectionArgs.ExternalProjection));
			// The converter is returned already open, and the caller owns it.
			if (projectionConverter != null) projectionConverter.Open();
			return projectionConverter;
		}

		public virtual void Dispose()
		{
			EventHelper.RemoveAllEventHandlers(this);
		}

		public virtual object Clone()
		{
			return PointMap.ObjectExtensions.Clone(this);
		}
	}
}
