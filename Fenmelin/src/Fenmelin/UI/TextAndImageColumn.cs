/*
 * A DataGridView column and cell pair that draws an image beside the text. The column installs
 * TextAndImageCell as its cell template and holds a default image and location. A cell uses its
 * own image when one is set and otherwise falls back to the column's. Setting an image on either
 * widens the padding on the image's side by the image's width or height, so the base text painting
 * stays clear of it. Paint then draws the image unscaled at that edge. The Clone overrides carry
 * the image fields along, because the grid builds columns and cells by cloning.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.UI
{
    public class TextAndImageColumn : DataGridViewTextBoxColumn
    {
        public TextAndImageColumn()
        {
            CellTemplate = new TextAndImageCell();
        }

        /// <summary>
        /// Because this override is sealed, the constructor's call to this virtual setter always
        /// runs this implementation.
        /// </summary>
        public sealed override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                base.CellTemplate = value;
            }
        }

        /// <summary>
        /// base.Clone creates an instance of the same runtime type with the base settings. The
        /// image fields are copied here because the base class does not know them. The Image object
        /// itself is shared, not duplicated.
        /// </summary>
        public override object Clone()
        {
            var c = base.Clone() as TextAndImageColumn;
            c._imageValue = _imageValue;
            c._imageSize = _imageSize;
            c._imageLocation = _imageLocation;
            return c;
        }

        public Imagelocation ImageLocation
        {
            get { return _imageLocation; }
            set { _imageLocation = value; }
        }

        public Image Image
        {
            get { return _imageValue; }
            // The image side gets the full image width (Left or Right) or height (Top or Bottom),
            // while the other three sides keep the inherited padding. For example, a 16x16 image
            // on the Left with inherited padding 2,2,2,2 gives 16,2,2,2. Set ImageLocation before
            // Image, because changing the location later does not recompute the padding.
            set
            {
                // A null value clears the image and its size.
                if (Image != value)
                {
                    _imageValue = value;
                    _imageSize = value != null ? value.Size : System.Drawing.Size.Empty;

                    // Without an inherited style, only the image and its size are stored, and the
                    // padding stays as it was.
                    if (InheritedStyle != null)
                    {
                        var inheritedPadding = InheritedStyle.Padding;
                        switch (_imageLocation)
                        {
                            case Imagelocation.Top:
                                DefaultCellStyle.Padding = new Padding(inheritedPadding.Left,
                                    _imageSize.Height, inheritedPadding.Right, inheritedPadding.Bottom);
                                break;
                            case Imagelocation.Left:
                                DefaultCellStyle.Padding = new Padding(_imageSize.Width,
                                    inheritedPadding.Top, inheritedPadding.Right, inheritedPadding.Bottom);
                                break;
                            case Imagelocation.Right:
                                DefaultCellStyle.Padding = new Padding(inheritedPadding.Left,
                                    inheritedPadding.Top, _imageSize.Width, inheritedPadding.Bottom);
                                break;
                            case Imagelocation.Bottom:
                                DefaultCellStyle.Padding = new Padding(inheritedPadding.Left,
                                    inheritedPadding.Top, inheritedPadding.Right, _imageSize.Height);
                                break;
                        }
                    }
                }
            }
        }

        private TextAndImageCell TextAndImageCellTemplate
        {
            get { return CellTemplate as TextAndImageCell; }
        }

        private Image _imageValue;
        /// <summary>
        /// The size of the last image assigned, or Size.Empty after null.
        /// </summary>
        internal System.Drawing.Size ImageSize
        {
            get { return _imageSize; }
        }

        private System.Drawing.Size _imageSize;

        private Imagelocation _imageLocation;
    }

    public class TextAndImageCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Copies the per-cell image fields, which base.Clone does not know about. The image object
        /// is shared.
        /// </summary>
        public override object Clone()
        {
            TextAndImageCell c = base.Clone() as TextAndImageCell;
            c.imageValue = imageValue;
            c.imageSize = imageSize;
            c.imageLocation = imageLocation;
            return c;
        }

        public Imagelocation ImageLocation
        {
            get { return imageLocation; }
            set { imageLocation = value; }
        }

        /// <summary>
        /// A cell's own image takes precedence over the column's. With no owning
        /// TextAndImageColumn, only the cell's own image is returned.
        /// </summary>
        public Image Image
        {
            get
            {
                if (OwningColumn == null || OwningTextAndImageColumn == null)
                {
                    return imageValue;
                }

                return imageValue ?? OwningTextAndImageColumn.Image;
            }
            // Applies the same padding rule as the column, but writes to this cell's Style so it
            // overrides the column default. It uses the cell's own imageLocation, not the
            // column's.
            set
            {
                if (imageValue != value)
                {
                    imageValue = value;
                    imageSize = value != null ? value.Size : System.Drawing.Size.Empty;
                    Padding inheritedPadding = InheritedStyle.Padding;
                    switch (imageLocation)
                    {
                        case Imagelocation.Top:
                            Style.Padding = new Padding(inheritedPadding.Left, imageSize.Height, inheritedPadding.Right, inheritedPadding.Bottom);
                            break;
                        case Imagelocation.Bottom:
                            Style.Padding = new Padding(inheritedPadding.Left, inheritedPadding.Top, inheritedPadding.Right, imageSize.Height);
                            break;
                        case Imagelocation.Left:
                            Style.Padding = new Padding(imageSize.Width, inheritedPadding.Top, inheritedPadding.Right, inheritedPadding.Bottom);
                            break;
                        case Imagelocation.Right:
                            Style.Padding = new Padding(inheritedPadding.Left, inheritedPadding.Top, imageSize.Width, inheritedPadding.Bottom);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The base call paints the background, border and text inside the padded area first, and
        /// the image is drawn on top. The graphics container confines the cell clip to this
        /// drawing, and EndContainer restores the previous clip for later cells.
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            if (Image != null)
            {
                var graphicsContainer = graphics.BeginContainer();
                graphics.SetClip(cellBounds);
                // Drawn unscaled on the side named by ImageLocation; the padding keeps the text
                // clear of it.
                var drawSize = Image.Size;
                // The location follows whichever image is shown: the cell's own location when the
                // cell has an image, otherwise the column's. Left and Top both draw at the
                // top-left corner. For example, a 16-pixel-wide image on the Right of a cell
                // spanning x 100 to 200 is drawn at x 184.
                var drawLocation = imageValue != null || OwningTextAndImageColumn == null
                    ? imageLocation : OwningTextAndImageColumn.ImageLocation;
                var drawPoint = cellBounds.Location;
                if (drawLocation == Imagelocation.Right)
                    drawPoint.X = cellBounds.Right - drawSize.Width;
                else if (drawLocation == Imagelocation.Bottom)
                    drawPoint.Y = cellBounds.Bottom - drawSize.Height;
                graphics.DrawImageUnscaled(Image, drawPoint);
                graphics.EndContainer(graphicsContainer);
            }
        }

        private TextAndImageColumn OwningTextAndImageColumn
        {
            get { return OwningColumn as TextAndImageColumn; }
        }

        private Image imageValue;
        private System.Drawing.Size imageSize;
        private Imagelocation imageLocation;
    }
}
