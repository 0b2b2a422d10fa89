/*
 * Checks document-level behaviour: bounds are the union of items across layers, and export is
 * sized to that union. Adding and removing a layer both raise PropertyChanged carrying the layer.
 * Export fills the back colour and draws the pen over the fill. Parsing null clears an item's
 * strokes without breaking later exports.
 */
using System.Collections.Generic;
using System.Drawing;
using CymeLor.Graphic;
using Xunit;

namespace CymeLor.Tests
{
    public class SlipTests
    {
        [Fact]
        public void BoundsTakeEveryLayerAndSkipEmptyOnes()
        {
            GraphicDocument document = new GraphicDocument();
            Drawing.AddItem(document, document.Layers[0], new Rectangle(10, 10, 10, 10), "");
            GraphicLayer second = new GraphicLayer();
            document.AddGroup(second);
            Drawing.AddItem(document, second, new Rectangle(30, 30, 10, 10), "");
            // The union of (10,10)-(20,20) and (30,30)-(40,40) is 10..40 on both axes, so 30×30 at
            // (10,10).
            Assert.Equal(new Rectangle(10, 10, 30, 30), document.GetBounds());

            // Here the default first layer stays empty. A 50×50 export shows that the empty layer
            // adds nothing, not even the origin.
            GraphicDocument onlySecond = new GraphicDocument();
            GraphicLayer layer = new GraphicLayer();
            onlySecond.AddGroup(layer);
            Drawing.AddItem(onlySecond, layer, new Rectangle(100, 100, 50, 50), "");
            using (Bitmap image = Drawing.Export(onlySecond))
                Assert.Equal(new Size(50, 50), image.Size);
        }

        [Fact]
        public void LayerNotificationsCarryTheLayer()
        {
            GraphicDocument document = new GraphicDocument();
            List<object> infos = new List<object>();
            document.PropertyChanged += (s, e) => infos.Add(e.Info);
            GraphicLayer layer = new GraphicLayer();
            document.AddGroup(layer);
            document.Remove(layer);
            // Two notifications arrive, one from AddGroup and one from Remove, and each carries
            // the layer.
            Assert.Equal(new object[] { layer, layer }, infos);
        }

        [Fact]
        public void ExportFillsTheBackColorAndDrawsThePenOverTheFill()
        {
            GraphicDocument document = new GraphicDocument();
            document.BackColor = Color.Yellow;
            // The rectangle spans 20..80, and its 10-pixel pen centred on the edge covers 15..25.
            // So (23,50) is black, (26,50) is the white fill, and (5,5) shows the yellow back
            // colour. Antialiasing is off so these colours are exact.
            Drawing.AddItem(document, document.Layers[0], new Rectangle(0, 0, 100, 100),
                "item.AntiAlias: false\nstroke: Rectangle\npen: Black, 10!\nbrush: solid, White\npoints: (0.2;0.2) (0.8;0.8)");
            using (Bitmap image = Drawing.Export(document))
            {
                Assert.Equal(Color.Yellow.ToArgb(), Drawing.Argb(image, 5, 5));
                Assert.Equal(Color.Black.ToArgb(), Drawing.Argb(image, 23, 50));
                Assert.Equal(Color.White.ToArgb(), Drawing.Argb(image, 26, 50));
            }
        }

        [Fact]
        public void ParsingNullLeavesNoDisposedStrokes()
        {
            GraphicDocument document = new GraphicDocument();
            ScriptedItem item = Drawing.AddItem(document, document.Layers[0], new Rectangle(0, 0, 10, 10),
                "stroke: Rectangle\npen: Black, 1!\npoints: (0;0) (1;1)");
            // The first export paints the strokes once, and the second checks that painting still
            // works after Parse(null) has left no strokes.
            Drawing.Export(document).Dispose();
            item.Parse(null);
            Assert.Empty(item.Strokes);
            Drawing.Export(document).Dispose();
        }
    }
}
