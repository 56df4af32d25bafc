/*
 * Carries the internal and external projection ids for a conversion. It also holds a process-wide
 * switch that Sector.Extent reads to decide which projection an extent is shown in.
 */
using System;

namespace Core.Contract.Params
{
	[Serializable]
	public class ProjectionArgs
	{
		/// <summary>
		/// Static, so it is shared by all instances and by every caller in the process.
		/// </summary>
		public static bool BackgroundEnabled { get; set; } = false;
		public int InternalProjection { get; set; }
		public int ExternalProjection { get; set; }

		public bool IgnoreBackGround { get; set; }

		public ProjectionArgs(int internalProjeciton, int externalProjection)
		{
			InternalProjection = internalProjeciton;
			ExternalProjection = externalProjection;
			IgnoreBackGround = false;
		}

		/// <summary>
		/// Returns true when the two ids are equal or either is 0. For example, (4326, 4326) and
		/// (0, 3857) give true, and (4326, 3857) gives false.
		/// </summary>
		public bool DontNeedProjectionApply()
		{
			return InternalProjection == ExternalProjection || InternalProjection == 0 || ExternalProjection == 0;
		}
	}
}
