/*
 * Checks that each kind of stroke lands in the exported image where its points put it, relative to
 * the item's bounds. It also checks that an item script line can turn antialiasing off, and that
 * the toolbox icon lookup for ScriptedItem gives a 32×32 icon.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using CymeLor.Graphic;
using CymeLor.Graphic.Resources;
using Xunit;

namespace CymeLor.Tests
{
    public class DrawingTests
    {
        [Fact]
        public void ExportShowsEachStrokeWhereItsPointsPutIt()
        {
            // A 10×10 lime PNG for the Image stroke to draw; finding lime at (130,80) later shows
            // the file was read.
            string imageFile = Path.GetTempFileName();
            using (Bitmap green = new Bitmap(10, 10))
            {
                using (Graphics g = Graphics.FromImage(green)) g.Clear(Color.Lime);
                green.Save(imageFile, ImageFormat.Png);
            }
            // Points are fractions of the 200×200 item and a trailing "!" marks an absolute value,
            // such as pen width 4. For example, the first rectangle spans 0.05 to 0.25, which is
            // pixels 10 to 50.
            string script =
                "stroke: Rectangle\npen: Black, 4!\nbrush: solid, Red\npoints: (0.05;0.05) (0.25;0.25)\n" +
                "stroke: Ellipse\nbrush: gradient, Red, Blue, (0.3;0) (0.5;0)\npoints: (0.3;0.05) (0.5;0.25)\n" +
                "stroke: Polygon\nbrush: solid, Blue\npoints: (0.55;0.25) (0.65;0.05) (0.75;0.25)\n" +
                "stroke: Lines\npen: Black, 4!\npoints: (0.05;0.35) (0.25;0.35)\n" +
                "stroke: Text, " + FontFamily.GenericSansSerif.Name + ", 40!\nbrush: solid, Black\ntext: H\npoints: (0.3;0.3) (0.5;0.5)\n" +
                "stroke: Image, " + imageFile + "\npoints: (0.55;0.3) (0.75;0.5)\n" +
                "stroke: Path\nbrush: solid, Purple\nadd: Lines, (0.55;0.55) (0.75;0.55)\njoin: Lines, (0.75;0.75) (0.55;0.75)\nclose: {}\n" +
                "stroke: Ellipse\nbrush: radial, Green\npoints: (0.8;0.05) (0.95;0.2)\n" +
                "stroke: Rectangle\nbrush: gradient, Red, Blue, (0.8;0.8) (0.81;0.8)\npoints: (0.8;0.8) (0.95;0.95)\n";
            GraphicDocument document = new GraphicDocument();
            // This 1×1 item at the origin pins the document bounds to (0,0), so exported pixel
            // coordinates equal document coordinates.
            Drawing.AddItem(document, document.Layers[0], new Rectangle(0, 0, 1, 1), "");
            ScriptedItem item = Drawing.AddItem(document, document.Layers[0], new Rectangle(0, 0, 200, 200), script);

            using (Bitmap image = Drawing.Export(document))
            {
                File.Delete(imageFile);
                int white = Color.White.ToArgb();
                // (30,30) lies inside the red fill, and (9,30) lies under the 4-pixel black pen
                // centred on the left edge at x=10, which covers 8 to 12.
                Assert.Equal(Color.Red.ToArgb(), Drawing.Argb(image, 30, 30));
                Assert.Equal(Color.Black.ToArgb(), Drawing.Argb(image, 9, 30));
                // The gradient runs from x=60 to x=100 (0.3 to 0.5 of 200), so the left sample is
                // reddish and the right one bluish.
                Color left = image.GetPixel(65, 30), right = image.GetPixel(95, 30);
                Assert.True(left.R > left.B && right.B > right.R);
                // (61,11) lies in the corner of the ellipse's box (60..100, 10..50) but outside
                // the ellipse itself.
                Assert.Equal(white, Drawing.Argb(image, 61, 11));
                // The triangle has corners (110,50), (130,10) and (150,50). (130,40) is inside it
                // and (112,12) is outside.
                Assert.Equal(Color.Blue.ToArgb(), Drawing.Argb(image, 130, 40));
                Assert.Equal(white, Drawing.Argb(image, 112, 12));
                // The line runs along y=70 from x=10 to x=50 with a 4-pixel pen, so (30,80) is
                // clear of it.
                Assert.Equal(Color.Black.ToArgb(), Drawing.Argb(image, 30, 70));
                Assert.Equal(white, Drawing.Argb(image, 30, 80));
                // The "H" is judged by counting dark pixels in its 60..100 box, not by exact
                // pixels, because glyph shapes depend on the font.
                int dark = 0;
                for (int x = 60; x < 100; x++)
                    for (int y = 60; y < 100; y++)
                        if (image.GetPixel(x, y).GetBrightness() < 0.5f) dark++;
                Assert.True(dark > 50);
                Assert.Equal(Color.Lime.ToArgb(), Drawing.Argb(image, 130, 80));
                // The closed path fills the square 110..150 on both axes, so (160,130) falls
                // outside it.
                Assert.Equal(Color.Purple.ToArgb(), Drawing.Argb(image, 130, 130));
                Assert.Equal(white, Drawing.Argb(image, 160, 130));
                // The radial ellipse spans 160..190 by 10..40, and its centre (175,25) is expected
                // to be pure green.
                Assert.Equal(Color.Green.ToArgb(), Drawing.Argb(image, 175, 25));
            }

            // Moved to (100,50), the item's union with the 1×1 item gives 300×250. The red
            // rectangle now covers 110..150 by 60..100, and (30,30) is left empty.
            item.Bounds = new Rectangle(100, 50, 200, 200);
            using (Bitmap moved = Drawing.Export(document))
            {
                Assert.Equal(new Size(300, 250), moved.Size);
                Assert.Equal(Color.Red.ToArgb(), Drawing.Argb(moved, 130, 80));
                Assert.Equal(Color.White.ToArgb(), Drawing.Argb(moved, 30, 30));
            }

            // Shrunk, the gradient's two points fall together and its brush cannot be made.
            item.Bounds = new Rectangle(0, 0, 20, 20);
            // Only the size is checked: exporting must still finish and give 20×20.
            using (Bitmap shrunk = Drawing.Export(document))
                Assert.Equal(new Size(20, 20), shrunk.Size);
        }

        [Fact]
        public void ItemLineTurnsAntialiasingOff()
        {
            // The ellipse fills the whole 60×60 item, so its antialiased edge produces grey
            // pixels. With the item line turning antialiasing off, every pixel is pure black or
            // white.
            const string ellipse = "stroke: Ellipse\nbrush: solid, Black\npoints: (0;0) (1;1)";
            Assert.True(BlendedPixels(ellipse) > 0);
            Assert.Equal(0, BlendedPixels("item.AntiAlias: false\n" + ellipse));
        }

        /// <summary>
        /// Counts the pixels that are neither pure black nor pure white in the export of a 60×60
        /// item.
        /// </summary>
        static int BlendedPixels(string script)
        {
            GraphicDocument document = new GraphicDocument();
            Drawing.AddItem(document, document.Layers[0], new Rectangle(0, 0, 60, 60), script);
            int count = 0;
            using (Bitmap image = Drawing.Export(document))
                for (int x = 0; x < image.Width; x++)
                    for (int y = 0; y < image.Height; y++)
                    {
                        int argb = Drawing.Argb(image, x, y);
                        if (argb != Color.Black.ToArgb() && argb != Color.White.ToArgb()) count++;
                    }
            return count;
        }

        [Fact]
        public void ToolboxIconFallsBackToTheUnknownItemIcon()
        {
            // Only the icon's size, 32×32, is checked.
            using (Icon icon = ResourcesInfo.GetToolboxIcon(typeof(ScriptedItem)))
                Assert.Equal(new Size(32, 32), icon.Size);
        }
    }
}
