/*
 * Plain data record for one booking event, with its name, description, time span, type, creator,
 * area, room and timestamp; string fields start empty.
 */
using System;

namespace QuaviZo.booking
{
    public class grrEvent
    {
        public int			id = 0;
        public string		name = "";
        public string		description = "";
        public DateTime		startTime;
        public DateTime		endTime;
        public string		type = "";
        public string		create_by = "";
        public string		area_name = "";
        public string		room_name = "";
        public DateTime		timestamp;

        public grrEvent()
        {
        }
    }
}
