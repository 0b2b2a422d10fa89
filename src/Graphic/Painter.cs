using System.Drawing;

namespace CymeLor.Graphic
{
    /// <summary>
    /// Paints one item; strokes, paths, numbers and points reach their item through it.
    /// </summary>
    public abstract class Painter
    {
        GraphicItem _item;

        public GraphicItem Item
        {
            get { return _item; }
            internal set { _item = value; }
        }

        public abstract void PaintItem(Graphics g);
    }

    /// <summary>
    /// Paints a ScriptedItem's strokes, laying them out again first when the item is marked.
    /// </summary>
    public class ScriptedPainter : Painter
    {
        public override void PaintItem(Graphics g)
        {
            ScriptedItem item = (ScriptedItem)this.Item;
            PaintStroke[] strokes = item.Strokes;
            if (item.BoundsChanged)
            {
                foreach (StrokeProperty property in item.ItemProps)
                    property.AssignTo(item, this);
                foreach (PaintStroke stroke in strokes)
                {
                    stroke.AntiAlias = item.AntiAlias;
                    stroke.UpdateDynamic(this);
                }
                item.BoundsChanged = false;
            }
            foreach (PaintStroke stroke in strokes)
                stroke.Paint(g, this);
        }
    }
}
