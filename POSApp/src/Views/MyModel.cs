/*
 * A GoXam graph model of MyData nodes and MyLinkData links, both keyed by strings.
 */
using Northwoods.GoXam;
using Northwoods.GoXam.Model;

namespace POSApp.Views
{
    public class MyModel : GraphLinksModel<MyData, string, string, MyLinkData>
    {
        public MyModel() : base()
        {
        }
    }
}
