/*
 * Adds extension methods that attach a style to one numbered zoom level of a ThinkGeo ZoomLevelSet
 * and set how far up that level's styles apply. AddZoomLevel picks one of the ZoomLevel01 to
 * ZoomLevel20 properties from the minimum level. It then uses CalculateApplyUntilZoomLevel to turn
 * the maximum level into the matching ApplyUntilZoomLevel value.
 */
namespace Core.Service.Helpers
{
    using ThinkGeo.Core;

    public static class ZoomLevelSetExtensionHelper
    {
        /// <summary>
        /// Builds the enum member name from the level number, padding one-digit numbers with a
        /// leading zero: 7 gives "Level07" and 15 gives "Level15". Enum.Parse throws
        /// ArgumentException when the built name is not a member of ApplyUntilZoomLevel.
        /// </summary>
        static ApplyUntilZoomLevel CalculateApplyUntilZoomLevel(int maxLevel)
        {
            return (ApplyUntilZoomLevel)System.Enum.Parse(typeof(ApplyUntilZoomLevel), "Level" + (maxLevel.ToString().Length == 1 ? "0" + maxLevel.ToString() : maxLevel.ToString()));
        }

        /// <summary>
        /// The style is appended to the chosen level's CustomStyles, so calling twice with the same
        /// level adds it twice, and the latest call overwrites that level's ApplyUntilZoomLevel.
        /// Example: minZoomLevel 19 and maxZoomLevel 20 add the style to ZoomLevel19 and make its
        /// range end at Level20. A minZoomLevel outside 1 to 20 matches no case, so nothing changes
        /// and maxZoomLevel is never parsed.
        /// </summary>
        public static void AddZoomLevel(this ZoomLevelSet set, int minZoomLevel, int maxZoomLevel, Style style)
        {
            switch (minZoomLevel)
            {
                // The cases differ only in which ZoomLevelNN property they touch; each level needs
                // its own case.
                case 1:
                    set.ZoomLevel01.CustomStyles.Add(style);
                    set.ZoomLevel01.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 2:
                    set.ZoomLevel02.CustomStyles.Add(style);
                    set.ZoomLevel02.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 3:
                    set.ZoomLevel03.CustomStyles.Add(style);
                    set.ZoomLevel03.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 4:
                    set.ZoomLevel04.CustomStyles.Add(style);
                    set.ZoomLevel04.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 5:
                    set.ZoomLevel05.CustomStyles.Add(style);
                    set.ZoomLevel05.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 6:
                    set.ZoomLevel06.CustomStyles.Add(style);
                    set.ZoomLevel06.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 7:
                    set.ZoomLevel07.CustomStyles.Add(style);
                    set.ZoomLevel07.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 8:
                    set.ZoomLevel08.CustomStyles.Add(style);
                    set.ZoomLevel08.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 9:
                    set.ZoomLevel09.CustomStyles.Add(style);
                    set.ZoomLevel09.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 10:
                    set.ZoomLevel10.CustomStyles.Add(style);
                    set.ZoomLevel10.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 11:
                    set.ZoomLevel11.CustomStyles.Add(style);
                    set.ZoomLevel11.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 12:
                    set.ZoomLevel12.CustomStyles.Add(style);
                    set.ZoomLevel12.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 13:
                    set.ZoomLevel13.CustomStyles.Add(style);
                    set.ZoomLevel13.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 14:
                    set.ZoomLevel14.CustomStyles.Add(style);
                    set.ZoomLevel14.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 15:
                    set.ZoomLevel15.CustomStyles.Add(style);
                    set.ZoomLevel15.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 16:
                    set.ZoomLevel16.CustomStyles.Add(style);
                    set.ZoomLevel16.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 17:
                    set.ZoomLevel17.CustomStyles.Add(style);
                    set.ZoomLevel17.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 18:
                    set.ZoomLevel18.CustomStyles.Add(style);
                    set.ZoomLevel18.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 19:
                    set.ZoomLevel19.CustomStyles.Add(style);
                    set.ZoomLevel19.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;

                case 20:
                    set.ZoomLevel20.CustomStyles.Add(style);
                    set.ZoomLevel20.ApplyUntilZoomLevel = CalculateApplyUntilZoomLevel(maxZoomLevel);
                    break;
            }
        }
    }
}
