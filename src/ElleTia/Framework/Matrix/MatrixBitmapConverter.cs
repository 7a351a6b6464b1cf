/*
 * Converts short, float and byte matrices to 32-bit GDI+ bitmaps, and bitmaps back to byte planes.
 * Each path fills a flat buffer with four bytes per pixel, in blue, green, red order followed by a
 * fourth byte, row after row. That buffer is then copied into a locked bitmap with Marshal.Copy,
 * and ConvertToRGB reads pixels back in the same order. Numeric data is scaled linearly from a
 * min–max window to 0–255 and clamped outside it. When no window is given, the matrix's own
 * extremes are used. The mask methods paint non-zero cells in one colour, either as a see-through
 * overlay or blended into a grey base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;




namespace ElleTia.Framework.Matrix
{
    public static class MatrixBitmapConverter
    {
        /// <summary>
        /// One min–max window is applied to all three channels. The size comes from r, so g and b
        /// must be at least that large.
        /// </summary>
        public static Bitmap ConvertToBitmap(short[,] r, short[,] g, short[,] b, short max, short min)
        {
            int rows = r.GetLength(0);
            int columns = r.GetLength(1);

            byte[] all_bytes = new byte[rows * columns * 4];

            // For max 1000 and min 0, range is 0.255, and a value of 500 becomes (500-0)*0.255 =
            // 127.5, which the byte cast truncates to 127.
            float range = 255.0f / (max - min);

            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < columns; x++)
                {
                    byte red;
                    byte green;
                    byte blue;
                    // Values above max are clamped to 255 and values below min to 0 before
                    // scaling, so the byte cast only sees values inside the window.
                    if (r[y, x] > max)
                    {
                        red = 255;

                    }
                    else if (r[y, x] < min)
                    {
                        red = 0;
                    }
                    else
                    {
                        red = (byte)((r[y, x] - min) * range);
                    }


                    if (g[y, x] > max)
                    {
                        green = 255;

                    }
                    else if (g[y, x] < min)
                    {
                        green = 0;
                    }
                    else
                    {
                        green = (byte)((g[y, x] - min) * range);
                    }


                    if (b[y, x] > max)
                    {
                        blue = 255;

                    }
                    else if (b[y, x] < min)
                    {
                        blue = 0;
                    }
                    else
                    {
                        blue = (byte)((b[y, x] - min) * range);
                    }

                    // Pixel (x, y) starts at byte (x + y*columns)*4. With 10 columns, pixel (3, 2)
                    // starts at byte 92. The fourth byte stays 0, which Format32bppRgb ignores.
                    all_bytes[(x + y * columns) * 4] = blue;
                    all_bytes[(x + y * columns) * 4 + 1] = green;
                    all_bytes[(x + y * columns) * 4 + 2] = red;


                }
            }

            // The finished B, G, R buffer goes to the byte[] overload, which only copies it into
            // the bitmap.
            return ConvertToBitmap(all_bytes, rows, columns);

        }

        public static Bitmap ConvertToBitmap(byte[,] r, byte[,] g, byte[,] b)
        {
            int rows = r.GetLength(0);
            int columns = r.GetLength(1);

            byte[] all_bytes = new byte[rows * columns * 4];



            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < columns; x++)
                {
                    // Blue goes to byte 0 and red to byte 2, the B, G, R memory order that
                    // ConvertToRGB reads back.
                    all_bytes[(x + y * columns) * 4] = b[y, x];
                    all_bytes[(x + y * columns) * 4 + 1] = g[y, x];
                    all_bytes[(x + y * columns) * 4 + 2] = r[y, x];


                }
            }

            {
                // Made and locked as Format32bppRgb: 4 bytes per pixel, with the fourth byte
                // ignored, so the pixels are opaque.
                Bitmap bm = new Bitmap(columns, rows, PixelFormat.Format32bppRgb);


                // One contiguous copy works because a 32-bit format has a stride of exactly
                // columns*4 bytes, so no padding sits between rows.
                BitmapData bm_data = bm.LockBits(new Rectangle(0, 0, columns, rows), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
                Marshal.Copy(all_bytes, 0, bm_data.Scan0, all_bytes.Length);

                // The bytes reach the bitmap only once UnlockBits is called, so this must come
                // before the bitmap is returned or used.
                bm.UnlockBits(bm_data);

                return bm;


            }


        }

        /// <summary>
        /// Convert from the Byte Matrix to Bitmap.(single channel to RGBA)
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public static Bitmap ConvertToBitmap(byte[] matrix, int rows, int columns)
        {

            // matrix is not single-channel: it must already hold rows*columns*4 bytes in B, G, R,
            // unused order, as the other overloads build it.
            Bitmap bm = new Bitmap(columns, rows, PixelFormat.Format32bppRgb);


            BitmapData bm_data = bm.LockBits(new Rectangle(0, 0, columns, rows), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
            Marshal.Copy(matrix, 0, bm_data.Scan0, matrix.Length);

            bm.UnlockBits(bm_data);

            return bm;


        }
        /// <summary>
        /// Convert from the short Matrix to Bitmap.(single channel)
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public static Bitmap ConvertToBitmap(short[,] matrix)
        {
            // The window is the matrix's own extremes, so its darkest cell maps to 0 and its
            // brightest to about 255. An empty matrix throws in Max at [0, 0].
            short max = TypeExtensions.Max(matrix);
            short min = TypeExtensions.Min(matrix);

            return ConvertToBitmap(matrix, max, min);
        }
        /// <summary>
        /// convert from flattened short array to bitmap.
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="rows"></param>
        /// <param name="columns"></param>
        /// <returns></returns>
        public static Bitmap ConvertToBitmap(short[] matrix, int rows, int columns)
        {
            // A null input returns null here, while the five-argument overload returns a blank
            // bitmap for null.
            if (matrix == null)
            {
                return null;
            }

            // Enumerable.Max throws InvalidOperationException on an empty array.
            short max = Enumerable.Max(matrix);
            short min = Enumerable.Min(matrix);

            return ConvertToBitmap(matrix, rows, columns, max, min);
        }

        /// <summary>
        /// The flat array is read in row-major order, so index i is pixel (i % columns, i /
        /// columns).
        /// </summary>
        public static Bitmap ConvertToBitmap(short[] matrix, int rows, int columns, short max, short min)
        {
            if (matrix == null)
            {
                // A null input or a size mismatch gives a new bitmap of the requested size with
                // nothing drawn on it, instead of an exception.
                return new Bitmap(columns, rows);
            }

            // With rows 2 and columns 3, only an array of exactly 6 values is drawn.
            if (rows * columns != matrix.Length)
            {
                return new Bitmap(columns, rows);
            }

            byte[] all_bytes = new byte[rows * columns * 4];
            // With max 200 and min 100, range is 2.55. A value of 150 gives 50*2.55 = 127.5, which
            // truncates to 127; 250 clamps to 255 and 50 to 0.
            float range = 255.0f / (max - min);
            for (int i = 0; i < matrix.Length; i++)
            {
                // normalization.




                // --> 255 Scale(Caution !!)


                byte grey;
                if (matrix[i] > max)
                {
                    grey = 255;

                }
                else if (matrix[i] < min)
                {
                    grey = 0;
                }
                else
                {
                    grey = (byte)((matrix[i] - min) * range);
                }



                // The same grey goes into blue, green and red, which gives a neutral grey pixel;
                // i*4 is already the byte offset, since i equals x + y*columns.
                all_bytes[i * 4] = grey;
                all_bytes[i * 4 + 1] = grey;
                all_bytes[i * 4 + 2] = grey;


            }


            return ConvertToBitmap(all_bytes, rows, columns);


        }

        public static Bitmap ConvertToBitmap(float[,] matrix)
        {
            int rows = matrix.GetLength(0);
            int columns = matrix.GetLength(1);

            byte[] all_bytes = new byte[rows * columns * 4];

            // With the window taken from the matrix itself, ordinary finite values never reach the
            // clamping branches and always take the scaling step.
            float max = TypeExtensions.Max(matrix);
            float min = TypeExtensions.Min(matrix);

            float range = 255.0f / (max - min);

            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < columns; x++)
                {
                    byte grey;

                    if (matrix[y, x] > max)
                    {
                        grey = 255;

                    }
                    else if (matrix[y, x] < min)
                    {
                        grey = 0;
                    }
                    else
                    {
                        grey = (byte)((matrix[y, x] - min) * range);
                    }

                    all_bytes[(x + y * columns) * 4] = grey;
                    all_bytes[(x + y * columns) * 4 + 1] = grey;
                    all_bytes[(x + y * columns) * 4 + 2] = grey;


                }
            }

            return ConvertToBitmap(all_bytes, rows, columns);

        }



        /// <summary>
        /// Convert from the short Matrix to Bitmap.
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public static Bitmap ConvertToBitmap(short[,] matrix, short max, short min)
        {
            int rows = matrix.GetLength(0);
            int columns = matrix.GetLength(1);

            // Enumerating a rectangular array visits the last index fastest, so the flattened
            // order matches the row-major index that the flat overload expects.
            return ConvertToBitmap(matrix.Cast<short>().ToArray(), rows, columns, max, min);
        }

        /// <summary>
        /// generate diagnosis curve mask image using mask matrix (each value must be 1)
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Bitmap MaskToBitmap(short[,] matrix, byte r, byte g, byte b)
        {
            // Produces a separate overlay: cells with a value of 1 or more get the colour, and all
            // other cells, zero and negative ones included, stay fully transparent.
            int rows = matrix.GetLength(0);
            int columns = matrix.GetLength(1);

            byte[] all_bytes = new byte[rows * columns * 4];


            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < columns; x++)
                {
                    if (matrix[y, x] >= 1)
                    {

                        all_bytes[(x + y * columns) * 4] = b;
                        all_bytes[(x + y * columns) * 4 + 1] = g;
                        all_bytes[(x + y * columns) * 4 + 2] = r;
                        // An alpha of 60 out of 255 makes painted cells about 24% opaque, so the
                        // base stays visible when the mask is drawn over it.
                        all_bytes[(x + y * columns) * 4 + 3] = 60;

                    }
                    else
                    {
                        // Only the alpha byte is set; blue, green and red keep the zeros of the
                        // new array, so these pixels are transparent black.
                        all_bytes[(x + y * columns) * 4 + 3] = 0;
                    }

                }

            }
            {
                // Unlike the other helpers, this one uses the default Format32bppArgb, so the
                // fourth byte is read as alpha, and the lock below uses the same format.
                Bitmap bm = new Bitmap(columns, rows);

                BitmapData bm_data = bm.LockBits(new Rectangle(0, 0, columns, rows), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                Marshal.Copy(all_bytes, 0, bm_data.Scan0, all_bytes.Length);

                bm.UnlockBits(bm_data);

                return bm;


            }

        }

        /// <summary>
        /// Draws the base and then the mask stretched to the base's size, with the mask's alpha
        /// scaled by alpha. The caller owns the returned bitmap and also keeps ownership of both
        /// inputs.
        /// </summary>
        public static Bitmap SuperImpose(Bitmap bmp_base, Bitmap bmp_mask, float alpha)
        {
            // A missing bitmap returns null rather than throwing.
            if (AvoidAbort.ContainsNull(bmp_base, bmp_mask))
            {
                return null;
            }

            Bitmap result = new Bitmap(bmp_base.Size.Width, bmp_base.Size.Height);

            Graphics g = Graphics.FromImage(result);


            ColorMatrix colorMatrix = new ColorMatrix();
            colorMatrix.Matrix00 = 1.0f;
            colorMatrix.Matrix11 = 1.0f;
            colorMatrix.Matrix22 = 1.0f;
            // Only the alpha row is scaled; red, green and blue pass through unchanged. A
            // MaskToBitmap pixel with alpha 60 drawn with alpha 0.5 ends up at 30.
            colorMatrix.Matrix33 = alpha;
            colorMatrix.Matrix44 = 1.0f;

            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(colorMatrix);

            g.DrawImage(bmp_base, new Point(0, 0));
            // The source rectangle covers the whole mask and the target covers the whole base, so
            // a mask of another size is scaled to fit.
            g.DrawImage(bmp_mask, new Rectangle(0, 0, bmp_base.Width, bmp_base.Height), 0, 0, bmp_mask.Width, bmp_mask.Height, GraphicsUnit.Pixel, attributes);



            // The Graphics object must be disposed before the result is used elsewhere, so that
            // every drawing call is finished.
            g.Dispose();
            attributes.Dispose();

            return result;




        }

        /// <summary>
        /// Blends directly into an opaque grey image instead of making an overlay. mask_matrix must
        /// be at least as large as base_matrix.
        /// </summary>
        public static Bitmap SuperImpose(short[,] base_matrix,short base_max, short base_min, short[,] mask_matrix, Color color, float alpha)
        {

            int rows = base_matrix.GetLength(0);
            int columns = base_matrix.GetLength(1);

            byte[] all_bytes = new byte[rows * columns * 4];

            byte r = color.R;
            byte g = color.G;
            byte b = color.B;

            byte p;

            // Same windowed scaling as the grey converters: each base value becomes a grey level p
            // from 0 to 255.
            float range = 255.0f / (base_max - base_min);

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    if ( base_matrix[i, j] > base_max)
                    {
                        p = 255;

                    }
                    else if (base_matrix[i, j] < base_min)
                    {
                        p = 0;
                    }
                    else
                    {
                        p = (byte)((base_matrix[i, j] - base_min) * range);
                    }

                    // Here alpha weights the grey base and 1-alpha weights the colour, the
                    // opposite of the Bitmap overload, where alpha weights the mask.
                    if (mask_matrix[i,j]!=0)
                    {
                        // With p 100, pure red and alpha 0.25, red becomes 100*0.25 + 255*0.75 =
                        // 216.25, which truncates to 216, while green and blue both become 25.
                        all_bytes[(j + i * columns) * 4] = (byte)(p * alpha + b * (1.0f - alpha));
                        all_bytes[(j + i * columns) * 4 + 1] = (byte)(p * alpha + g * (1.0f - alpha));
                        all_bytes[(j + i * columns) * 4 + 2] = (byte)(p * alpha + r * (1.0f - alpha));

                    }
                    else
                    {
                        all_bytes[(j + i * columns) * 4] = p;
                        all_bytes[(j + i * columns) * 4 + 1] = p;
                        all_bytes[(j + i * columns) * 4 + 2] = p;
                    }


                }
            }

            {
                Bitmap bm = new Bitmap(columns, rows, PixelFormat.Format32bppRgb);


                BitmapData bm_data = bm.LockBits(new Rectangle(0, 0, columns, rows), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
                Marshal.Copy(all_bytes, 0, bm_data.Scan0, all_bytes.Length);

                bm.UnlockBits(bm_data);

                return bm;


            }


        }

        /// <summary>
        /// The grey window is taken from the base matrix's own extremes.
        /// </summary>
        public static Bitmap SuperImpose(short[,] base_matrix,  short[,] mask_matrix, Color color, float alpha)
        {

           return SuperImpose(base_matrix, TypeExtensions.Max(base_matrix), TypeExtensions.Min(base_matrix),mask_matrix,color,alpha);
        }


        #region matrix to rgb
        /// <summary>
        /// The three lists keep the input order, so index j of each list belongs to bmps[j]. An
        /// empty input gives three empty lists.
        /// </summary>
        public static (List<byte[,]>, List<byte[,]>, List<byte[,]>) ConvertToRGB(List<Bitmap> bmps)
        {
            List<byte[,]> listR = new List<byte[,]>();
            List<byte[,]> listG = new List<byte[,]>();
            List<byte[,]> listB = new List<byte[,]>();


            for (int j = 0; j < bmps.Count; j++)
            {
                (byte[,], byte[,], byte[,]) RGB = ConvertToRGB(bmps[j]);

                listR.Add(RGB.Item1);
                listG.Add(RGB.Item2);
                listB.Add(RGB.Item3);

            }

            return (listR, listG, listB);
        }

        /// <summary>
        /// The planes are indexed [row, column], that is [y, x], matching the layout that
        /// ConvertToBitmap(byte[,], …) reads.
        /// </summary>
        public static (byte[,], byte[,], byte[,]) ConvertToRGB(Bitmap bmp)
        {
            int Width = bmp.Width;
            int Height = bmp.Height;

            byte[,] matrixR = new byte[Height, Width];
            byte[,] matrixG = new byte[Height, Width];
            byte[,] matrixB = new byte[Height, Width];

            byte[] bits = ConvertToByte(bmp);

            // m moves 4 bytes per pixel; it matches the row-major buffer only because the stride
            // of a 32-bit lock is width*4.
            int m = 0;
            for (int i = 0; i < Height; i++)
            {
                for (int j = 0; j < Width; j++)
                {

                    // Bytes are B, G, R in memory, the order ConvertToBitmap(byte[,],…) writes.
                    matrixR[i, j] = bits[m + 2];
                    matrixG[i, j] = bits[m + 1];
                    matrixB[i, j] = bits[m];

                    m += 4;
                }
            }

            return (matrixR, matrixG, matrixB);

        }

        /// <summary>
        /// Convert from bitmap to byte array using BGRA format
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static byte[] ConvertToByte(Bitmap bmp)
        {
            byte[] bits = new byte[bmp.Width * bmp.Height * 4];

            // Locking in Format32bppRgb lets GDI+ convert a bitmap stored in another pixel format,
            // so the buffer always has four bytes per pixel.
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
            Marshal.Copy(data.Scan0, bits, 0, bits.Length);
            bmp.UnlockBits(data);

            return bits;
        }

        #endregion

  

    }
}
