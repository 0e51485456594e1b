// Stand-in for the RudiGrobler day-calendar control's enums (RudiGrobler.Controls); not the real library.
namespace RudiGrobler.Calendar.Util
{
    /// <summary>Length of one timeslot; the value is the number of minutes.</summary>
    public enum CalendarTimeScale { __5 = 5, __10 = 10, __15 = 15, __30 = 30, __60 = 60 }

    /// <summary>Time of day in 30-minute steps; the value is minutes after midnight.</summary>
    public enum HourOption
    {
        _0000 = 0, _0030 = 30, _0100 = 60, _0130 = 90, _0200 = 120, _0230 = 150,
        _0300 = 180, _0330 = 210, _0400 = 240, _0430 = 270, _0500 = 300, _0530 = 330,
        _0600 = 360, _0630 = 390, _0700 = 420, _0730 = 450, _0800 = 480, _0830 = 510,
        _0900 = 540, _0930 = 570, _1000 = 600, _1030 = 630, _1100 = 660, _1130 = 690,
        _1200 = 720, _1230 = 750, _1300 = 780, _1330 = 810, _1400 = 840, _1430 = 870,
        _1500 = 900, _1530 = 930, _1600 = 960, _1630 = 990, _1700 = 1020, _1730 = 1050,
        _1800 = 1080, _1830 = 1110, _1900 = 1140, _1930 = 1170, _2000 = 1200, _2030 = 1230,
        _2100 = 1260, _2130 = 1290, _2200 = 1320, _2230 = 1350, _2300 = 1380, _2330 = 1410
    }
}
