namespace QuaviZo.sources
{
    /// <summary>
    /// Layout of the schedule grid the hour blocks are drawn on (ClassesBasiques_cs.cs hourBlock): the grid day
    /// starts at startHour and spans nbHours, one slice of TimeSlotSliceHeight per TimeSlot seconds.
    /// </summary>
    public static class ScheduleSettings
    {
        public static int startHour = 10;
        public static int nbHours = 24;
        public static int TimeSlot = 900;
        public static double TimeSlotSliceHeight = 20;
        public static double extentedHeightSchedulerElement = 50;
        public static double DayColumnWidth = 150;
    }
}
