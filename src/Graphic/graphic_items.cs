/*
 * Defines the event arguments, enums, delegates and notification interface that graphic documents
 * and items use to report changes, mouse actions, drags, selection and cursor queries. It also has
 * helpers that read images and icons from manifest resources. The local PropertyChangedEventArgs
 * carries a Notify code and an optional object instead of a property name. Resource names are
 * built from the assembly name, folder and file joined by dots.
 */
using System;
using System.Drawing;


namespace CymeLor.Graphic
{
    #region Event-args classes

    /// <summary>
    /// Inner event container
    /// </summary>
    public class PropertyChangedEventArgs : System.EventArgs
    {
        Notify _propertyId;
        object _info;
        public PropertyChangedEventArgs(Notify propertyId)
        {
            _propertyId = propertyId;
            _info = null;
        }
        /// <summary>
        /// For REFRESH_LAYOUT, GraphicDocument passes the changed item or group as info. The
        /// one-argument constructor leaves Info null.
        /// </summary>
        public PropertyChangedEventArgs(Notify propertyId, object info)
        {
            _propertyId = propertyId;
            _info = info;
        }
        public virtual Notify PropertyId
        {
            get { return _propertyId; }
        }
        public virtual object Info
        {
            get { return _info; }
        }
    }


    public class ItemMouseEventArgs : System.Windows.Forms.MouseEventArgs
    {
        /// <summary>
        /// Item is a public field that whoever raises the event must fill. The constructor only
        /// forwards the mouse data.
        /// </summary>
        public GraphicItem Item;
        public ItemMouseEventArgs(System.Windows.Forms.MouseButtons button, int clicks, int x, int y, int delta)
            : base(button, clicks, x, y, delta)
        { }
    }
    

    public class ItemDragEventArgs : System.EventArgs
    {
        public Rectangle[] InitialBounds;
        public Rectangle[] Deltas;
        public DragItemStatus Status;
        public GraphicItemCollection Items;
        public ItemDragEventArgs()
        { }
    }

    public class ItemSelectedEventArgs : System.EventArgs
    {
        public GraphicItem Item;
        public ItemSelectedEventArgs()
        { }
    }

    public class QueryCursorEventArgs : System.EventArgs
    {
        public GraphicItem ItemUnderMouse;
        public Point MouseLocation;
        public System.Windows.Forms.MouseButtons Button;
        public CursorOverlay CursorOverlay;
        public System.Windows.Forms.Cursor NewCursor;
        public QueryCursorEventArgs()
        { }
    }

    #endregion

    #region Enumerators

    /// <summary>
    /// The handler values name the eight resize grips around an item, going clockwise from the top.
    /// </summary>
    public enum CursorOverlay
    {
        Canvas,
        ItemClient,
        TopHandler,
        TopRightHandler,
        RightHandler,
        BottomRightHandler,
        BottomHandler,
        BottomLeftHandler,
        LeftHandler,
        TopLeftHandler
    }

    public enum DragItemStatus
    {
        None,
        StartDrag,
        Dragging,
        EndDrag
    }

    /// <summary>
    /// GraphicDocument raises REFRESH_LAYOUT when items or groups are added or removed, and
    /// DOCUMENT_CLEARED after a clear.
    /// </summary>
    public enum Notify
    {
        REFRESH_LAYOUT,
        DOCUMENT_CLEARED
    }

    #endregion

    #region Delegates

    public delegate void ItemDragEventHandler(object sender, ItemDragEventArgs e);
    public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
    public delegate void ItemMouseEventHandler(object sender, ItemMouseEventArgs e);
    public delegate void ItemSelectedEventHandler(object sender, ItemSelectedEventArgs e);
    public delegate void QueryCursorEventHandler(object sender, QueryCursorEventArgs e);

    #endregion

    #region Misc interfaces

    /// <summary>
    /// GraphicDocument implements this local interface rather than the System.ComponentModel one.
    /// Types of the enclosing namespace win over using directives during name lookup.
    /// </summary>
    public interface INotifyPropertyChanged
    {
        event PropertyChangedEventHandler PropertyChanged;
    }

    #endregion

    namespace Resources
    {
        using System;
        using System.Resources;
        using System.Drawing;
        public abstract class ResourcesInfo
        {
            /// <summary>
            /// This folder sits inside the resource name. In an assembly named App, "PanCanvas.cur"
            /// resolves to "App.Images.PanCanvas.cur".
            /// </summary>
            const string IMAGES_FOLDER = "Images";
            internal static System.IO.Stream GetImageStream(string resourceName)
            {
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                return asm.GetManifestResourceStream(asm.GetName().Name + "." + IMAGES_FOLDER + "." + resourceName);
            }
            public static System.IO.Stream GetStream(string resourcePath)
            {
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                return asm.GetManifestResourceStream(asm.GetName().Name + "." + resourcePath);
            }
            public static System.IO.Stream GetStream(System.Reflection.Assembly assembly, string resourcePath)
            {
                // Tries the path as a full resource name first, then with the assembly name put in
                // front. It returns null when neither exists.
                System.IO.Stream r = assembly.GetManifestResourceStream(resourcePath);
                if (r == null)
                    r = assembly.GetManifestResourceStream(assembly.GetName().Name + "." + resourcePath);
                return r;
            }

            public static System.Drawing.Icon GetToolboxIcon(System.Type graphicItemType)
            {
                System.Reflection.Assembly asm = graphicItemType.Assembly;
                // The icon's resource name is the type's assembly name, then "ToolboxIcons", then
                // the type's simple name with .ico. When that resource is missing, UnknownItem.ico
                // from this assembly is used instead.
                System.IO.Stream stream = asm.GetManifestResourceStream(asm.GetName().Name + ".ToolboxIcons." + graphicItemType.Name + ".ico");
                System.Drawing.Icon icon;
                if (stream != null)
                    icon = new Icon(stream);
                else
                    icon = new Icon(ResourcesInfo.GetStream("Images.UnknownItem.ico"));
                return icon;
            }
        }
        
        internal abstract class CanvasCursors
        {
            /// <summary>
            /// These cursors are loaded from the Images resources once, when the class is first
            /// used, and are shared by all callers.
            /// </summary>
            public static System.Windows.Forms.Cursor PanCanvas = new System.Windows.Forms.Cursor(ResourcesInfo.GetImageStream("PanCanvas.cur"));
            public static System.Windows.Forms.Cursor PanItem = new System.Windows.Forms.Cursor(ResourcesInfo.GetImageStream("PanItem.cur"));
            public static System.Windows.Forms.Cursor OverCanvas = new System.Windows.Forms.Cursor(ResourcesInfo.GetImageStream("OnCanvas.cur"));
            public static System.Windows.Forms.Cursor OverItem = new System.Windows.Forms.Cursor(ResourcesInfo.GetImageStream("OnItem.cur"));
        }
    }

    namespace Images
    {
        using System;
        using System.Reflection;
        using System.Resources;
        using System.Drawing;
        internal class ToolboxImages
        {
            public ToolboxImages()
            {
            }
        }
    }
}
