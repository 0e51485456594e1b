namespace Common
{
    /// <summary>
    /// Lifecycle of an appointment; a new appointment starts as Booked.
    /// </summary>
    public enum ApptStatus
    {
        Booked,
        CheckedIn,
        Invoiced,
        Discharge,
        Cancelled,
        WORKING
    }

    public enum Gender
    {
        Male,
        Female
    }

    /// <summary>
    /// The editions; TRIAL is what an unlicensed copy runs as.
    /// </summary>
    public enum MyProduct
    {
        TRIAL,
        Lite,
        Full
    }
}
