/*
 * Renders barcodes to System.Drawing images with ZXing. Both public methods encode the content
 * into a BitMatrix and hand it to Draw, which scales each module to pixels, adds an optional
 * caption on one side and rotates the result. The linear variant picks Code 128 or Code 39, and
 * the other encodes Data Matrix. Only Left, Right and Top are recognised as caption positions; any
 * other value, Bottom included, puts the caption below.
 */
using System;
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace BarcodeLib
{
    //Barcodes als Bild (ZXing.Net): der Code, daneben der Text an textposition (Top/Bottom/Left/Right), gedreht um rotation Grad
    public class Barcode
    {
        public Image Get_LinerBarcode(Barcoded.Symbology symbology, string content, string text, string textposition, string font, int fontsize, int rotation)
        {
            BarcodeFormat format = symbology == Barcoded.Symbology.Code128 ? BarcodeFormat.CODE_128 : BarcodeFormat.CODE_39;
            // Width 0 and height 60 give a matrix of the writer's own width with 60 rows. Draw
            // then doubles each column and keeps each row one pixel tall.
            BitMatrix code = new MultiFormatWriter().encode(content, format, 0, 60);
            return Draw(code, 2, 1, 0, text, textposition, font, fontsize, rotation);
        }

        public Image Get_Datamatrix(DataMatrix.net.DmtxScheme scheme, string content, int modulesize, int margin, int rotation, string textposition, string text, string font, int fontsize)
        {
            BitMatrix code = new MultiFormatWriter().encode(content, BarcodeFormat.DATA_MATRIX, 0, 0);
            return Draw(code, modulesize, modulesize, margin, text, textposition, font, fontsize, rotation);
        }

        private Image Draw(BitMatrix code, int modulewidth, int moduleheight, int margin, string text, string textposition, string font, int fontsize, int rotation)
        {
            // Example: a 100x60 matrix with modulewidth 2, moduleheight 1 and margin 0 gives a
            // 200x60 code area.
            Size codesize = new Size(code.Width * modulewidth + 2 * margin, code.Height * moduleheight + 2 * margin);
            // There is no font, and so no caption, when text is empty or fontsize is 0 or less. An
            // empty font name falls back to DejaVu Sans.
            Font textfont = string.IsNullOrEmpty(text) || fontsize <= 0 ? null : new Font(string.IsNullOrEmpty(font) ? "DejaVu Sans" : font, fontsize);
            Size textsize = Size.Empty;
            if (textfont != null)
            {
                using (Graphics m = Graphics.FromImage(new Bitmap(1, 1))) textsize = Size.Ceiling(m.MeasureString(text, textfont));
            }
            bool beside = textposition == "Left" || textposition == "Right";
            // Side captions widen the bitmap and take the taller height; otherwise the heights add
            // up and the wider width wins. Continuing the example, an 80x15 caption below gives a
            // 200x75 bitmap with the caption drawn at x 60, y 60.
            Bitmap bmp = new Bitmap(beside ? codesize.Width + textsize.Width : Math.Max(codesize.Width, textsize.Width),
                                    beside ? Math.Max(codesize.Height, textsize.Height) : codesize.Height + textsize.Height);
            Point codeat = new Point(textposition == "Left" ? textsize.Width : 0, textposition == "Top" ? textsize.Height : 0);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                for (int y = 0; y < code.Height; y++)
                    for (int x = 0; x < code.Width; x++)
                        if (code[x, y]) g.FillRectangle(Brushes.Black, codeat.X + margin + x * modulewidth, codeat.Y + margin + y * moduleheight, modulewidth, moduleheight);
                if (textfont != null)
                {
                    PointF textat = textposition == "Left" ? new PointF(0, (bmp.Height - textsize.Height) / 2f)
                        : textposition == "Right" ? new PointF(codesize.Width, (bmp.Height - textsize.Height) / 2f)
                        : new PointF((bmp.Width - textsize.Width) / 2f, textposition == "Top" ? 0 : codesize.Height);
                    g.DrawString(text, textfont, Brushes.Black, textat);
                }
            }
            // Negative angles are normalised, so -90 becomes 270. Angles that are not multiples of
            // 90 leave the image unrotated.
            switch (((rotation % 360) + 360) % 360)
            {
                case 90: bmp.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
                case 180: bmp.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
                case 270: bmp.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
            }
            return bmp;
        }
    }
}
