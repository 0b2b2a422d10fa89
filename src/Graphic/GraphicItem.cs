using System.Drawing;
using CymeLor.Documents;

namespace CymeLor.Graphic
{
    /// <summary>
    /// An item drawn on the canvas inside its Bounds by its Painter.
    /// </summary>
    public class GraphicItem : DocumentItem
    {
        Rectangle _bounds = new Rectangle(0, 0, 100, 100);
        bool _visible = true;
        bool _antiAlias;
        bool _boundsChanged = true;
        PointRelativity _rotationCenterRelativity;
        Painter _painter;

        /// <summary>
        /// Setting it marks the item for a new layout and reports the change.
        /// </summary>
        [SaveThisProperty()]
        public Rectangle Bounds
        {
            get { return _bounds; }
            set
            {
                _bounds = value;
                _boundsChanged = true;
                PropertyChanged();
            }
        }

        [SaveThisProperty()]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        [SaveThisProperty()]
        public bool AntiAlias
        {
            get { return _antiAlias; }
            set { _antiAlias = value; }
        }

        public PointRelativity RotationCenterRelativity
        {
            get { return _rotationCenterRelativity; }
            set { _rotationCenterRelativity = value; }
        }

        [System.ComponentModel.Browsable(false)]
        public Painter Painter
        {
            get { return _painter; }
            set
            {
                _painter = value;
                if (_painter != null) _painter.Item = this;
            }
        }

        /// <summary>
        /// True while the painter has to lay the item out again.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool BoundsChanged
        {
            get { return _boundsChanged; }
            set { _boundsChanged = value; }
        }

        /// <summary>
        /// Tells the item's GraphicDocument that the item changed.
        /// </summary>
        public void PropertyChanged()
        {
            GraphicDocument document = this.Document as GraphicDocument;
            if (document != null)
                document.NotifyPropertyChanged(this);
        }
    }

    /// <summary>
    /// A drawing layer: a document group whose GraphicItem objects are drawn in order.
    /// </summary>
    [SaveThisClass]
    public class GraphicLayer : DocumentGroup
    {
        public GraphicItemCollection GraphicItems
        {
            get
            {
                GraphicItemCollection items = new GraphicItemCollection();
                foreach (DocumentItem item in this.Items)
                    if (item is GraphicItem)
                        items.Add((GraphicItem)item);
                return items;
            }
        }
    }

    public class GraphicItemCollection : DocumentCollection<GraphicItem>
    {
        internal void Add(GraphicItem item)
        {
            InternalList.Add(item);
        }

        internal void Clear()
        {
            InternalList.Clear();
        }
    }

    public class GraphicLayerCollection : DocumentCollection<GraphicLayer>
    {
        internal void Add(GraphicLayer layer)
        {
            InternalList.Add(layer);
        }

        internal void Clear()
        {
            InternalList.Clear();
        }
    }
}
