/*
 * Test helpers that build documents of scripted items and export them as a saved PNG read back
 * into memory. AddItem sets bounds and script before handing the item to the document. Export
 * saves through a temporary file, copies the result and deletes the file.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using CymeLor.Graphic;

namespace CymeLor.Tests
{
    /// <summary>
    /// Builds documents of scripted items and exports them as the program does, through SaveImage.
    /// </summary>
    static class Drawing
    {
        public static ScriptedItem AddItem(GraphicDocument document, GraphicLayer layer, Rectangle bounds, string script)
        {
            ScriptedItem item = new ScriptedItem();
            item.Bounds = bounds;
            item.Script = script;
            document.AddItem(item, layer);
            return item;
        }

        public static Bitmap Export(GraphicDocument document)
        {
            string file = Path.GetTempFileName();
            document.SaveImage(file, ImageFormat.Png);
            using (Bitmap saved = new Bitmap(file))
            {
                // The new Bitmap is a copy that stays usable after saved is disposed at the end of
                // the using block.
                Bitmap copy = new Bitmap(saved);
                File.Delete(file);
                return copy;
            }
        }

        public static int Argb(Bitmap bitmap, int x, int y)
        {
            return bitmap.GetPixel(x, y).ToArgb();
        }
    }
}
