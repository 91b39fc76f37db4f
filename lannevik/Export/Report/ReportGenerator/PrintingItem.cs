/*
 * Describes one element to be drawn on a page: its kind, its target rectangle and the
 * System.Drawing resources used to draw it. Each of the three constructors fills a different
 * subset of fields, and any field a constructor skips stays null or 0. None of them sets text or
 * value.
 */
using lannevik.Export.Report;

namespace lannevik.Export.Report.ReportGenerator {
    internal class PrintingItem {
        internal ItemTypes item_type;
        internal string text;
        internal System.Drawing.Font font;
        internal System.Drawing.Pen pen;
        internal System.Drawing.Brush brush;
        internal System.Drawing.StringFormat str_format;
        internal float angle;           /// Rotation angle
        internal System.Drawing.RectangleF position;
        internal string value;          /// Text, Images, Values are text-strings
        internal System.Drawing.Bitmap bitmap;   /// Store a bitmap

        /// <summary>
        /// Sets a pen and a brush but no format or angle, so angle stays 0 and str_format stays
        /// null.
        /// </summary>
        internal PrintingItem(ItemTypes ItemType, System.Drawing.RectangleF Position, System.Drawing.Font Font, System.Drawing.Pen Pen, System.Drawing.Brush Brush) {
            this.item_type = ItemType;
            this.position = Position;
            this.font = Font;
            this.pen = Pen;
            this.brush = Brush;
        }
        /// <summary>
        /// Takes only a bitmap and an angle, so font, pen, brush and format stay null.
        /// </summary>
        internal PrintingItem(ItemTypes ItemType, System.Drawing.Bitmap Image, System.Drawing.RectangleF Position, float Angle) {
            this.item_type = ItemType;
            this.position = Position;
            this.bitmap = Image;
            this.angle = Angle;
        }
        /// <summary>
        /// Sets font, brush, format and angle, while pen stays null.
        /// </summary>
        internal PrintingItem(ItemTypes ItemType, System.Drawing.RectangleF Position, System.Drawing.Font Font, System.Drawing.Brush Brush, System.Drawing.StringFormat Format, float Angle) {
            this.item_type = ItemType;
            this.position = Position;
            this.font = Font;
            this.brush = Brush;
            this.str_format = Format;
            this.angle = Angle;
        }
    }
}
