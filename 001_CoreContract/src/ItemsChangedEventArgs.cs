/*
 * Event data naming which map visuals changed and whether the change was to visibility or to
 * style. The constructor sets both values, and both remain settable afterwards.
 */
using System;
using System.Collections.Generic;
using Core.Contract.Interfaces;

namespace Core.Contract
{
	public class ItemsChangedEventArgs : EventArgs
	{
		public ItemsChangedEventArgs.ChangeTypes ChangeType { get; set; }
		public IEnumerable<IMapVisual> AffectedVisuals { get; set; }

		#region Ctors

		public ItemsChangedEventArgs(IEnumerable<IMapVisual> affectedVisuals, ChangeTypes changeType)
		{
			AffectedVisuals = affectedVisuals;
			ChangeType = changeType;
		}
		#endregion
		#region enums

		public enum ChangeTypes
		{
			Visibility,
			Style
		}
		#endregion
	}
}
