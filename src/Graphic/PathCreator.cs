/*
 * Converts relative stroke points into GDI+ paths. Each method resolves its points, and any
 * StrokeNumber sizes or angles, against a Painter and adds one shape to a new GraphicsPath. Most
 * builders return null when they get too few points, and callers treat that as nothing to draw.
 * CreateTextPath returns an empty path instead. The caller disposes whatever comes back.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

namespace CymeLor.Graphic {
    sealed class PathCreator {

        public static GraphicsPath CreateLinesPath(Painter painter, StrokePoint[] points) {
            if (points.Length > 1) {
                GraphicsPath path = new GraphicsPath();
                path.AddLines(StrokePoint.GetAbsolutePoints(points, painter));
                return path;
            } else return null;
        }

        /// <summary>
        /// The first two points are opposite corners, so (10,20) and (110,70) give the 100 × 50 box
        /// at (10,20). Any further points are ignored. The rectangle and arc builders read their
        /// points the same way.
        /// </summary>
        public static GraphicsPath CreateEllipsePath(Painter painter, StrokePoint[] points) {
            if (points.Length > 1) {
                GraphicsPath path = new GraphicsPath();
                Point[] rectanglePoints = StrokePoint.GetAbsolutePoints(points, painter);
                path.AddEllipse(
                    rectanglePoints[0].X,
                    rectanglePoints[0].Y,
                    rectanglePoints[1].X - rectanglePoints[0].X,
                    rectanglePoints[1].Y - rectanglePoints[0].Y);
                return path;
            } else return null;
        }

        public static GraphicsPath CreateRectanglePath(Painter painter, StrokePoint[] points) {
            if (points.Length > 1) {
                GraphicsPath path = new GraphicsPath();
                Point[] rectanglePoints = StrokePoint.GetAbsolutePoints(points, painter);
                Rectangle rectangle = new Rectangle(
                    rectanglePoints[0].X,
                    rectanglePoints[0].Y,
                    rectanglePoints[1].X - rectanglePoints[0].X,
                    rectanglePoints[1].Y - rectanglePoints[0].Y);
                path.AddRectangle(rectangle);
                return path;
            } else return null;
        }

        public static GraphicsPath CreateRoundRectanglePath(Painter painter, StrokePoint[] points, StrokeNumber angleRadius) {
            if (points.Length > 1) {
                GraphicsPath path = new GraphicsPath();
                Point[] rectanglePoints = StrokePoint.GetAbsolutePoints(points, painter);

                int x = rectanglePoints[0].X;
                int y = rectanglePoints[0].Y;
                int width = rectanglePoints[1].X - x;
                int height = rectanglePoints[1].Y - y;
                // The cast happens before the doubling, so an absolute radius of 7.6 becomes 7 and
                // the corner arcs are 14 wide: radius here is really the arc diameter. The arcs
                // run clockwise from the upper left, GDI+ joins them with straight edges, and
                // CloseFigure adds the last edge.
                int radius = (int)angleRadius.ToAbsolute(painter) * 2;

                // An absolute radius below 1 truncates to 0, which gives a plain rectangle.
                if (radius > 0) {
                    // Arc upper left 
                    path.AddArc(x, y, radius, radius, 180, 90);

                    // Arc upper right 
                    path.AddArc(x + width - radius, y, radius, radius, 270, 90);

                    // Arc lower right 
                    path.AddArc(x + width - radius, y + height - radius, radius, radius, 0, 90);

                    // Arc lower left 
                    path.AddArc(x, y + height - radius, radius, radius, 90, 90);

                    path.CloseFigure();
                } else {
                    Rectangle rectangle = new Rectangle(
                            x, y, width, height);
                    path.AddRectangle(rectangle);
                }
                return path;
            } else return null;
        }

        /// <summary>
        /// The tension is resolved like any StrokeNumber, and a tension of 0 gives straight
        /// segments.
        /// </summary>
        public static GraphicsPath CreateCurvesPath(Painter painter, StrokePoint[] points, StrokeNumber tension) {
                if (points.Length > 1) {
                    GraphicsPath path = new GraphicsPath();
                    path.AddCurve(StrokePoint.GetAbsolutePoints(points, painter), tension.ToAbsolute(painter));
                    return path;
                } else return null;
        }

        public static GraphicsPath CreatePolygonPath(Painter painter, StrokePoint[] points) {
            // A polygon needs three points, so two give null.
            if (points.Length > 2) {
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(StrokePoint.GetAbsolutePoints(points, painter));
                return path;
            } else return null;
        }

        public static GraphicsPath CreateArcPath(Painter painter, StrokePoint[] points, StrokeNumber startAngle, StrokeNumber endAngle) {
            if (points.Length > 1) {
                GraphicsPath path = new GraphicsPath();
                Point[] rectanglePoints = StrokePoint.GetAbsolutePoints(points, painter);
                float fromAngle = startAngle.ToAbsolute(painter);
                // The second number is an end angle, not a sweep. A start of 90 and an end of 360
                // sweep 270 degrees clockwise from 90.
                float sweepAngle = endAngle.ToAbsolute(painter) - fromAngle;
                path.AddArc(
                    rectanglePoints[0].X,
                    rectanglePoints[0].Y,
                    rectanglePoints[1].X - rectanglePoints[0].X,
                    rectanglePoints[1].Y - rectanglePoints[0].Y,
                    fromAngle,
                    sweepAngle
                    );
                return path;
            } else return null;
            }

        public static GraphicsPath CreateTextPath(Painter painter, string text, string fontName, StrokeNumber fontSize, StrokePoint[] layoutRectangle) {
            // An unknown font name makes this constructor throw, and the catch in UpdateDynamic
            // absorbs it.
            FontFamily fontFamily = new FontFamily(fontName);

            if (fontFamily != null) {
                GraphicsPath path = new GraphicsPath();
                if (!string.IsNullOrEmpty(text)) {
                    Point[] rectanglePoints = StrokePoint.GetAbsolutePoints(layoutRectangle, painter);
                    if(rectanglePoints.Length >= 2){
                        Rectangle layoutRect = new Rectangle(
                            rectanglePoints[0].X,
                            rectanglePoints[0].Y,
                            rectanglePoints[1].X - rectanglePoints[0].X,
                            rectanglePoints[1].Y - rectanglePoints[0].Y);

                        float emSize = fontSize.ToAbsolute(painter);
                        // With a default StringFormat, the text starts at the top left of the box
                        // and wraps at its width.
                        StringFormat strFormat = new StringFormat();
                        path.AddString(text, fontFamily, (int)FontStyle.Regular, emSize, layoutRect, strFormat);
                        strFormat.Dispose();
                    }
                }

                fontFamily.Dispose();
                return path;
            } else return null;
        }

        /// <summary>
        /// Centres an ellipse on the point. The halves round down, so a width of 5 at x = 10 spans
        /// from 8 to 13.
        /// </summary>
        public static GraphicsPath CreatePointPath(Painter painter, StrokePoint center, StrokeNumber pointWidth, StrokeNumber pointHeight) {
            GraphicsPath path = new GraphicsPath();
            Point p = center.ToAbsolutePoint(painter);
            int width = (int)pointWidth.ToAbsolute(painter);
            int height = (int)pointHeight.ToAbsolute(painter);
            path.AddEllipse(p.X - width / 2, p.Y - height / 2, width, height);
            return path;
        }

    }
}
