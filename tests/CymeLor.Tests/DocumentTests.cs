/*
 * Checks Document behaviour through GraphicDocument: the order of group and item events, the
 * exceptions raised on misuse, and that loading a library lets a script name one of its stroke
 * classes. DotStroke is that class; this test assembly is loaded as a library from its own file
 * path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using CymeLor.Documents;
using CymeLor.Graphic;
using Xunit;

namespace CymeLor.Tests
{
    /// <summary>
    /// A stroke class of this library, known to scripts only once the library is loaded.
    /// </summary>
    public class DotStroke : PaintStroke
    {
        public DotStroke(string[] strokeValues) : base(strokeValues) { }

        protected override GraphicsPath ComputePath(Painter painter)
        {
            GraphicsPath path = new GraphicsPath();
            // Draws a one-pixel square at the stroke's first point.
            path.AddRectangle(new Rectangle(StrokePoint.GetAbsolutePoints(Points, painter)[0], new Size(1, 1)));
            return path;
        }
    }

    public class DocumentTests
    {
        [Fact]
        public void GroupsAndItemsAreAddedAndRemovedWithTheirEvents()
        {
            GraphicDocument document = new GraphicDocument();
            Assert.Equal("Layer #1", document.Layers[0].Name);
            List<string> events = new List<string>();
            document.GroupAdded += (s, e) => events.Add("group+");
            document.GroupRemoved += (s, e) => events.Add("group- " + e.Group.Name);
            document.ItemAdded += (s, e) => events.Add("item+ " + e.Group.Name);
            document.ItemRemoved += (s, e) => events.Add("item- " + e.Group.Name);
            document.Cleared += (s, e) => events.Add("cleared");
            List<object> changed = new List<object>();
            document.PropertyChanged += (s, e) => changed.Add(e.Info);

            GraphicLayer layer = new GraphicLayer();
            document.AddGroup(layer);
            // Layer names are given on adding and keep counting up within the document: this is
            // the second, and the layer present after Clear below is the third, so Clear does not
            // restart them.
            Assert.Equal("Layer #2", layer.Name);
            ScriptedItem item = new ScriptedItem();
            document.AddItem(item, layer);
            Assert.Same(document, item.Document);
            Assert.Same(item, document.Layers[1].GraphicItems[0]);
            document.Remove(item);
            Assert.Null(item.Document);
            document.Remove(layer);
            document.Clear();

            // The final "group+" shows Clear adding a default layer after it raises Cleared.
            Assert.Equal(new[] { "group+", "item+ Layer #2", "item- Layer #2", "group- Layer #2", "cleared", "group+" }, events);
            Assert.Contains(item, changed);
            Assert.Equal(1, document.Layers.Count);
            Assert.Equal("Layer #3", document.Layers[0].Name);
        }

        [Fact]
        public void MisuseRaisesTheDocumentErrors()
        {
            GraphicDocument document = new GraphicDocument(), other = new GraphicDocument();
            ScriptedItem item = new ScriptedItem();
            // Assert.Throws matches the exact type, so a null argument must raise plain
            // ArgumentException, not a subclass.
            Assert.Throws<ArgumentException>(() => document.AddGroup(null));
            Assert.Throws<ArgumentException>(() => document.AddItem(null, document.Layers[0]));
            Assert.Throws<ArgumentException>(() => document.AddItem(item, other.Layers[0]));
            Assert.Throws<ArgumentException>(() => document.Remove(other.Layers[0]));
            // An item in no group has no document, so it does not belong to this one.
            Assert.Throws<ArgumentException>(() => document.Remove(item));
            // Reusing a group or item already owned elsewhere raises InvalidOperationException,
            // unlike the argument errors above.
            Assert.Throws<InvalidOperationException>(() => document.AddGroup(other.Layers[0]));
            other.AddItem(item, other.Layers[0]);
            Assert.Throws<InvalidOperationException>(() => document.AddItem(item, document.Layers[0]));
            Assert.Throws<ArgumentException>(() => document.Remove(item));
            // The load failure is rethrown with the file name in its message.
            ArgumentException e = Assert.Throws<ArgumentException>(() => document.LoadLibrary("no-such-library.dll"));
            Assert.Contains("no-such-library.dll", e.Message);
        }

        [Fact]
        public void LoadedLibraryMakesItsStrokeClassUsableByName()
        {
            GraphicDocument document = new GraphicDocument();
            ScriptedItem item = new ScriptedItem();
            item.Script = "stroke: Dot\npoints: (0;0)";
            // Before the library is loaded, "Dot" names no known class and the script yields no
            // stroke.
            Assert.Empty(item.Strokes);
            int loaded = 0;
            document.LibraryLoaded += (s, e) => loaded++;

            // SaveTools keeps its library list in a static field, so DotStroke stays findable for
            // later tests in the same process.
            document.LoadLibrary(typeof(DotStroke).Assembly.Location);
            // The second call finds the same assembly already listed and returns without raising
            // the event.
            document.LoadLibrary(typeof(DotStroke).Assembly.Location);
            // Parses the script again so the class name is looked up now that the library is
            // registered.
            item.RefreshParse();

            Assert.IsType<DotStroke>(Assert.Single(item.Strokes));
            Assert.Equal(1, loaded);
            // A count of two means the document already held one library before these calls.
            Assert.Equal(2, document.Libraries.Count);
        }
    }
}
