/*
 * Turns a plain-text stroke description into a drawable GDI+ shape and paints it. Parse reads one
 * block, starting at its "stroke:" line, into a subclass chosen by the first value. It keeps the
 * pen, brush, point and text values and the dotted property lines on the instance, and hands other
 * keys to the subclass's ParseToken. UpdateDynamic must then run against a Painter to turn those
 * values into a GraphicsPath, Brush and Pen. The brush step reads the path just built. Paint draws
 * the result under a rotation transform, and subclasses supply the shape through ComputePath,
 * mostly by delegating to PathCreator.
 */
using System;
using System.Collections.Generic;
using CymeLor.Documents;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CymeLor.Graphic {
    public abstract class PaintStroke : IDisposable {

        #region Private vars
        /// <summary>
        /// UpdateDynamic rebuilds the pen and brush each time it runs, and ImageStroke loads the
        /// image. Dispose releases all three.
        /// </summary>
        private Pen _pen;
        private Brush _brush;
        private Image _image;

        /// <summary>
        /// PrepareGraphics reads these. _antiAlias picks smoothed or unsmoothed drawing, and _angle
        /// is the rotation in degrees about _rotationCenter.
        /// </summary>
        private bool _antiAlias = true;
        private float _angle = 0;

        /// <summary>
        /// These hold the raw comma-separated values of the "brush:" and "pen:" lines and the
        /// "text:" value. They stay text until UpdateDynamic has a Painter to resolve them against.
        /// </summary>
        internal string[] BrushValues;
        internal string[] PenValues;
        internal string Text;

        /// <summary>
        /// It starts empty rather than null, so ComputePath overrides can read Points.Length on a
        /// stroke that had no "points:" line.
        /// </summary>
        private StrokePoint[] _points = new StrokePoint[0];
        private Point _rotationCenter = new Point(0, 0);

        /// <summary>
        /// Parse assigns the values of the "stroke:" line here after the subclass constructor has
        /// already read them.
        /// </summary>
        private string[] _strokeValues;
        #endregion

        /// <summary>
        /// Holds the transform that was current before PrepareGraphics rotated the Graphics.
        /// UnprepareGraphics restores and disposes it, so the two calls must come in pairs.
        /// </summary>
        private Matrix _savedTransform;

        /// <summary>
        /// Parse collects dotted property lines here for the section they follow. Each one is
        /// applied through StrokeProperty.AssignTo to the pen, the brush or the stroke itself once
        /// that object exists.
        /// </summary>
        internal List<StrokeProperty> PenProps = new List<StrokeProperty>();
        internal List<StrokeProperty> BrushProps = new List<StrokeProperty>();
        internal List<StrokeProperty> StrokeProps = new List<StrokeProperty>();

        /// <summary>
        /// Because it is private, the string[] constructor is the only one that derived classes
        /// outside this class can chain to.
        /// </summary>
        private PaintStroke() { }

        /// <summary>
        /// Stores nothing itself. Subclasses read their own extra values from strokeValues, where
        /// index 0 is the shape name.
        /// </summary>
        public PaintStroke(string[] strokeValues) {
        }

        public StrokePoint[] Points {
            get { return _points; }
            set { _points = value; }
        }

        private GraphicsPath _path;
        public GraphicsPath Path {
            get { return _path; }
            set { _path = value; }
        }

        public Pen Pen { get { return _pen; } set { _pen = value; } }
        public Brush Brush { get { return _brush; } set { _brush = value; } }
        public Image Image { get { return _image; } set { _image = value; } }
        public bool AntiAlias { get { return _antiAlias; } set { _antiAlias = value; } }
        public float RotationAngle { get { return _angle; } set { _angle = value; } }
        public Point RotationCenter { get { return _rotationCenter; } set { _rotationCenter = value; } }

        /// <summary>
        /// Line ends that end an unbraced token value and a "//" comment.
        /// </summary>
        private static readonly char[] NEW_LINE_CHARS = new char[] { '\n', '\r' };

        /// <summary>
        /// Reads each parenthesised group, so "(0;0)(1;1)" gives two points. Groups that
        /// StrokePoint marks Invalid are dropped, so the result can be shorter than the number of
        /// groups, or empty.
        /// </summary>
        protected static StrokePoint[] StringToPoints(string text) {
            Parser parser = new Parser(text);
            List<StrokePoint> points = new List<StrokePoint>();
            while (parser.HasMoreText) {
                StrokePoint p = StrokePoint.Parse(parser.GetStringBetween("(", ")"));
                if (!p.Invalid) points.Add(p);
                parser.GoToNext("(");
            }
            return points.ToArray();
        }

        /// <summary>
        /// Spreads colours evenly over 0..1 for the interpolation blend. Four colours give the
        /// positions 0, 1/3, 2/3 and 1. pos[0] stays 0 from array initialisation. A single colour
        /// is doubled, so it fills from 0 to 1.
        /// </summary>
        private ColorBlend CreateBlend(Color[] colors) {
            if (colors.Length == 1) colors = new Color[] { colors[0], colors[0] };
            float[] pos = new float[colors.Length];

            int last = pos.Length - 1;
            pos[last] = 1f;
            for (int i = 1; i < last; i++) {
                pos[i] = (1f / last) * i;
            }

            ColorBlend blend = new ColorBlend();
            blend.Colors = colors;
            blend.Positions = pos;

            return blend;
        }


        /// <summary>
        /// BrushValues[0] picks the kind of brush, and the colours after it are HTML colours such
        /// as "#ff0000". A missing or unknown kind, or too few values, gives null, and Paint then
        /// skips the fill. The path-based kinds build on _path, so ComputePath must have run first.
        /// </summary>
        protected virtual Brush ParseBrush(Painter painter) {
            if (BrushValues != null) {
                Brush brush = null;
                switch (BrushValues[0]) {
                    case "solid":
                        if(BrushValues.Length > 1){
                            brush = new SolidBrush(ColorTranslator.FromHtml(BrushValues[1]));
                        }
                        break;
                    case "gradient":
                        // This needs the kind, at least two colours and, as the last value, the
                        // points text. The first two of those points set the gradient line.
                        if (BrushValues.Length > 3) {
                            Point[] points = StrokePoint.GetAbsolutePoints(StringToPoints(BrushValues[BrushValues.Length - 1]), painter);
                            // Five values or more give Length - 2 colours, for example three for
                            // "gradient, a, b, c, points". The end colours also go to the
                            // constructor, but InterpolationColors then spreads all of them at
                            // CreateBlend's even positions.
                            if (BrushValues.Length > 4) {
                                Color[] colors = new Color[BrushValues.Length - 2];
                                for(int i = 0; i < colors.Length; i++){
                                    colors[i] = ColorTranslator.FromHtml(BrushValues[i + 1]);
                                }
                                LinearGradientBrush blendBrush = new LinearGradientBrush(
                                    points[0],
                                    points[1],
                                    colors[0],
                                    colors[colors.Length - 1]);
                                blendBrush.InterpolationColors = CreateBlend(colors);
                                brush = blendBrush;
                            } else if (points.Length > 1) {
                                brush = new LinearGradientBrush(
                                    points[0],
                                    points[1],
                                    ColorTranslator.FromHtml(BrushValues[1]),
                                    ColorTranslator.FromHtml(BrushValues[2]));
                            }
                        }
                        break;
                    case "path":
                    case "radial":
                    case "elliptic":
                        // Every value after the kind is a colour, so "radial, #ffffff, #000000"
                        // gives two.
                        if (BrushValues.Length > 1) {
                            Color[] colors = new Color[BrushValues.Length - 1];
                            for(int i = 0; i < colors.Length; i++){
                                colors[i] = ColorTranslator.FromHtml(BrushValues[i + 1]);
                            }
                            // radial and elliptic use the colours as an interpolation blend. path
                            // instead assigns them to the path's points as SurroundColors.
                            if (BrushValues[0].Equals("radial") || BrushValues[0].Equals("elliptic")) {
                                PathGradientBrush blendBrush;
                                if (BrushValues[0].Equals("elliptic")) {
                                    // The ellipse is the path's bounding rectangle scaled by the
                                    // square root of 2 about its centre. That ellipse passes
                                    // through the rectangle's corners, so the gradient covers the
                                    // whole shape. Bounds of 100 × 50 become 141.4 × 70.7, offset
                                    // by (-20.7, -10.4).
                                    GraphicsPath ellipsePath = new GraphicsPath();
                                    RectangleF bounds = _path.GetBounds();
                                    float height = bounds.Height * (float)Math.Sqrt(2d);
                                    float width = bounds.Width * (float)Math.Sqrt(2d);
                                    bounds.Offset((bounds.Width - width) / 2f, (bounds.Height - height) / 2f);
                                    bounds.Width = width;
                                    bounds.Height = height;
                                    ellipsePath.AddEllipse(bounds);
                                    blendBrush = new PathGradientBrush(ellipsePath);
                                    ellipsePath.Dispose();
                                } else {
                                    blendBrush = new PathGradientBrush(_path);
                                }
                                blendBrush.InterpolationColors = CreateBlend(colors);
                                brush = blendBrush;
                            } else {
                                // SurroundColors gives the colours to the path's points in turn,
                                // and GDI+ rejects more colours than the path has points.
                                PathGradientBrush blendBrush = new PathGradientBrush(_path);
                                blendBrush.SurroundColors = colors;
                                brush = blendBrush;
                            }
                        }
                        break;
                    default: brush = null; break;
                }

                // Dotted properties under "brush:" are applied after the brush is built, so they
                // can override what the kind set up.
                if (brush != null) {
                    for (int i = 0; i < BrushProps.Count; i++) {
                        BrushProps[i].AssignTo(brush, painter);
                    }
                }

                return brush;
            } else return null;
        }

        /// <summary>
        /// PenValues[0] is an HTML colour and PenValues[1] is a StrokeNumber width resolved against
        /// the painter. With fewer than two values there is no pen, and Paint draws no outline.
        /// </summary>
        protected virtual Pen ParsePen(Painter painter) {
            if (PenValues != null && PenValues.Length > 1){
                Color color = ColorTranslator.FromHtml(PenValues[0]);
                StrokeNumber number = StrokeNumber.Parse(PenValues[1]);
                float width = number.ToAbsolute(painter);
                Pen pen = new Pen(color, width);
                for (int i = 0; i < PenProps.Count; i++) {
                    PenProps[i].AssignTo(pen, painter);
                }
                return pen;
            } else return null;
        }

        /// <summary>
        /// Builds a pen in the same way as ParsePen, from the same PenValues and PenProps.
        /// </summary>
        protected virtual Pen ParseFont(Painter painter) {
            if (PenValues != null && PenValues.Length > 1) {
                Color color = ColorTranslator.FromHtml(PenValues[0]);
                StrokeNumber number = StrokeNumber.Parse(PenValues[1]);
                float width = number.ToAbsolute(painter);
                Pen pen = new Pen(color, width);
                for (int i = 0; i < PenProps.Count; i++) {
                    PenProps[i].AssignTo(pen, painter);
                }
                return pen;
            } else return null;
        }

        /// <summary>
        /// May return null, for example when PathCreator gets too few points, and Paint then draws
        /// nothing for this stroke.
        /// </summary>
        protected abstract GraphicsPath ComputePath(Painter painter);

        /// <summary>
        /// The order matters: brush parsing reads the freshly computed _path. Old GDI+ objects are
        /// disposed and cleared first to release handles. Any exception is swallowed, which leaves
        /// what was not yet rebuilt empty, so the stroke is painted without it.
        /// </summary>
        public void UpdateDynamic(Painter painter) {
            try {
                if (_brush != null) { _brush.Dispose(); _brush = null; }
                if (_pen != null) { _pen.Dispose(); _pen = null; }
                if (_path != null) { _path.Dispose(); _path = null; }
                _path = ComputePath(painter);
                _brush = ParseBrush(painter);
                _pen = ParsePen(painter);

                // Dotted properties under "stroke:" run last and apply to the stroke itself, after
                // the path, brush and pen exist.
                for (int i = 0; i < StrokeProps.Count; i++) {
                    StrokeProps[i].AssignTo(this, painter);
                }
            } catch { }
        }

        /// <summary>
        /// The drawing order is fill, then outline, then image, so the whole pen stays visible.
        /// </summary>
        public void Paint(Graphics g, Painter painter) {
            // A null path, whether from too few points or a failed UpdateDynamic, skips the image
            // as well as the fill and the outline.
            if (Path != null) {
                PrepareGraphics(g, painter);
                if (Brush != null) g.FillPath(Brush, Path);
                if (Pen != null) g.DrawPath(Pen, Path);
                if (Image != null) {
                    // The image is stretched to the path's bounding rectangle, not clipped to the
                    // shape of the path.
                    g.DrawImage(Image, Path.GetBounds());
                }
                UnprepareGraphics(g);
            }
        }

        /// <summary>
        /// Maps the first "stroke:" value to a subclass and passes all the values on, so the
        /// constructor can read the extras. Other names go to
        /// SaveTools.CreateInstanceWithoutNamespace with "Stroke" appended, so "Star" asks for
        /// StarStroke. Parse gives up when the result is null.
        /// </summary>
        private static PaintStroke CreateStroke(string[] strokeValues) {
            PaintStroke stroke;
            switch (strokeValues[0]) {
                case "Arc": stroke = new ArcStroke(strokeValues); break;
                case "Ellipse": stroke = new EllipseStroke(strokeValues); break;
                case "Image": stroke = new ImageStroke(strokeValues); break;
                case "Polygon": stroke = new PolygonStroke(strokeValues); break;
                case "Lines": stroke = new LinesStroke(strokeValues); break;
                case "Curves": stroke = new CurvesStroke(strokeValues); break;
                case "Rectangle": stroke = new RectangleStroke(strokeValues); break;
                case "RoundRectangle": stroke = new RoundRectangleStroke(strokeValues); break;
                case "Point": stroke = new PointStroke(strokeValues); break;
                case "Path": stroke = new PathStroke(strokeValues); break;
                case "Text": stroke = new TextStroke(strokeValues); break;
                default:
                    stroke = (PaintStroke)SaveTools.CreateInstanceWithoutNamespace(strokeValues[0] + "Stroke", new object[]{ strokeValues });
                    break;
            }
            return stroke;
        }

        /// <summary>
        /// A null list, as after "points:" or "text:" or before any section, drops the property
        /// without notice.
        /// </summary>
        private static void AddPropertyTo(List<StrokeProperty> list, string name, string value) {
            if(list != null){
                StrokeProperty prop = new StrokeProperty();
                prop.Value = value;
                prop.Name = name;
                list.Add(prop);
            }
        }

        /// <summary>
        /// A value in braces may span several lines. Otherwise the value runs to the end of the
        /// line. Comments are stripped in both cases.
        /// </summary>
        private static string GetTokenValue(Parser parser) {
            parser.SkipBlanks();
            string value;
            if (parser.ContinuesWith("{")) {
                value = parser.GetStringBetween("{", "}");
                parser.SkipNext("}");
            } else value = parser.GetStringUntil(NEW_LINE_CHARS);
            value = ClearString(value);
            return value;
        }

        /// <summary>
        /// Takes the same two forms as GetTokenValue but splits them on commas. Each part is
        /// cleared of comments and trimmed.
        /// </summary>
        private static string[] GetTokenValues(Parser parser, string separator) {
            parser.SkipBlanks();
            string[] values;
            if (parser.ContinuesWith("{")) {
                parser.SkipNext("{");
                values = parser.GetStringsUntil("}", ",");
                parser.SkipNext("}");
            } else values = parser.GetStringsUntil(NEW_LINE_CHARS, ",");
            for (int i = 0; i < values.Length; i++) {
                values[i] = ClearString(values[i]);
            }
            return values;
        }

        /// <summary>
        /// Removes each "//" up to the next line end, or to the end of the text, then trims.
        /// "#ff0000 // main\n" becomes "#ff0000". Any "//" counts as a comment, even one inside a
        /// value such as a file path. Each removal shortens the text, so the loop stops once none
        /// remains.
        /// </summary>
        private static string ClearString(string text) {
            int start;
            while (true) { 
                start = text.IndexOf("//");
                if(start < 0){
                    break;
                }
                int end = text.IndexOfAny(NEW_LINE_CHARS, start);
                if (end < 0) end = text.Length;
                text = text.Remove(start, end - start);
                continue;
            }
            return text.Trim();
        }

        /// <summary>
        /// Reads one stroke and reports in parsedChars how far it got, so a caller can parse the
        /// next stroke from there. "stroke: Rectangle\nbrush: solid, #ff0000\npoints: (0;0)(1;1)"
        /// yields a RectangleStroke with a red brush. parsedChars counts characters of the
        /// comment-stripped text, so it differs from the input whenever comments were removed.
        /// </summary>
        public static PaintStroke Parse(string text, out int parsedChars) {
            PaintStroke stroke = null;
            Parser parser = new Parser(ClearString(text));
            // The first key is read before the loop. Each pass handles one key and then reads the
            // next, so the key is always known when its ':' is skipped.
            string token = parser.GetStringUntil(":");
            object parent = null;
            string value;
            string[] tokenValues;
            // props tracks the section that dotted properties belong to. A stroke, pen or brush
            // line sets it, and a points or text line clears it.
            List<StrokeProperty> props = null;
            while (parser.HasMoreText) {
                parser.SkipNext(":");
                switch (token) {
                    case "stroke":
                        tokenValues = GetTokenValues(parser, ",");
                        stroke = CreateStroke(tokenValues);
                        if(stroke == null){
                            // An unknown shape ends parsing with no stroke, but parsedChars still
                            // tells the caller where parsing stopped.
                            parsedChars = parser.CurrentPosition;
                            return null;
                        }
                        stroke._strokeValues = tokenValues;
                        parent = stroke;
                        props = stroke.StrokeProps;
                        break;
                    case "pen":
                        tokenValues = GetTokenValues(parser, ",");
                        stroke.PenValues = tokenValues;
                        props = stroke.PenProps;
                        parent = null;
                        break;
                    case "brush":
                        stroke.BrushValues = GetTokenValues(parser, ",");
                        props = stroke.BrushProps;
                        parent = null;
                        break;
                    case "points":
                        value = GetTokenValue(parser);
                        stroke.Points = StringToPoints(value);
                        parent = null;
                        props = null;
                        break;
                    case "text":
                        stroke.Text = GetTokenValue(parser);
                        parent = null;
                        props = null;
                        break;
                    default:
                        // A key starting with "." becomes a property of the most recent stroke,
                        // pen or brush section.
                        if (token.StartsWith(".")) {
                            value = GetTokenValue(parser);
                            AddPropertyTo(props, token.Substring(1), value);
                        } else {
                            // Other keys go to the subclass's ParseToken, such as PathStroke's
                            // add, join and close. Before any stroke exists, their line is
                            // skipped.
                            if (stroke != null) stroke.ParseToken(token, GetTokenValues(parser, ",")); else {
                                parser.SkipNextBlock(NEW_LINE_CHARS);
                            }
                        }
                        break;
                }
                parser.SkipBlanks();
                // A second "stroke:" ends this stroke and is left unread for the next call.
                if (parser.ContinuesWith("stroke:")) {
                    break;
                }
                token = parser.GetStringUntil(":");
            }
            parsedChars = parser.CurrentPosition;
            return stroke;
        }

        /// <summary>
        /// Hook for keys that a subclass handles. The base ignores them.
        /// </summary>
        protected virtual void ParseToken(string token, string[] values) { }

        public override string ToString() {
            return @"stroke: " + GetType().Name;
        }

        /// <summary>
        /// Rotates the drawing by _angle degrees about _rotationCenter, on top of whatever
        /// transform g already has. Only the transform is restored afterwards, so the smoothing
        /// mode stays set on g.
        /// </summary>
        private void PrepareGraphics(Graphics g, Painter painter) {
            _savedTransform = g.Transform;
            if (_antiAlias) g.SmoothingMode = SmoothingMode.AntiAlias;
            else g.SmoothingMode = SmoothingMode.None;
            Matrix m = g.Transform;
            m.RotateAt(_angle, _rotationCenter);
            g.Transform = m;
            m.Dispose();
        }
        
        private void UnprepareGraphics(Graphics g) {
            g.Transform = _savedTransform;
            _savedTransform.Dispose();
        }

        /// <summary>
        /// Also disposes the image that ImageStroke loaded, so the stroke owns it.
        /// </summary>
        public virtual void Dispose() {
            if (_brush != null) _brush.Dispose();
            if (_pen != null) _pen.Dispose();
            if (_path != null) _path.Dispose();
            if (_image != null) _image.Dispose();
        }
    }

    /// <summary>
    /// Builds one path from several shapes given on add, join and close lines, in the order they
    /// appear.
    /// </summary>
    sealed class PathStroke : PaintStroke {

        /// <summary>
        /// One queued piece of the path. PathType 1 to 7 selects the PathCreator call in
        /// ComputePath, and 0 selects none. FloatInfo1 and FloatInfo2 carry angles, tension or
        /// radius, depending on the type. An entry with Close set carries no shape and only closes
        /// the current figure.
        /// </summary>
        private class PathInfo {
            public StrokeNumber FloatInfo1;
            public StrokeNumber FloatInfo2;
            public StrokePoint[] Points;
            public int PathType;
            public bool Joined = true;
            public bool Close = false;
        }

        private List<PathInfo> _strokes = new List<PathInfo>();

        public PathStroke(string[] strokeValues) : base(strokeValues) { }

        /// <summary>
        /// add starts a new figure, join connects the piece to the previous figure, and close ends
        /// the current one. The first value names the shape, and the rest override its defaults. An
        /// unknown shape is still queued with PathType 0 and draws nothing.
        /// </summary>
        protected override void ParseToken(string token, string[] values) {
            base.ParseToken(token, values);
            bool joined;
            switch (token) {
                case "add": joined = false; break;
                case "join": joined = true; break;
                case "close":
                    PathInfo cp = new PathInfo();
                    cp.Close = true;
                    _strokes.Add(cp);
                    return;
                default: return;
            }
            PathInfo newPath = new PathInfo();
            newPath.Joined = joined;
            switch (values[0]) {
                case "Arc":
                    // An optional number is read only when the points text still follows it. So
                    // "Arc, a, points" sets only the start angle, and the end keeps its 360!
                    // default.
                    newPath.FloatInfo1 = StrokeNumber.Parse(values.Length > 2 ? values[1] : "0!");
                    newPath.FloatInfo2 = StrokeNumber.Parse(values.Length > 3 ? values[2] : "360!");
                    newPath.Points = StringToPoints(values.Length > 1 ? values[values.Length - 1] : "(0;0)(1;1)");
                    newPath.PathType = 1;
                    break;
                case "Ellipse":
                    newPath.Points = StringToPoints(values.Length > 1 ? values[1] : "(0;0)(1;1)");
                    newPath.PathType = 2;
                    break;
                case "Polygon":
                    newPath.Points = StringToPoints(values.Length > 1 ? values[1] : "(0.5;0)(1;1)(0;1)");
                    newPath.PathType = 3;
                    break;
                case "Lines":
                    newPath.Points = StringToPoints(values.Length > 1 ? values[1] : "(0;0)(1;1)");
                    newPath.PathType = 4;
                    break;
                case "Curves":
                    newPath.FloatInfo1 = StrokeNumber.Parse(values.Length > 2 ? values[1] : "0.5!");
                    newPath.Points = StringToPoints(values.Length > 1 ? values[values.Length - 1] : "(0;0)(1;1)");
                    newPath.PathType = 5;
                    break;
                case "Rectangle":
                    newPath.Points = StringToPoints(values.Length > 1 ? values[1] : "(0;0)(1;1)");
                    newPath.PathType = 6;
                    break;
                case "RoundRectangle":
                    // Unlike the other shapes, the radius always comes first and the points come
                    // only from the third value. So "RoundRectangle, (0;0)(1;1)" parses the point
                    // text as the radius and uses the default points.
                    newPath.FloatInfo1 = StrokeNumber.Parse(values.Length > 1 ? values[1] : ".1");
                    newPath.Points = StringToPoints(values.Length > 2 ? values[2] : "(0;0)(1;1)");
                    newPath.PathType = 7;
                    break;
                default:
                    break;
            }
            this._strokes.Add(newPath);
        }

        /// <summary>
        /// Always returns a path, empty when no piece was built, so Paint still runs.
        /// </summary>
        protected override GraphicsPath ComputePath(Painter painter) {
            GraphicsPath path = new GraphicsPath();
            GraphicsPath piece;
            for(int i = 0; i < _strokes.Count; i++){
                PathInfo current = _strokes[i];
                switch (current.PathType) {
                    case 1: piece = PathCreator.CreateArcPath(painter, current.Points, current.FloatInfo1, current.FloatInfo2); break;
                    case 2: piece = PathCreator.CreateEllipsePath(painter, current.Points); break;
                    case 3: piece = PathCreator.CreatePolygonPath(painter, current.Points); break;
                    case 4: piece = PathCreator.CreateLinesPath(painter, current.Points); break;
                    case 5: piece = PathCreator.CreateCurvesPath(painter, current.Points, current.FloatInfo1); break;
                    case 6: piece = PathCreator.CreateRectanglePath(painter, current.Points); break;
                    case 7: piece = PathCreator.CreateRoundRectanglePath(painter, current.Points, current.FloatInfo1); break;
                    default: piece = null; break;
                }
                if (piece != null) {
                    // With Joined set, AddPath connects the piece's first figure to the path's
                    // last one. Winding fill keeps areas where pieces overlap in the same
                    // direction filled, instead of cancelling them out.
                    path.AddPath(piece, current.Joined);
                    path.FillMode = FillMode.Winding;
                    piece.Dispose();
                }
                if (current.Close) path.CloseFigure();
            }
            return path;
        }
    }

    sealed class LinesStroke : PaintStroke {
        public LinesStroke(string[] strokeValues) : base(strokeValues) { }
        protected override GraphicsPath ComputePath(Painter painter) {
            return PathCreator.CreateLinesPath(painter, Points);
        }
    }

    sealed class EllipseStroke : PaintStroke {
        public EllipseStroke(string[] strokeValues) : base(strokeValues) { }
        protected override GraphicsPath ComputePath(Painter painter) {
            return PathCreator.CreateEllipsePath(painter, Points);
        }
    }

    sealed class RectangleStroke : PaintStroke {
        public RectangleStroke(string[] strokeValues) : base(strokeValues) { }
        protected override GraphicsPath ComputePath(Painter painter) {
            return PathCreator.CreateRectanglePath(painter, Points);
        }
    }

    sealed class RoundRectangleStroke : PaintStroke {
        public StrokeNumber AngleRadius;

        public RoundRectangleStroke(string[] strokeValues)
            : base(strokeValues) {
            // With no second value, only Value is set to 0.2, so the radius keeps its default
            // Relative mode.
            if (strokeValues.Length > 1) AngleRadius = StrokeNumber.Parse(strokeValues[1]);
            else AngleRadius.Value = 0.2f;
        }

        protected override GraphicsPath ComputePath(Painter painter) {
            return PathCreator.CreateRoundRectanglePath(painter, Points, AngleRadius);
        }
    }

    sealed class CurvesStroke : PaintStroke {
        public StrokeNumber Tension;

        public CurvesStroke(string[] strokeValues)
            : base(strokeValues) {
                // The default tension is 0.5, relative to the canvas.
                if (strokeValues.Length > 1) Tension = StrokeNumber.Parse(strokeValues[1]);
                else {
                    Tension.Value = 0.5f;
                    Tension.Relative = NumberRelative.ToCanvas;
                }
            }

        protected override GraphicsPath ComputePath(Painter painter) {
            return PathCreator.CreateCurvesPath(painter, Points, Tension);
        }
    }

    sealed class PolygonStroke : PaintStroke {
        public PolygonStroke(string[] strokeValues) : base(strokeValues) { }
        protected override GraphicsPath ComputePath(Painter painter) {
            return PathCreator.CreatePolygonPath(painter, Points);
        }
    }

    sealed class ArcStroke : PaintStroke {
        public StrokeNumber StartAngle;
        public StrokeNumber EndAngle;

        public ArcStroke(string[] strokeValues)
            : base(strokeValues) {
            // The defaults of 0 and 360 draw the full ellipse outline, because CreateArcPath
            // sweeps from the start angle to the end angle.
            if (strokeValues.Length > 1) StartAngle = StrokeNumber.Parse(strokeValues[1]);
            else StartAngle.Value = 0;
            if (strokeValues.Length > 2) EndAngle = StrokeNumber.Parse(strokeValues[2]);
            else EndAngle.Value = 360;
        }

        protected override GraphicsPath ComputePath(Painter painter) {
            return PathCreator.CreateArcPath(painter, Points, StartAngle, EndAngle);
        }
    }

    sealed class PointStroke : PaintStroke {
        public StrokeNumber Width;
        public StrokeNumber Height;
        public PointStroke(string[] strokeValues) : base(strokeValues) {
            // The default size is 1 × 1, relative to the canvas.
            if (strokeValues.Length > 1) Width = StrokeNumber.Parse(strokeValues[1]);
            else {
                Width.Value = 1;
                Width.Relative = NumberRelative.ToCanvas;
            }
            if (strokeValues.Length > 2) Height = StrokeNumber.Parse(strokeValues[2]);
            else {
                Height.Value = 1;
                Height.Relative = NumberRelative.ToCanvas;
            }
        }

        /// <summary>
        /// Only the first point is used. With no point, the empty path lets Paint run without
        /// drawing anything visible.
        /// </summary>
        protected override GraphicsPath ComputePath(Painter painter){
            if (Points.Length > 0) {
                return PathCreator.CreatePointPath(painter, Points[0], Width, Height);
            } else { return new GraphicsPath(); }
        }
    }

    /// <summary>
    /// "stroke: Text, font name, font size" draws the stroke's text inside the rectangle of its
    /// two points.
    /// </summary>
    sealed class TextStroke : PaintStroke {
        public string FontName;
        public StrokeNumber FontSize;

        public TextStroke(string[] strokeValues) : base(strokeValues) {
            // With no name, the generic sans-serif family is used, and the size defaults to ".1".
            FontName = strokeValues.Length > 1 ? strokeValues[1] : FontFamily.GenericSansSerif.Name;
            FontSize = StrokeNumber.Parse(strokeValues.Length > 2 ? strokeValues[2] : ".1");
        }

        protected override GraphicsPath ComputePath(Painter painter) {
            // The text comes from the "text:" line. With no text, the path is empty.
            return PathCreator.CreateTextPath(painter, Text, FontName, FontSize, Points);
        }
    }

    /// <summary>
    /// "stroke: Image, file" draws the image file inside the rectangle of its two points; without
    /// a file only the pen and brush draw the rectangle.
    /// </summary>
    sealed class ImageStroke : PaintStroke {
        public ImageStroke(string[] strokeValues) : base(strokeValues) {
            // The file is loaded once, during Parse, so a missing file makes Parse throw.
            if (strokeValues.Length > 1) Image = Image.FromFile(strokeValues[1]);
        }

        protected override GraphicsPath ComputePath(Painter painter) {
            return PathCreator.CreateRectanglePath(painter, Points);
        }
    }
}
