/*
 * Holds a settable list of arbitrary objects in its Data property.
 */
namespace POSApp.Views
{
    using System.Collections.Generic;

    public class Content
    {
        #region Public Properties

        public List<object> Data { get; set; }

        #endregion Public Properties
    }
}
