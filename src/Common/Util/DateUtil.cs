namespace Common.Util
{
    public static class DateUtil
    {
        /// <summary>
        /// Minutes after midnight as clock text: 510 gives "08:30".
        /// </summary>
        public static string MinuteToStr(int minutes)
        {
            return string.Format("{0:00}:{1:00}", minutes / 60, minutes % 60);
        }
    }
}
