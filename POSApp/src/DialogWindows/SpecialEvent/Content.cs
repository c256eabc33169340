/*
 * Holds an untyped list of objects in a settable Data property.
 */
using System;
using System.Collections.Generic;

namespace POSApp.DialogWindows.SpecialEvent
{
    public class Content
    {
        public List<Object> Data { get; set; }
    }
}
