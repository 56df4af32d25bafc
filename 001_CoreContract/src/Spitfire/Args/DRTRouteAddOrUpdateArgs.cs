namespace Core.Contract.Spitfire.Args
{
    /// <summary>
    /// The demand-responsive route to add, or to replace when it already exists.
    /// </summary>
    public class DRTRouteAddOrUpdateArgs
    {
        public DRTRouteAddOrUpdateArgs(DRTRouteContract drtRouteContract)
        {
            DRTRouteContract = drtRouteContract;
        }

        public DRTRouteContract DRTRouteContract { get; set; }
    }
}
