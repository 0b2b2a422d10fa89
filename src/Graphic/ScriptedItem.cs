/*
 * Makes a graphic item whose painting is described by a text script. Setting Script reparses it
 * into a list of paint strokes and a list of item property name/value pairs. Parsing first strips
 * // comments, then reads every "item." entry with the shared Parser. After that it asks
 * PaintStroke again and again to parse the next stroke from the remaining text. The constructor
 * sets a ScriptedPainter as the painter.
 */
using System;
using System.Collections.Generic;

namespace CymeLor.Graphic
{
    [CymeLor.Documents.SaveThisClass]
    public class ScriptedItem : GraphicItem
    {
        List<PaintStroke> _strokes;
        /// <summary>
        /// The default script holds only comment lines, so ClearString removes all of it and
        /// parsing it yields no strokes or properties.
        /// </summary>
        string _script =
            "// item.<property_name>: <value>" + Environment.NewLine +
            "// stroke: <type>, <parameters>" + Environment.NewLine +
            "// pen: <color>, <width>" + Environment.NewLine +
            "// brush: <type>, <parameters>" + Environment.NewLine +
            "// points: {(0;0) (1;1)}";

        internal List<StrokeProperty> ItemProps = new List<StrokeProperty>();

        public ScriptedItem()
        {
            _strokes = new List<PaintStroke>();
            this.Painter = new ScriptedPainter();
            this.RotationCenterRelativity = PointRelativity.ToCanvas;
            AntiAlias = true;
        }

        [System.ComponentModel.Editor(typeof(CymeLor.Graphic.Editors.ScriptItemEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [CymeLor.Documents.SaveThisProperty()]
        public string Script
        {
            get { return _script; }
            set
            {
                _script = value;
                Parse(_script);
            }
        }

        [System.ComponentModel.Browsable(false)]
        public PaintStroke[] Strokes { get { return _strokes.ToArray(); } }

        public void RefreshParse()
        {
            Parse(this.Script);
        }

        static string ClearString(string text)
        {
            char[] lineFeeds = new char[] { '\n', '\r' };
            int commentPos, nextLineFeed;
            while (true)
            {
                // Each pass removes text from a "//" up to, but not including, the next CR or LF,
                // or up to the end. For example "a // b\nc" becomes "a \nc" before the final Trim.
                commentPos = text.IndexOf("//");
                if (commentPos < 0)
                    break;
                nextLineFeed = text.IndexOfAny(lineFeeds, commentPos);
                if (nextLineFeed < 0)
                    nextLineFeed = text.Length;
                text = text.Remove(commentPos, nextLineFeed - commentPos);
            }
            return text.Trim();
        }

        /// <summary>
        /// Existing strokes are disposed and removed before parsing, whatever the text.
        /// </summary>
        public void Parse(string text)
        {
            // Old strokes are disposed before the list is cleared, so no stroke from an earlier
            // parse stays in use.
            foreach (PaintStroke s in this._strokes)
            {
                s.Dispose();
            }
            _strokes.Clear();
            if (text != null)
            {
                text = ClearString(text);
                char[] lineFeeds = new char[] { '\n', '\r' };
                CymeLor.Documents.Parser p = new CymeLor.Documents.Parser(text);
                ItemProps.Clear();
                // Each "item." line must contain a colon, with the name before it and the value after.
                while (p.FollowingText.IndexOf("item.") >= 0)
                {
                    p.SkipNext("item.");
                    p.SkipBlanks();
                    string[] nameAndValue = p.GetStringsUntil(lineFeeds, ":");
                    StrokeProperty sp = new StrokeProperty();
                    sp.Name = nameAndValue[0];
                    sp.Value = nameAndValue[1];
                    this.ItemProps.Add(sp);
                }
                int paintStrokeLength;
                while (text.IndexOf("stroke:") >= 0)
                {
                    PaintStroke paintStroke = PaintStroke.Parse(text, out paintStrokeLength);
                    if (paintStroke != null)
                    {
                        _strokes.Add(paintStroke);
                        // Marks the bounds as changed on the base item each time a stroke is
                        // added.
                        base.BoundsChanged = true;
                    }
                    // Dropping the consumed length moves the text on to the next "stroke:". The
                    // loop ends once none is left.
                    text = text.Remove(0, paintStrokeLength);
                }
            }
            PropertyChanged();
        }
    }
}
