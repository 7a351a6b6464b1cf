/*
 * Lets a user open a figure image, mark rectangles on it as colour bar, B-mode or colour samples,
 * and then read values under the pointer. The image goes onto a Graphic2D that is fitted to the
 * picture box. Mouse down, move and up form a rubber-band drag, and its screen rectangle is mapped
 * back to image pixels. The marked pixels are cut out, split into R, G and B byte matrices and
 * passed to the ColorBarAnalysis method that the combo box selects. Study runs only after both a
 * colour bar and a colour region are marked, and only then does moving the mouse report readings.
 */
using ElleTia.Framework.GraphicExtensions;
using ElleTia.Framework.Matrix;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace KakenhiFigureApp
{
    public partial class MainForm : Form
    {
        private Graphic2D graphic = new Graphic2D();
        private ColorBarAnalysis analysis = new ColorBarAnalysis();
        private Bitmap image;
        /// <summary>
        /// Null means no drag is in progress. MouseDown sets it only once an image is loaded.
        /// </summary>
        private Point? dragStart;
        /// <summary>
        /// These two flags gate Study. A B-mode mark is optional and sets no flag.
        /// </summary>
        private bool colorBarMarked;
        private bool colorMarked;
        private bool studied;

        public MainForm()
        {
            InitializeComponent();
            // Selecting index 0 (Color bar) at start means MouseUp always finds a valid choice.
            this.kindComboBox.SelectedIndex = 0;
        }

        private void openButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = "Images (*.png;*.jpg;*.jpeg;*.bmp)|*.png;*.jpg;*.jpeg;*.bmp";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                this.image = new Bitmap(dialog.FileName);
            }

            // The screen size is set before AutoScale so the image is fitted to the picture box's
            // current size. The image is drawn on layer 0.
            this.graphic.ChangeScreenSize(this.pictureBox.Width, this.pictureBox.Height);
            this.graphic.AutoScale(this.image.Width, this.image.Height);
            this.graphic.DrawBitmap(this.image, 0);
            this.ShowCanvas();
            this.statusLabel.Text = "Drag over the color bar, then over a color region, and press Study.";
        }

        private void ShowCanvas()
        {
            this.pictureBox.Image = this.graphic.GetCanvasFull();
            this.pictureBox.Invalidate();
        }

        private Rectangle DragRectangle(Point end)
        {
            // Value throws when no drag is active, so each caller checks dragStart first.
            Point start = this.dragStart.Value;
            // Using Min and Max gives a positive-size rectangle whatever direction the drag takes.
            return Rectangle.FromLTRB(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y), Math.Max(start.X, end.X), Math.Max(start.Y, end.Y));
        }

        private void pictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.image != null)
            {
                this.dragStart = e.Location;
            }
        }

        private void pictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.image == null)
            {
                return;
            }

            if (this.dragStart != null)
            {
                // The buffer is cleared before each draw, so only the current drag rectangle is
                // shown, not every earlier one.
                this.graphic.ClearGraphicBuffer();
                this.graphic.DrawRect(this.DragRectangle(e.Location), Pens.Yellow);
                this.ShowCanvas();
                return;
            }

            if (!this.studied)
            {
                return;
            }

            // This maps screen coordinates back to image pixels. The int cast truncates toward
            // zero, so -0.5 becomes 0 and passes the bounds check below.
            float[] vox = this.graphic.GetVoxelCoordinate(e.X, e.Y, 0);
            int x = (int)vox[0];
            int y = (int)vox[1];
            if (x < 0 || y < 0 || x >= this.image.Width || y >= this.image.Height)
            {
                return;
            }

            Color c = this.image.GetPixel(x, y);
            this.statusLabel.Text = string.Format("({0}, {1}) R,G,B {2},{3},{4}  X% {5:0.00}  Y% {6:0.00}  IsColor {7:0.00}",
                x, y, c.R, c.G, c.B,
                this.analysis.GetXPercent(c.R, c.G, c.B),
                this.analysis.GetYPercent(c.R, c.G, c.B),
                this.analysis.IsColor(c.R, c.G, c.B));
        }

        private void pictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.dragStart == null)
            {
                return;
            }
            Rectangle screenRect = this.DragRectangle(e.Location);
            // dragStart is cleared before any early return, so a rejected drag still ends the
            // drag.
            this.dragStart = null;

            float[] p1 = this.graphic.GetVoxelCoordinate(screenRect.Left, screenRect.Top, 0);
            float[] p2 = this.graphic.GetVoxelCoordinate(screenRect.Right, screenRect.Bottom, 0);
            // Intersecting with the image bounds clips a drag that runs past the image. A drag
            // wholly outside the image gives an empty rectangle, which the size check below
            // rejects.
            Rectangle region = Rectangle.Intersect(
                Rectangle.FromLTRB((int)p1[0], (int)p1[1], (int)p2[0], (int)p2[1]),
                new Rectangle(0, 0, this.image.Width, this.image.Height));

            if (region.Width < 2 || region.Height < 2)
            {
                this.statusLabel.Text = "The rectangle must cover at least 2 x 2 image pixels.";
                return;
            }

            byte[,] r, g, b;
            // Region is already clipped to the image, so Clone gets a valid rectangle. The cut
            // bitmap is disposed once its channels have been read.
            using (Bitmap cut = this.image.Clone(region, PixelFormat.Format32bppArgb))
            {
                (r, g, b) = MatrixBitmapConverter.ConvertToRGB(cut);
            }

            // Index 0 is Color bar and index 1 is B-mode; any other index counts as Color.
            switch (this.kindComboBox.SelectedIndex)
            {
                case 0:
                    this.analysis.AddColorBar(r, g, b);
                    this.colorBarMarked = true;
                    break;
                case 1:
                    this.analysis.AddBmode(r, g, b);
                    break;
                default:
                    this.analysis.AddColor(r, g, b);
                    this.colorMarked = true;
                    break;
            }
            this.statusLabel.Text = string.Format("{0} marked: {1} x {2} pixels at ({3}, {4}).",
                this.kindComboBox.Text, region.Width, region.Height, region.X, region.Y);
        }

        private void studyButton_Click(object sender, EventArgs e)
        {
            if (!this.colorBarMarked || !this.colorMarked)
            {
                // The message names whichever of the two required marks is still missing.
                string missing = !this.colorBarMarked && !this.colorMarked ? "the color bar and a color region"
                    : !this.colorBarMarked ? "the color bar" : "a color region";
                this.statusLabel.Text = "Still to mark: " + missing + ".";
                return;
            }

            // Study runs before studied is set, so mouse-move readings begin only once the
            // analysis holds a result.
            this.analysis.Study();
            this.studied = true;
            this.statusLabel.Text = "Studied. Point at the image to read a color.";
        }
    }
}
