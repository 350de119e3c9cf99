/*
 * Holds one UserLog row: its ID, owning UserID, title, context text and creation time.
 */
using System;

namespace SELSATORModel
{
    public class UserLog
    {
        public Guid ID { get; set; }
        public int UserID { get; set; }
        public string LogTitle { get; set; }
        public string LogContext { get; set; }
        public DateTime CreatDate { get; set; }
    }
}
