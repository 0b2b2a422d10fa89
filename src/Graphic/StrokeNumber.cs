using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace CymeLor.Graphic
{
    /// <summary>
    /// A script number: "0.5" is a fraction of the item's size, "0.5!" an absolute value on the
    /// canvas.
    /// </summary>
    public struct StrokeNumber
    {
        public float Value;
        public NumberRelative Relative;

        public static StrokeNumber Parse(string text)
        {
            StrokeNumber number;
            if (!TryParse(text, out number))
                throw new FormatException(string.Format("'{0}' is not a number.", text));
            return number;
        }

        internal static bool TryParse(string text, out StrokeNumber number)
        {
            number = new StrokeNumber();
            text = text.Trim();
            if (text.EndsWith("!"))
            {
                number.Relative = NumberRelative.ToCanvas;
                text = text.Substring(0, text.Length - 1);
            }
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number.Value);
        }

        /// <summary>
        /// Pixels or degrees: a ToItemSize value times the smaller side of the item's Bounds,
        /// any other as it is.
        /// </summary>
        public float ToAbsolute(Painter painter)
        {
            if (Relative != NumberRelative.ToItemSize) return Value;
            Rectangle bounds = painter.Item.Bounds;
            return Value * Math.Min(bounds.Width, bounds.Height);
        }
    }

    /// <summary>
    /// A script point "x;y" of two StrokeNumbers; Invalid when the text is not two numbers.
    /// </summary>
    public struct StrokePoint
    {
        public StrokeNumber X;
        public StrokeNumber Y;
        public bool Invalid;

        public static StrokePoint Parse(string text)
        {
            StrokePoint point = new StrokePoint();
            string[] values = text.Split(';');
            point.Invalid = values.Length != 2
                || !StrokeNumber.TryParse(values[0], out point.X)
                || !StrokeNumber.TryParse(values[1], out point.Y);
            return point;
        }

        /// <summary>
        /// ToItemSize: the item's left/top plus the fraction of its width/height; ToItem: the
        /// item's left/top plus the value; ToCanvas: the value.
        /// </summary>
        public Point ToAbsolutePoint(Painter painter)
        {
            Rectangle bounds = painter.Item.Bounds;
            return new Point(ToAbsolute(X, bounds.Left, bounds.Width), ToAbsolute(Y, bounds.Top, bounds.Height));
        }

        static int ToAbsolute(StrokeNumber number, int origin, int size)
        {
            switch (number.Relative)
            {
                case NumberRelative.ToItemSize: return origin + (int)Math.Round(number.Value * size);
                case NumberRelative.ToItem: return origin + (int)Math.Round(number.Value);
                default: return (int)Math.Round(number.Value);
            }
        }

        public static Point[] GetAbsolutePoints(StrokePoint[] points, Painter painter)
        {
            Point[] result = new Point[points.Length];
            for (int i = 0; i < points.Length; i++)
                result[i] = points[i].ToAbsolutePoint(painter);
            return result;
        }
    }

    /// <summary>
    /// A ".Name: value" or "item.Name: value" line of a script, set on a pen, brush, stroke or item.
    /// </summary>
    public class StrokeProperty
    {
        public string Name;
        public string Value;

        /// <summary>
        /// Sets the target's public property called Name; a target without it is left alone.
        /// Numbers go through StrokeNumber, points through StrokePoint, colours through
        /// ColorTranslator, other types through their TypeConverter.
        /// </summary>
        public void AssignTo(object target, Painter painter)
        {
            PropertyInfo property = target.GetType().GetProperty(Name);
            if (property == null || !property.CanWrite) return;
            Type type = property.PropertyType;
            object value;
            if (type == typeof(float) || type == typeof(double) || type == typeof(int))
                value = Convert.ChangeType(StrokeNumber.Parse(Value).ToAbsolute(painter), type, CultureInfo.InvariantCulture);
            else if (type == typeof(Point))
                value = StrokePoint.Parse(Value.Trim().TrimStart('(').TrimEnd(')')).ToAbsolutePoint(painter);
            else if (type == typeof(Color))
                value = ColorTranslator.FromHtml(Value);
            else
                value = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(Value);
            property.SetValue(target, value, null);
        }
    }
}
