/*
 * Holds a picture category's Guid ID, the only field the category lookups fill.
 */
using System;

namespace SELSATORModel
{
    public class PicCateg
    {
        public Guid ID { get; set; }
    }
}
