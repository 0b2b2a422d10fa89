using System;
using System.Drawing.Imaging;
using System.IO;
using CymeLor.Graphic;

namespace CymeLor.Example
{
    /// <summary>
    /// Draws a script file into a document, saves it, loads it back and exports the loaded one:
    /// CymeLor.Example.exe script.txt output  writes output.xml and output.png.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            GraphicDocument document = new GraphicDocument();
            ScriptedItem item = new ScriptedItem();
            item.Script = File.ReadAllText(args[0]);
            document.AddItem(item, document.Layers[0]);
            document.SaveDocument(args[1] + ".xml");
            Console.WriteLine("wrote " + args[1] + ".xml");

            GraphicDocument loaded = new GraphicDocument();
            loaded.LoadDocument(args[1] + ".xml");
            loaded.SaveImage(args[1] + ".png", ImageFormat.Png);
            Console.WriteLine("wrote " + args[1] + ".png");
        }
    }
}
