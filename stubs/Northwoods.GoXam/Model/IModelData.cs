// Stand-in for Northwoods GoXam's model data plumbing: what the diagram needs from node and link data whatever their key types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace Northwoods.GoXam.Model
{
    /// <summary>The node and link data of a model, and word of changes to them.</summary>
    internal interface IModelSource
    {
        IEnumerable NodesSource { get; }

        IEnumerable LinksSource { get; }

        event EventHandler Changed;
    }

    internal interface IModelData
    {
        object CopyData();
    }

    internal interface INodeModelData : IModelData
    {
        string Text { get; }

        Point Location { get; }
    }

    internal interface ILinkModelData : IModelData
    {
        IEnumerable<Point> Points { get; set; }
    }
}
