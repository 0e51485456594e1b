namespace Common
{
    /// <summary>
    /// A time of day offered in a list: minutes after midnight and its clock text.
    /// </summary>
    public class TimeItem
    {
        public int Minutes { get; set; }

        public string Display { get; set; }
    }
}
