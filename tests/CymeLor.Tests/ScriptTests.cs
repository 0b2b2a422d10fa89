using System.Drawing;
using System.Drawing.Drawing2D;
using CymeLor.Graphic;
using Xunit;

namespace CymeLor.Tests
{
    public class ScriptTests
    {
        /// <summary>
        /// The script opens with an item line before any stroke. The rectangle has a dash style set
        /// on its pen and a braced, multi-line points list with two malformed points. The Lines
        /// stroke uses LF line ends, a braced brush and an absolute point.
        /// </summary>
        const string Script =
            "item.Visible: true\r\n" +
            "stroke: Rectangle\r\n" +
            "pen: Red, 3!\r\n" +
            ".DashStyle: Dash\r\n" +
            "points: {(0;0)\r\n  (x;1) (1)\r\n  (1;1)}\r\n" +
            "stroke: Lines\n" +
            "brush: { solid,\n Blue }\n" +
            "points: (0.5;0) (0.5;1) (1!;2!)\n";

        [Fact]
        public void StrokeIsReadTokenByTokenUpToTheNextStroke()
        {
            int length;
            // The item line comes before any stroke, so the first call returns null but still
            // reports the length it read.
            Assert.Null(PaintStroke.Parse(Script, out length));
            string rest = Script.Substring(length);
            PaintStroke first = PaintStroke.Parse(rest, out length);
            rest = rest.Substring(length);
            PaintStroke second = PaintStroke.Parse(rest, out length);

            Assert.Equal("stroke: RectangleStroke", first.ToString());
            // Only (0;0) and (1;1) remain; "(x;1)" and "(1)" are the kinds of point that Parse
            // marks Invalid.
            Assert.Equal(2, first.Points.Length);
            // The first stroke stops just before the next "stroke:" line, so the rest begins with
            // it.
            Assert.StartsWith("stroke: Lines", rest);
            Assert.Equal("stroke: LinesStroke", second.ToString());
            Assert.Equal(3, second.Points.Length);
            // (1!;2!) is absolute: its Y is kept as 2 and marked ToCanvas.
            Assert.Equal(NumberRelative.ToCanvas, second.Points[2].Y.Relative);
            Assert.Equal(2f, second.Points[2].Y.Value);
        }

        [Fact]
        public void ScriptedItemLaysOutItsStrokesOnItsBounds()
        {
            ScriptedItem item = new ScriptedItem();
            item.Bounds = new Rectangle(10, 20, 100, 50);
            // Comments at the start and after "Rectangle" must not change the stroke count.
            item.Script = "// comment\n" + Script.Replace("Rectangle", "Rectangle // first");
            Assert.Equal(2, item.Strokes.Length);

            using (Bitmap bitmap = new Bitmap(200, 100))
            using (Graphics g = Graphics.FromImage(bitmap))
                item.Painter.PaintItem(g);

            PaintStroke rectangle = item.Strokes[0];
            Assert.Equal(3f, rectangle.Pen.Width);
            Assert.Equal(DashStyle.Dash, rectangle.Pen.DashStyle);
            Assert.Equal(Color.Red.ToArgb(), rectangle.Pen.Color.ToArgb());
            // (0;0)-(1;1) on bounds (10,20,100,50) maps to the item's full rectangle.
            Assert.Equal(new RectangleF(10, 20, 100, 50), rectangle.Path.GetBounds());
            Assert.Equal(Color.Blue.ToArgb(), ((SolidBrush)item.Strokes[1].Brush).Color.ToArgb());
            // (0.5;0) gives (10+50, 20) = (60,20) and (0.5;1) gives (60,70), while the absolute
            // (1!;2!) stays at (1,2) with no offset from the bounds.
            Assert.Equal(new PointF[] { new PointF(60, 20), new PointF(60, 70), new PointF(1, 2) }, item.Strokes[1].Path.PathPoints);
        }

        [Fact]
        public void NumbersArePartsOfTheItemUnlessMarkedAbsolute()
        {
            ScriptedItem item = new ScriptedItem();
            item.Bounds = new Rectangle(10, 20, 100, 50);
            Painter painter = item.Painter;

            // For this 100×50 item, the spaced " 0.5 " resolves to 25, while "0.5!" stays 0.5.
            Assert.Equal(25f, StrokeNumber.Parse(" 0.5 ").ToAbsolute(painter));
            Assert.Equal(0.5f, StrokeNumber.Parse("0.5!").ToAbsolute(painter));
            Assert.Throws<System.FormatException>(() => StrokeNumber.Parse("half"));

            StrokePoint point = StrokePoint.Parse("0.5; 4!");
            // X is 10 + 0.5×100 = 60, and Y is the absolute 4.
            Assert.Equal(new Point(60, 4), point.ToAbsolutePoint(painter));
            point = StrokePoint.Parse("3;4!");
            // With ToItem, X is 10 + 3 = 13: the raw number is added to the item's left and not
            // scaled.
            point.X.Relative = NumberRelative.ToItem;
            Assert.Equal(new Point(13, 4), point.ToAbsolutePoint(painter));
            // One coordinate, a non-numeric coordinate, or three coordinates each make a point
            // Invalid.
            Assert.True(StrokePoint.Parse("1").Invalid);
            Assert.True(StrokePoint.Parse("1;x").Invalid);
            Assert.True(StrokePoint.Parse("1;2;3").Invalid);
        }

        [Fact]
        public void PropertiesAreSetByTypeAndUnknownNamesAreLeftAlone()
        {
            ScriptedItem item = new ScriptedItem();
            item.Bounds = new Rectangle(0, 0, 100, 50);
            ScriptedPainter painter = (ScriptedPainter)item.Painter;
            using (Pen pen = new Pen(Color.Black))
            {
                // For the 100×50 item, the relative width 0.1 becomes 5. The colour is read from
                // hex, the dash style from its enum name, and an unknown name is skipped without
                // an exception.
                Assign(pen, "Width", "0.1", painter);
                Assign(pen, "Color", "#00FF00", painter);
                Assign(pen, "DashStyle", "Dot", painter);
                Assign(pen, "NoSuchProperty", "1", painter);
                Assert.Equal(5f, pen.Width);
                Assert.Equal(Color.Lime.ToArgb(), pen.Color.ToArgb());
                Assert.Equal(DashStyle.Dot, pen.DashStyle);
            }
            // The new bounds (1,2,3,4) feed the later RotationCenter, so (1;0.5) gives x = 1 + 1×3
            // = 4 and y = 2 + 0.5×4 = 4.
            Assign(item, "Bounds", "1, 2, 3, 4", painter);
            Assign(item, "AntiAlias", "false", painter);
            Assert.Equal(new Rectangle(1, 2, 3, 4), item.Bounds);
            Assert.False(item.AntiAlias);
            item.Script = "stroke: Ellipse";
            Assign(item.Strokes[0], "RotationCenter", "(1;0.5)", painter);
            Assert.Equal(new Point(4, 4), item.Strokes[0].RotationCenter);
        }

        /// <summary>
        /// Sets one named property from its script text through StrokeProperty, as a script line
        /// would.
        /// </summary>
        static void Assign(object target, string name, string value, Painter painter)
        {
            StrokeProperty property = new StrokeProperty();
            property.Name = name;
            property.Value = value;
            property.AssignTo(target, painter);
        }
    }
}
