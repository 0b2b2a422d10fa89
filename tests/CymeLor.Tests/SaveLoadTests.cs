/*
 * Saves a two-layer document to a file and loads it into a fresh document. The copy must keep the
 * translucent back colour, the layer names and their order, each item's script and bounds, and a
 * byte-identical PNG export. Input that is no document must raise LoadDocumentException, with the
 * file path in its message.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using CymeLor.Documents;
using CymeLor.Graphic;
using Xunit;

namespace CymeLor.Tests
{
    public class SaveLoadTests
    {
        [Fact]
        public void SavedDocumentLoadsBackTheSame()
        {
            GraphicDocument document = new GraphicDocument();
            document.BackColor = Color.FromArgb(200, 10, 20, 30);
            document.Layers[0].Name = "Back";
            // The script holds comments, CRLF line ends and a braced points list split over lines,
            // so the text must survive word for word, not just its parsed strokes.
            Drawing.AddItem(document, document.Layers[0], new Rectangle(5, 5, 40, 30),
                "// frame\r\nstroke: Rectangle\r\npen: Navy, 2!\r\nbrush: solid, Gold // fill\r\npoints: {(0;0)\r\n (1;1)}");
            GraphicLayer front = new GraphicLayer();
            front.Name = "Front";
            document.AddGroup(front);
            Drawing.AddItem(document, front, new Rectangle(20, 10, 50, 50),
                "stroke: Ellipse\nbrush: gradient, Red, Blue, (0;0) (1;1)\npoints: (0;0) (1;1)");
            string file = Path.GetTempFileName();
            document.SaveDocument(file);

            GraphicDocument loaded = new GraphicDocument();
            loaded.LoadDocument(file);
            File.Delete(file);

            Assert.Equal(document.BackColor, loaded.BackColor);
            Assert.Equal(new[] { "Back", "Front" }, new[] { loaded.Layers[0].Name, loaded.Layers[1].Name });
            Assert.Equal(2, loaded.Layers.Count);
            for (int i = 0; i < 2; i++)
            {
                // Each layer here holds one item, so the first original matches the single loaded
                // item.
                ScriptedItem original = (ScriptedItem)document.Layers[i].GraphicItems[0];
                ScriptedItem copy = (ScriptedItem)Assert.Single(loaded.Layers[i].GraphicItems);
                Assert.Equal(original.Script, copy.Script);
                Assert.Equal(original.Bounds, copy.Bounds);
            }
            // Equal PNG bytes show that the loaded document renders exactly like the original.
            Assert.Equal(ImageBytes(document), ImageBytes(loaded));
        }

        static byte[] ImageBytes(GraphicDocument document)
        {
            string file = Path.GetTempFileName();
            document.SaveImage(file, ImageFormat.Png);
            byte[] bytes = File.ReadAllBytes(file);
            File.Delete(file);
            return bytes;
        }

        [Fact]
        public void LoadingWhatIsNoDocumentFails()
        {
            GraphicDocument document = new GraphicDocument();
            string file = Path.GetTempFileName();
            // Deleting the fresh temporary file makes the first load point at a file that does not
            // exist.
            File.Delete(file);
            Assert.Throws<LoadDocumentException>(() => document.LoadDocument(file));
            // The cases are plain text, an XML root other than Document, an unknown group class,
            // and a BackColor that cannot be read.
            foreach (string text in new[] {
                "not a document",
                "<Drawing />",
                "<Document><Group Class='NoSuchLayer' /></Document>",
                "<Document><Property Name='BackColor'>#nope</Property></Document>" })
            {
                File.WriteAllText(file, text);
                LoadDocumentException e = Assert.Throws<LoadDocumentException>(() => document.LoadDocument(file));
                Assert.Contains(file, e.Message);
            }
            File.Delete(file);
        }
    }
}
