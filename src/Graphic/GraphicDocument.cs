/*
 * Keeps a drawing document made of layers and renders them into an image file. Layers are the
 * document groups of layer type, and each holds graphic items. A cached layer list is rebuilt from
 * the groups only after a flag is set, so every group change, clear or load sets that flag. Event
 * overrides keep at least one layer present, name unnamed layers with a running number and raise
 * PropertyChanged so listeners refresh their layout. The bounds of all items set the size and
 * origin of the exported bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;

namespace CymeLor.Graphic
{
    [CymeLor.Documents.SaveThisClass]
    public class GraphicDocument : CymeLor.Documents.Document, INotifyPropertyChanged
    {
        #region Initialization

        private GraphicItemCollection _items = new GraphicItemCollection();
        private GraphicLayerCollection _layers = new GraphicLayerCollection();
        /// <summary>
        /// True means _layers is stale and will be rebuilt from Groups on the next read of Layers.
        /// </summary>
        private bool _refreshLayersCache = true;
        /// <summary>
        /// Used only to name layers that arrive without a name. It only grows, so the numbers of
        /// removed layers are not reused.
        /// </summary>
        private int _layerIndex = 0;

        internal void RequireRefreshLayerList()
        {
            _refreshLayersCache = true;
        }

        public GraphicDocument()
        {
            // A new document always starts with one layer, and then the location of this class's
            // own assembly file is passed to LoadLibrary.
            EnsureDefaultLayer();
            LoadLibrary(this.GetType().Assembly.Location);
        }

        private void EnsureDefaultLayer()
        {
            // The flag is set before Layers is read, so the count reflects the current groups
            // rather than a stale cache.
            _refreshLayersCache = true;
            if (this.Layers.Count == 0)
            {
                GraphicLayer layer = new GraphicLayer();
                this.AddGroup(layer);
            }
        }

        Color _backColor = Color.White;

        [CymeLor.Documents.SaveThisProperty(typeof(CymeLor.Documents.ColorFormatter))]
        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        #endregion

        #region Properties

        public GraphicLayerCollection Layers
        {
            get
            {
                if (_refreshLayersCache)
                {
                    // The rebuild keeps group order, so Layers[0] is the first layer-type group
                    // found in Groups.
                    _layers.Clear();
                    foreach (CymeLor.Documents.DocumentGroup group in this.Groups)
                        if (group is GraphicLayer)
                            _layers.Add((GraphicLayer)group);
                    _refreshLayersCache = false;
                }
                return _layers;
            }
        }

        #endregion

        #region Bounds management

        /// <summary>
        /// Returns the smallest rectangle holding the items of every layer; empty layers are
        /// skipped wherever they stand.
        /// </summary>
        public Rectangle GetBounds()
        {
            Rectangle bounds = Rectangle.Empty;
            for (int i = 0; i < Layers.Count; i++)
            {
                GraphicItemCollection items = Layers[i].GraphicItems;
                if (items.Count > 0)
                    bounds = bounds.IsEmpty ? GetItemsBounds(items) : Rectangle.Union(bounds, GetItemsBounds(items));
            }
            return bounds;
        }

        public static Rectangle GetItemsBounds(GraphicItemCollection items)
        {
            // p0 starts at the largest int and p1 at the smallest, so the first item sets both.
            // Items (10,20,30,40) and (0,50,5,5) give p0 (0,20) and p1 (40,60), which is Rectangle
            // (0,20,40,40).
            Point p0 = new Point(int.MaxValue, int.MaxValue), p1 = new Point(int.MinValue, int.MinValue);
            int itemCounter = 0;
            if (items.Count == 0) return Rectangle.Empty;
            foreach (GraphicItem item in items)
            {
                Rectangle tempBounds = item.Bounds;
                itemCounter++;
                if (tempBounds.X < p0.X) p0.X = tempBounds.X;
                if (tempBounds.Y < p0.Y) p0.Y = tempBounds.Y;
                if (tempBounds.X + tempBounds.Width > p1.X) p1.X = tempBounds.X + tempBounds.Width;
                if (tempBounds.Y + tempBounds.Height > p1.Y) p1.Y = tempBounds.Y + tempBounds.Height;
            }
            if (itemCounter > 0) return new Rectangle(p0.X, p0.Y, p1.X - p0.X, p1.Y - p0.Y);
            else return Rectangle.Empty;
        }

        #endregion

        /// <summary>
        /// Renders visible items of every layer onto a BackColor bitmap sized to GetBounds; a null
        /// format saves as BMP.
        /// </summary>
        public void SaveImage(string fileName, ImageFormat format)
        {
            Rectangle bounds = GetBounds();
            Bitmap bmp = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(bmp);
            SolidBrush back = new SolidBrush(BackColor);
            try
            {
                g.FillRectangle(back, 0, 0, bounds.Width, bounds.Height);
                // Shifting by the negated bounds origin draws the point (bounds.X, bounds.Y) at
                // pixel (0,0). With bounds at (-5,10), everything moves 5 right and 10 up.
                g.TranslateTransform(-bounds.X, -bounds.Y);

                foreach (GraphicLayer layer in Layers)
                {
                    foreach (GraphicItem item in layer.GraphicItems)
                    {
                        if (item.Visible)
                        {
                            item.Painter.PaintItem(g);
                        }
                    }
                }
                bmp.Save(fileName, format ?? ImageFormat.Bmp);
            }
            finally
            {
                back.Dispose();
                bmp.Dispose();
                g.Dispose();
            }
        }

        #region Document events

        protected override void OnCleared(CymeLor.Documents.DocumentActionEventArgs e)
        {
            base.OnCleared(e);

            // Clearing removes the groups, so a fresh default layer is added and listeners get
            // DOCUMENT_CLEARED instead of a layout refresh.
            EnsureDefaultLayer();
            _refreshLayersCache = true;

            this.NotifyDocumentCleared();
        }

        protected override void OnItemRemoved(CymeLor.Documents.DocumentActionEventArgs e)
        {
            base.OnItemRemoved(e);

            NotifyPropertyChanged(e.Item);
        }

        protected override void OnItemAdded(CymeLor.Documents.DocumentActionEventArgs e)
        {
            base.OnItemAdded(e);

            NotifyPropertyChanged(e.Item);
        }

        protected override void OnGroupAdded(CymeLor.Documents.DocumentActionEventArgs e)
        {
            base.OnGroupAdded(e);
            _refreshLayersCache = true;
            // Only unnamed groups get a name. With _layerIndex at 2, the next unnamed group
            // becomes "Layer #3".
            if (string.IsNullOrEmpty(e.Group.Name))
            {
                _layerIndex++;
                e.Group.Name = "Layer #" + _layerIndex;
            }
            NotifyPropertyChanged(e.Group);
        }

        protected override void OnGroupRemoved(CymeLor.Documents.DocumentActionEventArgs e)
        {
            base.OnGroupRemoved(e);

            // Removing the last layer adds a new empty one, so Layers is not left empty after a
            // removal.
            EnsureDefaultLayer();
            _refreshLayersCache = true;

            NotifyPropertyChanged(e.Group);
        }

        protected override void OnLibraryLoaded(CymeLor.Documents.LoadLibraryEventArgs e)
        {
            base.OnLibraryLoaded(e);
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyDocumentCleared()
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(Notify.DOCUMENT_CLEARED));
        }
        public void NotifyPropertyChanged(CymeLor.Documents.DocumentItem item)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(Notify.REFRESH_LAYOUT, item));
        }

        #endregion

        protected override void OnDocumentLoaded()
        {
            base.OnDocumentLoaded();
            // The constructor always adds a default layer before anything is loaded. After
            // loading, the first entry in Layers is removed, and that entry is the default layer
            // when loaded layers come after it in Groups.
            this.Remove(this.Layers[0]);
            _refreshLayersCache = true;
        }

        public void NotifyPropertyChanged(CymeLor.Documents.DocumentGroup group)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(Notify.REFRESH_LAYOUT, group));
        }
    }

}
