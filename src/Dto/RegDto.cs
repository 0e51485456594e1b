namespace Dto
{
    /// <summary>
    /// The registration record; Trial holds the trial's expiry.
    /// </summary>
    public class RegDto
    {
        public string Trial { get; set; }
    }
}
