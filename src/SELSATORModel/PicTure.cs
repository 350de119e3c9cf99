/*
 * Holds one picture: its ID, its category's ID, and its PicName, PicUrl and PicUpTime.
 */
using System;

namespace SELSATORModel
{
    public class PicTure
    {
        public Guid ID { get; set; }
        public Guid PicCategID { get; set; }
        public string PicName { get; set; }
        public string PicUrl { get; set; }
        public DateTime PicUpTime { get; set; }
    }
}
