namespace Core.Contract.MassEditingTimetable
{
    /// <summary>
    /// Represent each screen of the operation which app can navigate to it as start step
    /// </summary>
    public enum MassEditingTimetableNavigatedFrom
    {
        /// <summary>
        /// All of input parameters were invalid or user close the app in required data needed
        /// so we go to the first page which is parameters page
        /// </summary>
        Parameters = 0,

        /// <summary>
        /// Now every input parameter is Ok and now we need to start calculation operation
        /// </summary>
        Calculation = 1,

        /// <summary>
        /// Every stops were calculated and in the last step, app need to shoe summary of last operation
        /// </summary>
        Summary = 2
    }
}
