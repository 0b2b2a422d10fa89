/*
 * Declares enums for how numbers and points relate to the item or the canvas, for flip directions
 * as flags and for drag handles.
 */
using System;

namespace CymeLor.Graphic
{
    public enum NumberRelative { ToItemSize, ToItem, ToCanvas }

    public enum PointRelativity { ToCanvas, ToItem }

    [Flags]
    public enum FlipFlags { None = 0, Horizontally = 1, Vertically = 2, Both = 3 }

    enum DragMode { None, Canvas, Item, Top, TopRight, Right, BottomRight, Bottom, BottomLeft, Left, TopLeft }
}
