/*
 * Keeps a list of layer bitmaps in image (voxel) pixels plus screen-sized overlay bitmaps, and
 * composites them into one cached screen-sized canvas under a pan offset (DrawPositionX/Y) and a
 * zoom (DrawScale). The mapping is screen = (image − DrawPosition) × DrawScale, and
 * GetVoxelCoordinate inverts it. DrawBitmap and the DrawMatrix overloads fill layers, the latter
 * first turning 2D arrays into 32bpp ARGB bitmaps; shapes, vectors, text and the color bar go to
 * overlays in screen pixels. GetCanvasBase repaints the background and layers, GetCanvasFull adds
 * the overlays, and UpdateCanvasPartial repaints one region. Screen size must be set first,
 * because the canvas and overlays are sized from it.
 */
using ElleTia.Framework;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ElleTia.Framework.GraphicExtensions
{
    /// <summary>
    /// Instances hold mutable view state and cached bitmaps. Overlays are drawn in screen pixels
    /// using the DrawPositionX/Y and DrawScale in effect at that moment. After a pan or zoom,
    /// earlier overlay content stays at its old screen position until it is cleared and drawn
    /// again, while layers move with the view.
    /// </summary>
    public class Graphic2D
    {
        /// <summary>
        /// 複数のBitmapのストアをするために利用する。
        /// </summary>
        List<Bitmap> bmpBuffer;

        /// <summary>
        /// 中間キャンバスを生成するために利用する。
        /// </summary>
        Bitmap canvas;

        /// <summary>
        /// 2d座標における描画原点点Xを返却
        /// </summary>
        public float DrawPositionX { get; set; }
        /// <summary>
        /// 2d座標における描画原点点Yを返却
        /// </summary>
        public float DrawPositionY { get; set; }
        /// <summary>
        /// ピクチャーボックスの幅
        /// </summary>
        public int ScreenWidth { get; set; }
        /// <summary>
        /// ピクチャーボックスの高さ
        /// </summary>
        public int ScreenHeight { get; set; }
        /// <summary>
        /// 背景色
        /// </summary>
        public Color BackgroundColor { get; set; } = Color.Black;
        /// <summary>
        /// 描画キャンバスのスケール
        /// </summary>
        public float DrawScale { get; set; } = 1.0f;
        /// <summary>
        /// 2D画像の編集を行う場合に利用できる。マウスの移動に合わせて利用できる。
        /// </summary>
        public Bitmap graphicsBuffer { get; set; }
        /// <summary>
        /// マウスオーバーを行う場合に利用できる。組織リストの閲覧のみで利用できる。
        /// </summary>
        public Bitmap graphicsBufferForMouse { get; set; }
        /// <summary>
        /// カラーバーを表示させる。
        /// </summary>
        public Bitmap ColorBarBuffer { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Graphic2D()
        {
            // The list starts empty. Layers appear only through the DrawBitmap family, DrawMatrix
            // or DrawCircleOnBMPBuffer, so GetScreenShot needs at least one of those calls first.
            this.bmpBuffer = new List<Bitmap>();
        }

        /// <summary>
        /// The new size takes effect only through later allocations. canvas and graphicsBuffer are
        /// dropped here and rebuilt at the new size on next use. ColorBarBuffer keeps its old size
        /// until ClearColorBar is called, and graphicsBufferForMouse keeps its old size until
        /// ClearMouseGraphicBuffer replaces it.
        /// </summary>
        public void ChangeScreenSize(int screenWidth, int screenHeight)
        {
            ScreenWidth = screenWidth;
            ScreenHeight = screenHeight;
            // This also empties the layer list, so every layer has to be drawn again after a
            // resize.
            this.ClearCacheForResize();
        }

        /// <summary>
        /// 内部キャッシュを削除する。画像をリサイズした場合などに行う。
        /// </summary>
        public void ClearCacheForResize()
        {
            // Only references are dropped here. ColorBarBuffer and graphicsBufferForMouse are left
            // as they are, and list indexes start again from zero on the next DrawBitmap.
            this.bmpBuffer.Clear();
            this.graphicsBuffer = null;
            this.canvas = null;
        }

        public void ClearLayer(int layer)
        {
            // The slot is set to null instead of being removed, so higher layers keep their index.
            // An index at or past Count is ignored.
            if (layer < bmpBuffer.Count)
            {
                bmpBuffer[layer] = null;
            }
        }

        public void ClearColorBar()
        {
            this.ColorBarBuffer = null;
        }

        //////--------------------ピクチャーボックスの座標操作（2D処理専用）上が最優先---------------------------？

        /// <summary>
        /// ピクチャーボックスのピクセル座標とボクセル座標から表示位置を取得する。2Dのみで対応。
        /// </summary>
        /// <param name="voxPoint"></param>
        /// <returns>x,y</returns>
        public float[] GetPictureLocation2D(float[] voxPoint)
        {
            // A null or one-element array gives null instead of an exception. Only the first two
            // elements are read, so a third (slice) element is ignored.
            if(voxPoint == null || voxPoint.Length < 2)
                return null;

            // Example: DrawPosition (10, 20), DrawScale 2 and voxel (15, 25) give ((15 − 10) × 2,
            // (25 − 20) × 2) = (10, 10).
            float pictureX = (-DrawPositionX + voxPoint[0]) * DrawScale;
            float pictureY = (-DrawPositionY + voxPoint[1]) * DrawScale;

            return new float[] { pictureX, pictureY };
        }

        //3Dで回転した場合を考慮したメソッド
        public float[] GetPictureLocation2DWithAngle(float[] voxPoint, double angle)
        {
            // Same mapping as GetPictureLocation2D, but without the null or length check.
            float pictureX = (-DrawPositionX + voxPoint[0]) * DrawScale;
            float pictureY = (-DrawPositionY + voxPoint[1]) * DrawScale;

            //角度を考慮して表示する値を返却。
            if (angle != 0)
            {
                // A nonzero angle (in radians, as Math.Sin expects) shifts the result by the
                // unit-length offset (sin, cos). For example, π/2 adds about (1, 0).
                pictureX += (float)Math.Sin(angle);
                pictureY += (float)Math.Cos(angle);
            }

            return new float[] { pictureX, pictureY };
        }

        /// <summary>
        /// ピクチャーボックスのピクセル座標とボクセル座標から表示位置を取得する。2Dのみで対応。
        /// </summary>
        /// <param name="voxX"></param>
        /// <param name="voxY"></param>
        /// <returns>x,y</returns>
        public float[] GetPictureLocation2D(int voxX, int voxY)
        {
            // Integer overload of the same mapping, used by UpdateCanvasPartial to find the screen
            // corners of a redrawn region.
            float pictureX = (-DrawPositionX + voxX) * DrawScale;
            float pictureY = (-DrawPositionY + voxY) * DrawScale;
            return new float[] { pictureX, pictureY };
        }

        /// <summary>
        ///  ピクチャーボックスのピクセル座標からボクセル座標を取得する
        /// </summary>
        /// <param name="pMouse">ピクチャーボックスピクセル座標(2要素)</param>
        /// <param name="currentSlice">現在のスライス番号</param>
        /// <returns>ボクセル座標</returns>
        public float[] GetVoxelCoordinate(float[] pMouse, float currentSlice)
        {
            // pMouse must hold at least two elements; only [0] and [1] are read.
            return this.GetVoxelCoordinate(pMouse[0], pMouse[1], currentSlice);
        }

        /// <summary>
        /// ピクチャーボックスのピクセル座標からボクセル座標を取得する
        /// </summary>
        /// <param name="screenX"></param>
        /// <param name="screenY"></param>
        /// <param name="currentSlice"></param>
        /// <returns>ボクセル座標</returns>
        public float[] GetVoxelCoordinate(float screenX, float screenY, float currentSlice)
        {
            // This is the inverse of GetPictureLocation2D. Screen (10, 10) with DrawScale 2 and
            // DrawPosition (10, 20) gives voxel (15, 25), and the slice is passed through as the
            // third element.
            return new float[] { screenX / this.DrawScale + this.DrawPositionX, screenY / this.DrawScale + this.DrawPositionY, currentSlice };
        }

        #region　2D処理
        /// <summary>
        /// 描画中心点を軸に、描画スケールを拡大縮小する
        /// </summary>
        /// <param name="r"></param>
        public void ScaleAtCenter(float r)
        {
            // Keeps the screen center fixed. The visible width in image units is
            // ScreenWidth/DrawScale, and the origin moves by (1-1/r)/2 of it. For example, with a
            // 400 px screen, scale 1 and r=2, the origin moves by 400*0.25 = 100 in image units.
            float deltaR = (1.0f - 1.0f / r) * 0.5f; // 設定したスケール比を実際の値に修正している。
            // These deltas must use the scale from before the change, which is why DrawScale is
            // multiplied only at the end.
            float deltaWidth = this.ScreenWidth / this.DrawScale * deltaR;
            float deltaHeight = this.ScreenHeight / this.DrawScale * deltaR;

            //描画位置を取得する。
            this.DrawPositionX += deltaWidth;
            this.DrawPositionY += deltaHeight;
            // Check with screen width W: the centre image x is W/(2s) + P before the change, and
            // W/(2sr) + P + W/s·(1 − 1/r)/2 = W/(2s) + P after it, so the same image point stays
            // centred.
            this.DrawScale *= r;
        }

        /// <summary>
        /// 画面座標を軸に、描画スケールを拡大縮小する
        /// </summary>
        /// <param name="r">拡大縮小する割合。拡大の場合は1より大きい値を設定する。縮小の場合は1より小さい値を設定する。</param>
        /// <param name="screenX"></param>
        /// <param name="screenY"></param>
        public void Scale(float r, int screenX, int screenY)
        {
            // A position outside 0..ScreenWidth or 0..ScreenHeight gives no anchor, so the zoom
            // falls back to the screen centre.
            if(screenX < 0 || screenY < 0 || screenX > ScreenWidth || screenY > ScreenHeight)
            {
                ScaleAtCenter(r);
                return;
            }

            // Here the scale is updated before the deltas, so they use the new scale. Example:
            // DrawScale 1, r 2 and screenX 100 give a scale of 2 and a shift of 100/2 × 1 = 50.
            // The image x under the cursor is 100/1 + P before and 100/2 + P + 50 after, so that
            // point stays fixed.
            DrawScale *= r;
            
            float deltaR = r - 1.0f; // 設定したスケール比を実際の値に修正している。
            float deltaWidth = screenX / this.DrawScale * deltaR;
            float deltaHeight = screenY / this.DrawScale * deltaR;

            //描画位置を取得する。
            this.DrawPositionX += deltaWidth;
            this.DrawPositionY += deltaHeight;
        }

        /// <summary>
        /// 画面自体を拡大縮小する。
        /// </summary>
        public void AutoScale(int columns, int rows)
        {
            // The full cache reset also removes all layers, so callers redraw after auto-scaling.
            // The origin goes to (0, 0), so the image's top-left corner lands at the screen's
            // top-left corner.
            this.ClearCacheForResize();

            this.DrawPositionX = 0;
            this.DrawPositionY = 0;

            //幅と高さの条件により決める。
            float xscale = (float)this.ScreenWidth / columns;
            // The division is in float, so 0 columns or rows gives infinity or NaN instead of
            // throwing.
            float yscale = (float)this.ScreenHeight / rows;

            // The smaller ratio is chosen so the whole image fits. For example, an 800×600 screen
            // and a 400×200 image give ratios 2 and 3, so DrawScale becomes 2 and the image fills
            // the width with a margin below.
            if (xscale < yscale)
            {
                this.DrawScale = xscale;
            }
            else
            {
                this.DrawScale = yscale;
            }

        }

        /// <summary>
        /// ピクチャーボックスに表示されている画像を取得する。
        /// </summary>
        /// <returns></returns>
        public Bitmap GetScreenShot()
        {
            // This first composite is returned only when layer 0 has zero size.
            Bitmap canvas = GetCanvasFull();
            // The crop size comes from the first list entry. An empty list makes First() throw,
            // and a null first entry fails on .Width, so layer 0 must exist.
            int width = this.bmpBuffer.First().Width;
            int height = this.bmpBuffer.First().Height;

            if (width == 0 || height == 0)
            {
                return canvas;
            }

            //レンダリング画像の必要な部分を切り抜いて取得。
            Rectangle rect = new Rectangle((int)(-this.DrawPositionX * this.DrawScale),
                (int)(-this.DrawPositionY * this.DrawScale),
                (int)(width * this.DrawScale),
                (int)(height * this.DrawScale));

            // rect is the screen area where layer 0 was painted. DrawPosition (−50, −20),
            // DrawScale 2 and a 100×80 layer give (100, 40, 200, 160). GetCanvasFull hands back
            // the same cached canvas instance, so canvasTemp and canvas refer to one bitmap.
            Bitmap canvasTemp = GetCanvasFull();
            // The crop is a new bitmap owned by the caller. Its size is the layer's on-screen
            // extent, which can be larger or smaller than the screen.
            Bitmap mapScreenShot = new Bitmap(rect.Width, rect.Height);

            using (Graphics g = Graphics.FromImage(mapScreenShot))
            {
                // The source and destination rectangles have the same size, so the pixels are
                // copied one to one with no rescaling.
                g.DrawImage(canvasTemp, new Rectangle(0, 0, mapScreenShot.Width, mapScreenShot.Height),
                    rect,
                    GraphicsUnit.Pixel);
            }

            return mapScreenShot;
        }

        /// <summary>
        /// グラフィクスバッファ、カラーバーバッファ、bmpBufferを書き込んだキャンバスを返却。
        /// 画像編集用。
        /// </summary>
        /// <returns></returns>
        public Bitmap GetCanvasFull()
        {
            // The result is the shared cached canvas, not a copy, so it is overwritten by the next
            // composite. It is null when either screen dimension is 0.
            Bitmap canvas = GetCanvasBase();
            if (canvas == null) return null;

            // The drawing order sets what ends up on top: the edit overlay first, then the color
            // bar, then the mouse-over overlay.
            using (Graphics g = Graphics.FromImage(canvas))
            {
                if (this.graphicsBuffer != null)
                    g.DrawImage(graphicsBuffer, 0, 0);
                if (this.ColorBarBuffer != null)
                    g.DrawImage(ColorBarBuffer, 0, 0);
                if (this.graphicsBufferForMouse != null)
                    g.DrawImage(this.graphicsBufferForMouse, 0, 0);
            }

            return canvas;
        }

        /// <summary>
        /// 一部を更新したカンバスに標準画層とその他の画層を混ぜて、グラフィックバッファを混ぜて、カラーバーを混ぜて、ピクチャーボックスに描画する。
        /// </summary>
        /// <param name="voxX1"></param>
        /// <param name="voxY1"></param>
        /// <param name="voxX2"></param>
        /// <param name="voxY2"></param>
        public Bitmap UpdateCanvasPartial(int voxX1, int voxY1, int voxX2, int voxY2)
        {
            // Only the given voxel rectangle of each layer is repainted onto the canvas. This
            // relies on an earlier full composite for everything outside that rectangle.
            Bitmap canvas = UpdateCnavasBase(voxX1, voxY1, voxX2, voxY2);
            
            if (canvas == null) return null;

            //一部のみを書き込む
            float[] st = this.GetPictureLocation2D(voxX1, voxY1);
            float[] ed = this.GetPictureLocation2D(voxX2, voxY2);
            // Example: voxels (10, 10) to (20, 30), DrawPosition (0, 0) and DrawScale 2 give st
            // (20, 20) and ed (40, 60), which is a 20×40 screen region.
            float width = ed[0] - st[0];
            float height = ed[1] - st[1];

            using (Graphics g = Graphics.FromImage(canvas))
            {
                // Source and destination coordinates are equal because graphicsBuffer is
                // screen-sized and aligned with the canvas. The mouse-over overlay is not added on
                // this path, unlike GetCanvasFull.
                if (this.graphicsBuffer != null)
                    g.DrawImage(graphicsBuffer, st[0], st[1], new RectangleF(st[0], st[1], width, height), GraphicsUnit.Pixel);
                if (this.ColorBarBuffer != null)
                    g.DrawImage(this.ColorBarBuffer, 0, 0);
            }

            return canvas;
        }

        /// <summary>
        /// グラフィクスバッファとbmpBufferを書き込んだキャンバスを返却。
        /// </summary>
        /// <returns></returns>
        public Bitmap GetCanvasBase()
        {
            // Callers check for null; both GetCanvasFull and UpdateCanvasPartial return null in
            // turn.
            if (ScreenWidth == 0 || ScreenHeight == 0) return null;

            // The canvas is allocated once and reused. ClearCacheForResize sets it to null so that
            // the next call builds it at the new screen size.
            if (this.canvas == null)
                this.canvas = new Bitmap(ScreenWidth, ScreenHeight);

            //背景色にピクチャーボックスを埋める。
            using (Graphics g = Graphics.FromImage(this.canvas))
            {
                // Filling with the background on every call removes the overlays and partial
                // updates from the last composite, so they don't pile up.
                g.Clear(this.BackgroundColor);
                // Nearest-neighbour sampling keeps each image pixel a sharp block when zoomed in;
                // at scale 4 one voxel covers 4×4 screen pixels.
                g.InterpolationMode = InterpolationMode.NearestNeighbor;

                // Layers are painted in index order with the default SourceOver blending, so
                // higher indexes lie over lower ones and transparent pixels show what is
                // underneath. Null slots are skipped.
                foreach (Bitmap bmp in this.bmpBuffer)
                {
                    if (bmp != null)
                    {
                        int h = bmp.Height;
                        int w = bmp.Width;

                        //なぜかDrawImageの大きさが制御できないので、ここで処理してしまう。
                        if (this.DrawScale <= 0.0001f)
                        {
                            // The clamp writes back into DrawScale, so the limit [0.0001, 1000000]
                            // sticks for later coordinate conversions. It only runs when at least
                            // one layer is non-null.
                            this.DrawScale = 0.0001f;
                        }
                        else if (this.DrawScale > 1000000)
                        {
                            this.DrawScale = 1000000;
                        }

                        // Example: DrawPosition (10, 5), DrawScale 2 and a 100×50 layer give a
                        // draw at (−20, −10) with size 200×100. The part off-screen is clipped.
                        g.DrawImage(bmp, -this.DrawPositionX * this.DrawScale, -this.DrawPositionY * this.DrawScale, w * this.DrawScale, h * this.DrawScale);
                    }
                }
            }

            return this.canvas;
        }

        /// <summary>
        /// 一部を更新したキャンバスを返却。
        /// </summary>
        /// <returns></returns>
        public Bitmap UpdateCnavasBase(int voxX1, int voxY1, int voxX2, int voxY2)
        {
            // Unlike GetCanvasBase, this method does not clear the canvas first. Pixels outside
            // the region keep whatever the last composite left there.
            if (ScreenWidth == 0 || ScreenHeight == 0) return null;

            if (this.canvas == null)
                this.canvas = new Bitmap(ScreenWidth, ScreenHeight);

            //一部のみを書き込む
            int w = voxX2 - voxX1;
            // The corners are used as given; the width and height are simple differences of them.
            int h = voxY2 - voxY1;

            // The same clamp as in GetCanvasBase, applied here even when no layer exists.
            if (this.DrawScale <= 0.0001f)
            {
                this.DrawScale = 0.0001f;
            }
            else if (this.DrawScale > 1000000)
            {
                this.DrawScale = 1000000;
            }

            // The same source rectangle is used for every layer, so all layers are read in the
            // pixel frame of layer 0.
            var srcRectangle = new RectangleF(voxX1, voxY1, w, h);

            // The left edge −(DrawPosition − voxX1) × DrawScale equals
            // GetPictureLocation2D(voxX1). For example, DrawPosition 5, voxX1 15 and scale 2 give
            // 20, so the patch lines up with a full composite.
            var dstRectangle = new RectangleF(-(this.DrawPositionX - voxX1) * this.DrawScale,
                                             -(this.DrawPositionY - voxY1) * this.DrawScale,
                                             w * this.DrawScale,
                                             h * this.DrawScale);

            using (Graphics g = Graphics.FromImage(this.canvas))
            {
                // The background is not repainted under the region. Semi-transparent layer pixels
                // therefore blend over the region's earlier pixels, not over BackgroundColor.
                g.InterpolationMode = InterpolationMode.NearestNeighbor;

                foreach (Bitmap bmp in this.bmpBuffer)
                {
                    if (bmp != null)
                    {
                        g.DrawImage(bmp, dstRectangle, srcRectangle, GraphicsUnit.Pixel);
                    }
                }
            }

            return this.canvas;
        }

        /// <summary>
        /// bmpBufferをクリアする。(0が標準画層)
        /// </summary>
        public void ClearCanvas()
        {
            // Layers are cleared to fully transparent, so only BackgroundColor shows after the
            // next composite.
            this.ClearCanvas(Color.Transparent);
        }

        public void ClearCanvas(Color col)
        {
            // ColorBar.ColorBarDrawn is reset together with ColorBarBuffer, which is cleared
            // further below.
            ColorBar.ColorBarDrawn = false;

            // Every slot keeps its bitmap and size and only the pixels change, so layer indexes
            // stay valid and later draws reuse the same bitmaps.
            foreach (Bitmap bmp in this.bmpBuffer)
            {
                if (bmp != null)
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        // Only layers take the given color. The edit overlay, canvas and color bar
                        // are always cleared to transparent, whatever color is passed.
                        g.Clear(col);
                    }
                }
            }

            if (this.graphicsBuffer != null)
            {
                using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
                {
                    g.Clear(Color.Transparent);
                }
            }

            // The canvas is cleared to transparent, but the next GetCanvasBase fills it with
            // BackgroundColor again anyway.
            if (this.canvas != null)
            {
                using (Graphics g = Graphics.FromImage(this.canvas))
                {
                    g.Clear(Color.Transparent);
                }
            }
            if (this.ColorBarBuffer != null)
            {
                using (Graphics g = Graphics.FromImage(this.ColorBarBuffer))
                {
                    g.Clear(Color.Transparent);
                }
            }
        }

        public void ClearBmpBuffer(Color col, int layer)
        {
            // An index past the list or a null slot is ignored; no layer is created here.
            if (bmpBuffer.Count > layer)
            {
                if (bmpBuffer[layer] != null)
                {
                    using (Graphics g = Graphics.FromImage(bmpBuffer[layer]))
                    {
                        g.Clear(col);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// グラフィックバッファをクリアする。
        /// </summary>
        public void ClearGraphicBuffer()
        {
            // The mouse-over overlay is cleared here too, so one call removes both overlays.
            if (this.graphicsBuffer != null)
            {
                using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
                {
                    g.Clear(Color.Transparent);
                }
            }

            this.ClearMouseGraphicBuffer();
        }

        /// <summary>
        /// マウスオーバー用のグラフィックバッファをクリアする。
        /// </summary>
        public void ClearMouseGraphicBuffer()
        {
            // Nothing happens until both the mouse overlay and the canvas exist.
            if (this.graphicsBufferForMouse != null && this.canvas != null)
            {
                // When the overlay no longer matches the screen size it is replaced with a new,
                // empty bitmap, sized from the cached canvas rather than directly from ScreenWidth
                // and ScreenHeight.
                if (this.graphicsBufferForMouse.Width != ScreenWidth || this.graphicsBufferForMouse.Height != ScreenHeight)
                {
                    this.graphicsBufferForMouse = new Bitmap(this.canvas.Width, this.canvas.Height);                  
                }

                using (Graphics g = Graphics.FromImage(this.graphicsBufferForMouse))
                {
                    g.Clear(Color.Transparent);
                }
            }
        }

        /// <summary>
        /// allLayers must not be null. When its first entry is missing or null, the method returns
        /// without touching any bitmap.
        /// </summary>
        public void FuseMask(List<Bitmap> allLayers, int layerNumber)
        {
            Bitmap bmp0 = allLayers.FirstOrDefault();
            if (bmp0 == null)
                return;

            // The combined bitmap takes the first image's size. Pixels of other images beyond that
            // size are clipped.
            Bitmap combinedBitmap = new Bitmap(bmp0.Width, bmp0.Height, PixelFormat.Format32bppArgb);

            using (Graphics g = Graphics.FromImage(combinedBitmap))
            {
                // ブレンドモードを設定
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

                // 画像を重ねて表示
                foreach (Bitmap image in allLayers)
                {
                    g.DrawImage(image, 0, 0);
                    // Each input is disposed once it has been drawn, so the method takes ownership
                    // and callers must not use those bitmaps afterwards.
                    image.Dispose();
                }
            }

            // DrawBitmap draws onto an existing same-size layer without clearing it, so the fused
            // image lands over that layer's current pixels.
            this.DrawBitmap(combinedBitmap, layerNumber);
            combinedBitmap.Dispose();
        }


        /// <summary>
        /// グラフィックバッファに書き込む。
        /// </summary>
        /// <param name="buffer">書き込み画像</param>
        public void DrawBitmapOnGraphicBuffer(Bitmap buffer)
        {
            // Nothing is drawn when there is no image or no screen size yet.
            if (buffer == null || ScreenWidth == 0 || ScreenHeight == 0)
            {
                return;
            }

            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(this.ScreenWidth, this.ScreenHeight);
            }
            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                // Drawn at screen origin with no view transform, so the buffer should already be
                // in screen pixels.
                g.DrawImage(buffer, 0, 0);
            }
        }

        /// <summary>
        /// bmpBufferのlayer番目に描画する。
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="layer"></param>
        public void DrawBitmap(Bitmap bmp, int layer = 0)
        {
            if (bmp == null)
                return;

            // The list is padded with null slots up to the index. With Count 1 and layer 3, three
            // nulls are added (indexes 1–3), and then slot 3 is filled below.
            while (this.bmpBuffer.Count <= layer)
            {
                this.bmpBuffer.Add(null);
            }

            // A layer with a different size is dropped and rebuilt at bmp's size; a same-size
            // layer is kept and drawn over.
            if (this.bmpBuffer[layer] != null)
            {
                //サイズ更新
                if (this.bmpBuffer[layer].Width != bmp.Width || this.bmpBuffer[layer].Height != bmp.Height)
                {
                    this.bmpBuffer[layer].Dispose();
                    this.bmpBuffer[layer] = null;
                }
            }

            if (this.bmpBuffer[layer] == null)
            {
                this.bmpBuffer[layer] = new Bitmap(bmp.Width, bmp.Height);
            }

            // bmp is copied into the layer's own bitmap, so callers keep ownership of bmp and may
            // dispose it right away, as DrawMatrix does. Nothing is cleared first, so bmp's
            // transparent pixels leave earlier content visible.
            using (Graphics g = Graphics.FromImage(this.bmpBuffer[layer]))
            {
                g.DrawImage(bmp, 0, 0);
            }
        }

        /// <summary>
        /// Unlike DrawBitmap, an existing layer is drawn into whatever its size, and bmp lands with
        /// its top-left corner at (x, y).
        /// </summary>
        public void DrawBitmapPartial(Bitmap bmp, int layer = 0, int x = 0, int y = 0)
        {
            if (bmp == null)
                return;

            while (this.bmpBuffer.Count <= layer)
            {
                this.bmpBuffer.Add(null);
            }

            // A new layer takes bmp's own size, so with a nonzero x or y the part of bmp past that
            // size falls outside the layer and is not kept.
            if (this.bmpBuffer[layer] == null)
            {
                this.bmpBuffer[layer] = new Bitmap(bmp.Width, bmp.Height);
            }

            using (Graphics g = Graphics.FromImage(this.bmpBuffer[layer]))
            {
                g.DrawImage(bmp, x, y);
            }
        }

        /// <summary>
        /// Places bmp at (x, y) in layer pixels and grows or replaces the layer when bmp does not
        /// fit.
        /// </summary>
        public void DrawBitmap(Bitmap bmp, int x, int y, int layer = 0)
        {
            if (bmp == null)
                return;

            while (this.bmpBuffer.Count <= layer)
            {
                this.bmpBuffer.Add(null);
            }

            // After the padding above, index 0 always exists. A new layer is sized like layer 0 so
            // that all layers share one frame.
            if (this.bmpBuffer[layer] == null && this.bmpBuffer[0] != null)
            {
                this.bmpBuffer[layer] = new Bitmap(this.bmpBuffer[0].Width, this.bmpBuffer[0].Height);
            }

            // The fit test compares only bmp's size with the layer's size, not x + width or y +
            // height.
            if (this.bmpBuffer[layer] != null && this.bmpBuffer[layer].Width >= bmp.Width && this.bmpBuffer[layer].Height >= bmp.Height)
            {
                using (Graphics g = Graphics.FromImage(this.bmpBuffer[layer]))
                {
                    g.DrawImage(bmp, x, y);
                }
            }
            else
            {
                // The layer is replaced with a bitmap of exactly x + width by y + height, which
                // discards its earlier content. For example, a 10×10 image at (5, 5) gives a 15×15
                // layer.
                this.bmpBuffer[layer] = new Bitmap(x + bmp.Width, y + bmp.Height);
                using (Graphics g = Graphics.FromImage(this.bmpBuffer[layer]))
                {
                    g.DrawImage(bmp, x, y);
                }
            }
        }

        public void ClearPartial(int x, int y, int width, int height, int layer = 0)
        {
            // The list is padded like DrawBitmap so that the index is valid before it is read.
            while (this.bmpBuffer.Count <= layer)
            {
                this.bmpBuffer.Add(null);
            }

            if (this.bmpBuffer[layer] == null && this.bmpBuffer[0] != null)
            {
                this.bmpBuffer[layer] = new Bitmap(this.bmpBuffer[0].Width, this.bmpBuffer[0].Height);
            }

            // With no layer and no layer 0 to size one by, there is nothing to clear.
            if (this.bmpBuffer[layer] == null)
            {
                // There is nothing to clear when this layer does not exist and layer 0 gives no
                // size to build one.
                return;
            }

            //当該Buffer層にクリアを実施
            using (Graphics g = Graphics.FromImage(this.bmpBuffer[layer]))
            {
                // SourceCopy makes the transparent fill replace the pixels. Under the default
                // SourceOver, a fully transparent brush would leave them unchanged.
                g.CompositingMode = CompositingMode.SourceCopy;
                g.FillRectangle(Brushes.Transparent, x, y, width, height);
            }
        }

        /// <summary>
        /// ピクチャーボックスに配列から画像を描画する。
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="clut"></param>
        public void DrawMatrix(float[,] matrix,ICLUT clut, int layer = 0)
        {
            if (AvoidAbort.ContainsNull(matrix,clut))
            {
                return;
            }

            // The temporary bitmap can be disposed right after DrawBitmap because DrawBitmap
            // copies its pixels into the layer.
            Bitmap bmp = Graphic2D.Convert2Bitmap(matrix, clut);
            this.DrawBitmap(bmp,layer);
            bmp.Dispose();
        }

        /// <summary>
        /// 2次元配列を元にカラースキームに基づいて色を決定して画像を出力する。000で透明にする。
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="color"></param>
        public Bitmap DrawMatrix(short[,] matrix, Color color,int layer = 0)
        {
            // ContainsNull guards the matrix and color before conversion.
            if (AvoidAbort.ContainsNull(matrix, color))
            {
                return null;
            }

            // An empty matrix gives null; DrawBitmap ignores null, so this method then returns
            // null.
            Bitmap bmp = Graphic2D.Convert2Bitmap(matrix, color);
            this.DrawBitmap(bmp,layer);

            // The same pixels live both in the layer and in the returned bitmap, and the caller
            // owns the returned one.
            return bmp;
        }

        /// <summary>
        /// ピクチャーボックスに配列を元にカラースキームに基づいて色を決定して画像を出力する。
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="clut"></param>
        public void DrawMatrix(short[,] matrix, ICLUT clut, int layer = 0)
        {
            // Convert2Bitmap returns null for a null lookup, a null matrix or an empty matrix, and
            // DrawBitmap ignores null, so such input leaves the layer unchanged.
            Bitmap bmp = Graphic2D.Convert2Bitmap(matrix, clut);
            this.DrawBitmap(bmp, layer);

            if (bmp != null)
            {
                bmp.Dispose();
                bmp = null;
            }
        }

        /// <summary>
        /// ピクチャーボックスにUとVの合成ベクトルを描画する。
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <param name="clut"></param>
        public void DrawMatrix(float[,] u, float[,] v, float[,] w, ICLUT clut, int layer = 0)
        {
            // u, v and w become the red, green and blue channels. The lookup supplies only the Min
            // and Max range, not colors.
            Bitmap bmp = Graphic2D.Convert2Bitmap(u, v, w, clut.Min, clut.Max);
            this.DrawBitmap(bmp, layer);

            if (bmp != null)
            {
                bmp.Dispose();
                bmp = null;
            }
        }

        /// <summary>
        /// ピクチャーボックスにUとVの合成ベクトルを描画する。
        /// </summary>
        /// <param name="uvw"></param>
        /// <param name="clut"></param>
        public void DrawMatrix(float[,][] uvw, ICLUT clut, int layer = 0)
        {
            // Same as the three-array overload, but each cell holds one three-element vector and
            // its absolute values are used.
            Bitmap bmp = Graphic2D.Convert2Bitmap(uvw, clut.Min, clut.Max);
            this.DrawBitmap(bmp, layer);

            if (bmp != null)
            {
                bmp.Dispose();
                bmp = null;
            }
        }

        public void DrawMatrix(short[,] matrix, ICLUT clut, int x, int y, int layer = 0)
        {
            // A tile is converted from the matrix and placed at (x, y) in layer pixels.
            Bitmap bmp = Graphic2D.Convert2Bitmap(matrix, clut);

            // The target area is cleared first so that the tile's transparent pixels replace the
            // old content there instead of blending over it.
            this.ClearPartial(x, y, bmp.Width, bmp.Height, layer);
            this.DrawBitmap(bmp, x, y, layer);

            bmp.Dispose();
            bmp = null;
        }

        /// <summary>
        /// ピクチャーボックスの座標で矢印を描画する
        /// </summary>
        /// <param name="pointsVoxCoord"></param>
        /// <param name="vecVoxCoord"></param>
        public void DrawVectors(List<float[]> pointsVoxCoord, List<float[]> vecVoxCoord, float vectorLength, CLUTAdapter clut, bool NormalizeVector = false)
        {
            //ノーマライズすると扱いにくいので　vectorLengthを使う。
            //矢印の先端には長さで色付けする。
            //何点はおいても　同数のvectorとだけ合っていたらOK ベクトルは現地座標系
            if (AvoidAbort.ContainsNull(pointsVoxCoord, vecVoxCoord, clut))
            {
                return;
            }

            // The edit overlay is created on first use at the current screen size.
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            // Arrows are drawn on a temporary screen-sized bitmap and copied onto graphicsBuffer
            // at the end, so earlier overlay content is kept.
            Bitmap bmp = new Bitmap(ScreenWidth, ScreenHeight);
            bmp.MakeTransparent();
            Graphics g = Graphics.FromImage(bmp);

            float dx, dy, magnitude;
            int vx0, vy0, vx1, vy1;
            Color c = new System.Drawing.Color();
            //矢印サイズ
            AdjustableArrowCap act = new AdjustableArrowCap(2, 2, false);
            //矢印本体
            Pen myPen = new Pen(c);
            // The arrow head uses a custom end cap, 2 by 2 in units of the pen width and not
            // filled, drawn at the tip of each line.
            myPen.CustomEndCap = act;

            // These hold the GetPictureLocation2D transform in the form image × scale +
            // translation, so each point gets its screen position in one multiply and add.
            float targetCanvasScaleX = DrawScale;
            float targetCanvasTransX = -DrawPositionX * DrawScale;
            float targetCanvasScaleY = DrawScale;
            float targetCanvasTransY = -DrawPositionY * DrawScale;

            // Arrow offsets are multiplied by 5/DrawScale to turn them into screen pixels. This is
            // why the DrawScale factor in the non-normalized branch cancels out.
            float vectorActSizeScaleX = 5.0f / DrawScale;
            float vectorActSizeScaleY = 5.0f / DrawScale;

            //ベクトルに対してポイントがない場合はDrawしない。

            int num = pointsVoxCoord.Count;
            // When the number of points and the number of vectors differ, nothing is drawn and
            // every GDI object is released before returning.
            if (vecVoxCoord.Count != num)
            {
                g.Dispose();
                bmp.Dispose();
                myPen.Dispose();
                act.Dispose();
                return;
            }

            for (int i = 0; i < num; i++)
            {
                // Only the first two components of a vector are read; a third one is ignored.
                dx = vecVoxCoord[i][0];
                dy = vecVoxCoord[i][1];

                magnitude = (float)Math.Sqrt(dx * dx + dy * dy);


                if (NormalizeVector)
                {
                    //テストベクトルの場合にはすべて長さ1のベクトルとして扱う。
                    if (magnitude > 0)
                    {
                        // Normalized arrows point along the vector. vectorLength 1 and vector (3,
                        // 4) with magnitude 5 give (3, 4), which at DrawScale 1 becomes a screen
                        // offset of (15, 20), and at DrawScale 2 half of that.
                        dx = 5.0f * dx / magnitude * vectorLength;
                        dy = 5.0f * dy / magnitude * vectorLength;
                    }
                    else
                    {
                        // A zero vector stays zero, which avoids dividing by a zero magnitude.
                        dx = 0;
                        dy = 0;
                    }
                }
                else
                {
                    // Together with the 5/DrawScale factor, the screen offset is 50 × dx ×
                    // vectorLength / clut.Max, the same at any zoom. For example, Max 100,
                    // vectorLength 1 and dx 20 give 10 pixels.
                    dx = dx * 10.0f / clut.Max * vectorLength * this.DrawScale;
                    dy = dy * 10.0f / clut.Max * vectorLength * this.DrawScale;
                }


                float voxS0X = pointsVoxCoord[i][0];
                float voxS0Y = pointsVoxCoord[i][1];


                // Screen positions are truncated to int, so arrows start on whole pixels.
                vx0 = (int)(voxS0X * targetCanvasScaleX + targetCanvasTransX);
                vy0 = (int)(voxS0Y * targetCanvasScaleY + targetCanvasTransY);
                vx1 = (int)(vx0 + dx * vectorActSizeScaleX);
                vy1 = (int)(vy0 + dy * vectorActSizeScaleY);

                // The color comes from the raw, unscaled magnitude, so it does not depend on
                // NormalizeVector or the zoom.
                c = clut.GetColor(magnitude);
                myPen.Color = c;

                g.DrawLine(myPen, vx0, vy0, vx1, vy1);
                // When the arrow rounds to zero length, a 1×1 ellipse marks the point so that it
                // still shows.
                if (vx0 == vx1 & vy0 == vy1)
                {
                    g.DrawEllipse(myPen, vx0, vy0, 1, 1);
                }


            }

            // The temporary bitmap's Graphics is released before graphicsBuffer is drawn on.
            g.Dispose();

            g = Graphics.FromImage(this.graphicsBuffer);

            g.DrawImage(bmp, new Point(0, 0));

            g.Dispose();
            bmp.Dispose();
            myPen.Dispose();
            act.Dispose();
        }

        /// <summary>
        /// Single-vector version of the list overload, with the same scaling, coloring and
        /// temporary-bitmap composite.
        /// </summary>
        public void DrawVector(float[] pointVoxCoord, float[] vecVoxCoord, float vectorLength, CLUTAdapter clut, bool NormalizeVector = false)
        {
            //ノーマライズすると扱いにくいので　vectorLengthを使う。
            //矢印の先端には長さで色付けする。
            if (AvoidAbort.ContainsNull(pointVoxCoord, vecVoxCoord, clut))
            {
                return;
            }

            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            Bitmap bmp = new Bitmap(ScreenWidth, ScreenHeight);
            bmp.MakeTransparent();
            Graphics g = Graphics.FromImage(bmp);

            float dx, dy, magnitude;
            int vx0, vy0, vx1, vy1;
            Color c = new System.Drawing.Color();
            //矢印サイズ
            AdjustableArrowCap act = new AdjustableArrowCap(2, 2, false);
            //矢印本体
            Pen myPen = new Pen(c);
            myPen.CustomEndCap = act;

            float targetCanvasScaleX = DrawScale;
            float targetCanvasTransX = -DrawPositionX * DrawScale;
            float targetCanvasScaleY = DrawScale;
            float targetCanvasTransY = -DrawPositionY * DrawScale;

            float vectorActSizeScaleX = 5.0f / DrawScale;
            float vectorActSizeScaleY = 5.0f / DrawScale;

            // As in the list overload, normalized arrows get shorter on screen as DrawScale grows,
            // while non-normalized ones keep 50 × d × vectorLength / clut.Max pixels.
            dx = vecVoxCoord[0];
            dy = vecVoxCoord[1];

            magnitude = (float)Math.Sqrt(dx * dx + dy * dy);


            if (NormalizeVector)
            {
                //テストベクトルの場合にはすべて長さ1のベクトルとして扱う。
                if (magnitude > 0)
                {
                    dx = 5.0f * dx / magnitude * vectorLength;
                    dy = 5.0f * dy / magnitude * vectorLength;
                }
                else
                {
                    dx = 0;
                    dy = 0;
                }
            }
            else
            {
                dx = dx * 10.0f / clut.Max * vectorLength * this.DrawScale;
                dy = dy * 10.0f / clut.Max * vectorLength * this.DrawScale;
            }


            float voxS0X = pointVoxCoord[0];
            float voxS0Y = pointVoxCoord[1];


            vx0 = (int)(voxS0X * targetCanvasScaleX + targetCanvasTransX);
            vy0 = (int)(voxS0Y * targetCanvasScaleY + targetCanvasTransY);
            vx1 = (int)(vx0 + dx * vectorActSizeScaleX);
            vy1 = (int)(vy0 + dy * vectorActSizeScaleY);

            c = clut.GetColor(magnitude);
            myPen.Color = c;

            // The line ends in the arrow cap; a zero-length result falls back to the 1-pixel
            // ellipse below.
            g.DrawLine(myPen, vx0, vy0, vx1, vy1);
            if (vx0 == vx1 & vy0 == vy1)
            {
                g.DrawEllipse(myPen, vx0, vy0, 1, 1);
            }

            g.Dispose();

            g = Graphics.FromImage(this.graphicsBuffer);

            g.DrawImage(bmp, new Point(0, 0));

            g.Dispose();
            bmp.Dispose();
            myPen.Dispose();
            act.Dispose();
        }



        /// <summary>
        /// ボクセル座標で円形を描画する。
        /// </summary>
        /// <param name="voxelCoord"></param>
        /// <param name="brushRadius"></param>
        public void DrawCircle(float[] voxelCoord, float brushRadius)
        {
            // The outline circle goes on the edit overlay, with its centre in voxels and its
            // radius in image units, so it scales with the zoom.
            if (AvoidAbort.ContainsNull(voxelCoord))
            {
                return;
            }

            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            //位置を補正するのはピクセル座標のみ
            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                float voxX = voxelCoord[0];
                float voxY = voxelCoord[1];
                // Example: centre (10, 10), radius 3, DrawPosition (0, 0) and DrawScale 2 give the
                // bounding box (14, 14, 12, 12), with each value truncated to int.
                float locatedX = (voxX - this.DrawPositionX - brushRadius) * this.DrawScale;
                float locatedY = (voxY - this.DrawPositionY - brushRadius) * this.DrawScale;
                float width = brushRadius * this.DrawScale * 2;
                float height = brushRadius * this.DrawScale * 2;

                //ペンブラシに縦横の幅を入れないとズレるが、入れるとピクセルの位置に影響が出てしまう。
                var rect = new Rectangle((int)locatedX, (int)locatedY, (int)width, (int)height);
                g.DrawEllipse(Pens.Green, rect);

            }
        }

        /// <summary>
        /// Draws directly into a layer in layer-pixel coordinates with no view transform, so the
        /// circle becomes part of the image and moves with it.
        /// </summary>
        public void DrawCircleOnBMPBuffer(float[] voxelCoord, float brushRadius, int layer)
        {
            if (AvoidAbort.ContainsNull(voxelCoord))
            {
                return;
            }

            //範囲外画層へのバッファはスキップ
            if (this.bmpBuffer == null)
            {
                this.bmpBuffer = new List<Bitmap>();
            }

            // A missing or cleared layer is created at layer 0's size. When there is no layer 0,
            // nothing is drawn.
            if (this.bmpBuffer.Count <= layer)
            {
                // Only possible when layer 0 exists: the list is padded and the new layer takes
                // layer 0's size.
                if (this.bmpBuffer.Count > 0 && this.bmpBuffer[0] != null)
                {
                    while (this.bmpBuffer.Count <= layer)
                    {
                        this.bmpBuffer.Add(null);
                    }
                    this.bmpBuffer[layer] = new Bitmap(this.bmpBuffer[0].Width, this.bmpBuffer[0].Height);
                }
                else
                {
                    return;
                }
            }

            // By this point the index is below Count, so reading index 0 is valid. A null slot is
            // rebuilt from layer 0, or drawing is abandoned when there is no layer 0.
            if (this.bmpBuffer[layer] == null && this.bmpBuffer[0] != null)
            {
                this.bmpBuffer[layer] = new Bitmap(this.bmpBuffer[0].Width, this.bmpBuffer[0].Height);
            }
            else if (this.bmpBuffer[layer] == null)
            {
                return;
            }

            using (Graphics g = Graphics.FromImage(this.bmpBuffer[layer]))
            {
                double voxX;
                double voxY;

                // Math.Round defaults to round-half-to-even, so a corner at 7.5 goes to 8 and one
                // at 2.5 goes to 2.
                voxX = Math.Round(voxelCoord[0] - brushRadius);
                voxY = Math.Round(voxelCoord[1] - brushRadius);

                float width = brushRadius * 2;
                float height = brushRadius * 2;

                //ペンブラシに縦横の幅を入れないとズレるが、入れるとピクセルの位置に影響が出てしまう。
                var rect = new Rectangle((int)voxX, (int)voxY, (int)width, (int)height);
                g.DrawEllipse(Pens.Green, rect);
            }
        }

        /// <summary>
        /// 円を塗りつぶして描画する
        /// </summary>
        /// <param name="voxelCoord">（ピクセルじゃないぞ！）</param>
        /// <param name="brushRadius"></param>
        public void DrawFillCircle(float[] voxelCoord, float brushRadius)
        {
            // Filled version of DrawCircle in red on the edit overlay. voxelCoord is not checked
            // for null here.
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            //位置を補正するのはピクセル座標のみ
            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                float voxX = voxelCoord[0];
                float voxY = voxelCoord[1];
                // The box is the circle's bounding square in screen pixels, computed with the same
                // transform as DrawCircle.
                float locatedX = (voxX - this.DrawPositionX - brushRadius) * this.DrawScale;
                float locatedY = (voxY - this.DrawPositionY - brushRadius) * this.DrawScale;

                float width = brushRadius * this.DrawScale * 2;
                float height = brushRadius * this.DrawScale * 2;

                var rect = new Rectangle((int)locatedX, (int)locatedY, (int)width, (int)height);
                g.FillEllipse(Brushes.Red, rect);
            }
        }

        /// <summary>
        /// カラースキームで色付けした配列画像を返却する。
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="clut"></param>
        /// <returns></returns>
        public static Bitmap Convert2Bitmap(float[,] matrix, ICLUT clut)
        {
            // The first array dimension becomes the bitmap's height and the second its width, so
            // matrix[j, k] lands at pixel x = k, y = j.
            int width = matrix.GetLength(0);
            int height = matrix.GetLength(1);
            byte[] rgbValues = new byte[width * height * 4]; //ARGB

            BitmapData bmpData;
            for (int j = 0; j < width; j++)
            {
                for (int k = 0; k < height; k++)
                {
                    Color c = clut.GetColor(matrix[j, k]);
                    // The offset (k + j × height) × 4 is row j, column k with a row length of
                    // height × 4 bytes. A 32bpp row is always four bytes per pixel with no
                    // padding, so the buffer matches the locked bits. The bytes go in memory order
                    // B, G, R, A, as Format32bppArgb stores them.
                    rgbValues[(k + j * height) * 4] = c.B;
                    rgbValues[(k + j * height) * 4 + 1] = c.G;
                    rgbValues[(k + j * height) * 4 + 2] = c.R;
                    rgbValues[(k + j * height) * 4 + 3] = c.A;
                }
            }
            // Example: a 3×5 matrix gives a bitmap 5 wide and 3 tall, and element [1, 2] goes to
            // byte offset (2 + 5) × 4 = 28, pixel (2, 1).
            Bitmap bmp = new Bitmap(height, width);
            bmpData = bmp.LockBits(new Rectangle(0, 0, height, width),
                ImageLockMode.WriteOnly,
                PixelFormat.Format32bppArgb);

            // The whole pixel block is copied in one call, which only works because the stride
            // equals width × 4 as noted above.
            Marshal.Copy(rgbValues, 0, bmpData.Scan0, rgbValues.Length);
            bmp.UnlockBits(bmpData);

            return bmp;
        }

        /// <summary>
        /// 指定した色を色付けする。0で透明になる。
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        public static Bitmap Convert2Bitmap(short[,] matrix, Color color)
        {
            // A zero-size matrix gives null, which DrawBitmap ignores.
            int width = matrix.GetLength(0);
            int height = matrix.GetLength(1);

            if (width == 0 || height == 0)
            {
                return null;
            }

            byte[] rgbValues = new byte[width * height * 4]; //ARGB

            BitmapData bmpData;

            //座標に注意して置き換えていく必要がある。
            for (int k1 = 0; k1 < width; k1++)
            {
                for (int k2 = 0; k2 < height; k2++)
                {
                    // Nonzero cells take the given color, including its alpha; zero cells become
                    // fully transparent black.
                    if (matrix[k1, k2] != 0)
                    {
                        rgbValues[(k2 + k1 * height) * 4] = color.B;
                        rgbValues[(k2 + k1 * height) * 4 + 1] = color.G;
                        rgbValues[(k2 + k1 * height) * 4 + 2] = color.R;
                        rgbValues[(k2 + k1 * height) * 4 + 3] = color.A;
                    }
                    else
                    {
                        rgbValues[(k2 + k1 * height) * 4] = 0;
                        rgbValues[(k2 + k1 * height) * 4 + 1] = 0;
                        rgbValues[(k2 + k1 * height) * 4 + 2] = 0;
                        rgbValues[(k2 + k1 * height) * 4 + 3] = 0;
                    }
                }
            }
            Bitmap bmp = new Bitmap(height, width);
            bmpData = bmp.LockBits(new Rectangle(0, 0, height, width),
                ImageLockMode.WriteOnly,
                PixelFormat.Format32bppArgb);

            Marshal.Copy(rgbValues, 0, bmpData.Scan0, rgbValues.Length);
            bmp.UnlockBits(bmpData);

            return bmp;
        }

        /// <summary>
        /// カラースキームで色付けした配列画像を返却する。
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="clut"></param>
        /// <returns></returns>
        public static Bitmap Convert2Bitmap(short[,] matrix, ICLUT clut)
        {
            //カラーマップがない場合は画面が真っ黒になてしまうので、ここでブロックする。
            if (clut == null)
            {
                return null;
            }

            // A null matrix gives null before GetLength is read.
            if (matrix == null)
                return null;
            int width = matrix.GetLength(0);
            int height = matrix.GetLength(1);

            if (width == 0 || height == 0)
            {
                return null;
            }

            byte[] rgbValues = new byte[width * height * 4]; //ARGB

            BitmapData bmpData;
            //座標に注意して置き換えていく必要がある。
            for (int j = 0; j < width; j++)
            {
                for (int k = 0; k < height; k++)
                {
                    // Each short value is converted by the color lookup, and the same transposed
                    // layout as the float overload is used.
                    Color c = clut.GetColor(matrix[j, k]);
                    rgbValues[(k + j * height) * 4] = c.B;
                    rgbValues[(k + j * height) * 4 + 1] = c.G;
                    rgbValues[(k + j * height) * 4 + 2] = c.R;
                    rgbValues[(k + j * height) * 4 + 3] = c.A;
                }
            }
            Bitmap bmp = new Bitmap(height, width);
            bmpData = bmp.LockBits(new Rectangle(0, 0, height, width),
                ImageLockMode.WriteOnly,
                PixelFormat.Format32bppArgb);

            Marshal.Copy(rgbValues, 0, bmpData.Scan0, rgbValues.Length);
            bmp.UnlockBits(bmpData);

            return bmp;
        }

        /// <summary>
        /// UとVベクトルから色を決定してBitmapを作成する
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        static Bitmap Convert2Bitmap(float[,] u, float[,] v, float[,] w, float min, float max)
        {
            // Only u's dimensions are read; v and w must be at least as large.
            if (u == null || v == null || w == null) return null;
            int width = u.GetLength(0);
            int height = u.GetLength(1);

            if (width == 0 || height == 0)
            {
                return null;
            }

            byte[] rgbValues = new byte[width * height * 4]; //ARGB

            BitmapData bmpData;
            for (int j = 0; j < width; j++)
            {
                for (int k = 0; k < height; k++)
                {
                    // Each component is scaled to 0..255 over [min, max] and passed to
                    // TypeExtensions.Clamp with bounds 0 and 255. With min 0 and max 10, a value
                    // of 4 gives 102 and a value of 12 gives 306 before clamping.
                    byte ru = (byte)TypeExtensions.Clamp(255f * (u[j, k] - min) / (max - min), 0f, 255f);
                    byte rv = (byte)TypeExtensions.Clamp(255f * (v[j, k] - min) / (max - min), 0f, 255f);
                    byte rw = (byte)TypeExtensions.Clamp(255f * (w[j, k] - min) / (max - min), 0f, 255f);

                    // w goes to blue, v to green and u to red, and alpha is always 255, so the
                    // result is fully opaque.
                    rgbValues[(k + j * height) * 4] = rw;
                    rgbValues[(k + j * height) * 4 + 1] = rv;
                    rgbValues[(k + j * height) * 4 + 2] = ru;
                    rgbValues[(k + j * height) * 4 + 3] = 255;
                }
            }
            Bitmap bmp = new Bitmap(height, width);
            bmpData = bmp.LockBits(new Rectangle(0, 0, height, width),
                ImageLockMode.WriteOnly,
                PixelFormat.Format32bppArgb);

            Marshal.Copy(rgbValues, 0, bmpData.Scan0, rgbValues.Length);
            bmp.UnlockBits(bmpData);

            return bmp;
        }

        static Bitmap Convert2Bitmap(float[,][] uvw, float min, float max)
        {
            if (uvw == null) return null;
            // GetLength works on the outer two-dimensional array; each cell must then hold at
            // least three elements.
            int width = uvw.GetLength(0);
            int height = uvw.GetLength(1);

            if (width == 0 || height == 0)
            {
                return null;
            }

            byte[] rgbValues = new byte[width * height * 4]; //ARGB

            BitmapData bmpData;
            for (int j = 0; j < width; j++)
            {
                for (int k = 0; k < height; k++)
                {
                    // Absolute values are used, so −4 and 4 give the same channel value.
                    byte ru = (byte)TypeExtensions.Clamp(255f * (Math.Abs(uvw[j, k][0]) - min) / (max - min), 0f, 255f);
                    byte rv = (byte)TypeExtensions.Clamp(255f * (Math.Abs(uvw[j, k][1]) - min) / (max - min), 0f, 255f);
                    byte rw = (byte)TypeExtensions.Clamp(255f * (Math.Abs(uvw[j, k][2]) - min) / (max - min), 0f, 255f);

                    rgbValues[(k + j * height) * 4] = rw;
                    rgbValues[(k + j * height) * 4 + 1] = rv;
                    rgbValues[(k + j * height) * 4 + 2] = ru;
                    rgbValues[(k + j * height) * 4 + 3] = 255;
                }
            }
            Bitmap bmp = new Bitmap(height, width);
            bmpData = bmp.LockBits(new Rectangle(0, 0, height, width),
                ImageLockMode.WriteOnly,
                PixelFormat.Format32bppArgb);

            Marshal.Copy(rgbValues, 0, bmpData.Scan0, rgbValues.Length);
            bmp.UnlockBits(bmpData);

            return bmp;
        }

        /// <summary>
        /// Unlike the list overload, arrows are drawn straight onto graphicsBuffer without a
        /// temporary bitmap, and vectorLength has a default of 5.
        /// </summary>
        public void DrawVectors(float[][] pointsVox, float[][] velocity2d, CLUTAdapter clut, bool NormalizeVector = false,float vectorLength = 5.0f)
        {
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(graphicsBuffer))
            {
                float dx, dy, magnitude;
                int vx0, vy0, vx1, vy1;
                Color c = new System.Drawing.Color();
                //矢印サイズ
                AdjustableArrowCap act = new AdjustableArrowCap(2, 2, false);
                //矢印本体
                Pen myPen = new Pen(c);
                myPen.CustomEndCap = act;

                float targetCanvasScaleX = DrawScale;
                float targetCanvasTransX = -DrawPositionX * DrawScale;
                float targetCanvasScaleY = DrawScale;
                float targetCanvasTransY = -DrawPositionY * DrawScale;

                // Unlike the list overload, the factor is 1/scale, and the non-normalized length
                // is divided by vectorLength rather than by the CLUT maximum.
                float vectorActSizeScaleX = 1.0f / DrawScale;
                float vectorActSizeScaleY = 1.0f / DrawScale;
                int num = pointsVox.Length;
                // When the counts differ, the pen and cap are released and nothing is drawn.
                if (velocity2d.Length != num)
                {
                    myPen.Dispose();
                    act.Dispose();
                    return;
                }


                for (int i = 0; i < num; i++)
                {
                    dx = velocity2d[i][0];
                    dy = velocity2d[i][1];

                    magnitude = (float)Math.Sqrt(dx * dx + dy * dy);


                    if (NormalizeVector)
                    {
                        //テストベクトルの場合にはすべて長さ1のベクトルとして扱う。
                        if (magnitude > 0)
                        {
                            // Normalized screen length is 5 × vectorLength / DrawScale pixels;
                            // with the default 5 and DrawScale 1, that is 25.
                            dx = 5.0f * dx / magnitude * vectorLength;
                            dy = 5.0f * dy / magnitude * vectorLength;
                        }
                        else
                        {
                            dx = 0;
                            dy = 0;
                        }
                    }
                    else
                    {
                        // DrawScale cancels against the 1/DrawScale factor, leaving 10 × dx /
                        // vectorLength pixels. The default 5 and dx 3 give 6 pixels at any zoom.
                        dx = dx * 10.0f / vectorLength * this.DrawScale;
                        dy = dy * 10.0f / vectorLength * this.DrawScale;
                    }


                    float voxS0X = pointsVox[i][0];
                    float voxS0Y = pointsVox[i][1];


                    vx0 = (int)(voxS0X * targetCanvasScaleX + targetCanvasTransX);
                    vy0 = (int)(voxS0Y * targetCanvasScaleY + targetCanvasTransY);
                    vx1 = (int)(vx0 + dx * vectorActSizeScaleX);
                    vy1 = (int)(vy0 + dy * vectorActSizeScaleY);

                    // As in the list overload, the color follows the raw magnitude.
                    c = clut.GetColor(magnitude);
                    myPen.Color = c;


                    g.DrawLine(myPen, vx0, vy0, vx1, vy1);
                    if (vx0 == vx1 & vy0 == vy1)
                    {
                        g.DrawEllipse(myPen, vx0, vy0, 1, 1);
                    }


                }
                myPen.Dispose();
                act.Dispose();
            }



        }

        /// <summary>
        /// ボクセル座標で現在のカラーでカーブを描く
        /// </summary>
        /// <param name="voxPointsStrip"></param>
        public void DrawCurve(List<float[]> voxPointsStrip, Pen pen)
        {
            // The points are joined as consecutive segments on the mouse-over overlay through
            // DrawLine.
            if (AvoidAbort.ContainsNull(voxPointsStrip, pen))
            {
                return;
            }

            //線を書く
            for (int j = 0; j < voxPointsStrip.Count - 1; j++)
            {
                DrawLine(voxPointsStrip[j], voxPointsStrip[j + 1], pen);
            }
        }

        /// <summary>
        /// カラースキームと任意のタイトルを表示する。
        /// </summary>
        /// <param name="clut"></param>
        public void DrawColorBar(CLUTAdapter clut, string title, int x = 30, int y = 50)
        {
            // Labels use the current culture's number format, because ToString is called without a
            // format provider.
            String maxStr = clut.Max.ToString();
            String minStr = clut.Min.ToString();
            this.DrawColorBar(clut, title, minStr, maxStr, x, y);
        }

        /// <summary>
        /// 最大最小を文字列で入力できるバージョン
        /// </summary>
        /// <param name="clut"></param>
        /// <param name="title"></param>
        /// <param name="minStr"></param>
        /// <param name="maxStr"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public Size DrawColorBar(CLUTAdapter clut, string title, string minStr, string maxStr, int x = 30, int y = 50)
        {
            //カラーバー用の画像がない場合はキャンバスを生成する。
            if (this.ColorBarBuffer == null)
            {
                // The color bar has its own screen-sized overlay, created on first use and cleared
                // below on every call, so only one bar is visible at a time.
                this.ColorBarBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            //フォントサイズ
            int fontSize = 10;
            int tileSize = 10;  //左辺の四角の大きさ
            int titleHeight = 50;       //タイトルとバーの間隔
            int barHeight = 200;        //右辺の四角の大きさ
            int barWidth = 20;          //右辺の四角の大きさ

            Font font = new Font("@Times New Roman", fontSize, FontStyle.Regular);

            maxStr = "   " + maxStr;
            minStr = "   " + minStr;


            //ColorBarの末尾を返却する。
            Size stp = new Size(0, 0);

            //いったんキャンバスをクリアして色付けする。
            using (Graphics g = Graphics.FromImage(this.ColorBarBuffer))
            {
                g.Clear(Color.Transparent);
                // With the defaults x = 30 and y = 50, the title sits at (30, 50), the bar
                // occupies rows 110–309 between x 30 and 50, the max label sits at (40, 110) and
                // the min label at (40, 310).
                Point s_txt = new Point(x + tileSize, y + fontSize + titleHeight);
                Point e_txt = new Point(x + tileSize, y + fontSize + titleHeight + barHeight);
                Point t_txt = new Point(x, y);
                Point b_txt = new Point(x, y + fontSize + titleHeight);
                //文字を描く
                g.DrawString(title, font, Brushes.White, t_txt);
                g.DrawString(maxStr, font, Brushes.White, s_txt);
                g.DrawString(minStr, font, Brushes.White, e_txt);

                // k is the value step per row. Row 0 shows Max and row i shows Max − k·i; with Min
                // 0 and Max 200, k is 1 and the rows show 200 down to 1.
                float k = (clut.Max - clut.Min) / barHeight;

                for (int i = 0; i < barHeight; i++)
                {
                    float value = clut.Max - k * i;

                    Color c = clut.GetColor(value);

                    int yy = b_txt.Y + i;
                    int x1 = b_txt.X;
                    int x2 = b_txt.X + barWidth;
                    // Each row is one horizontal line in its own color, and its pen is disposed
                    // right after use.
                    using (Pen pen = new Pen(c))
                    {
                        g.DrawLine(pen, x1, yy, x2, yy);
                    }

                }

                // The returned size spans from the title's origin to the min label's origin,
                // (tileSize, fontSize + titleHeight + barHeight) = (10, 260), and does not depend
                // on the text widths.
                stp = new Size(e_txt.X - t_txt.X, e_txt.Y - t_txt.Y);

            }
            // A new font is created on each call and released here.
            font.Dispose();

            return stp;
        }

        /// <summary>
        /// Voxel-coordinate line on the mouse-over overlay, which is created at screen size on
        /// first use.
        /// </summary>
        public void DrawLine(float[] voxPoint1, float[] voxPoint2, Pen p)
        {
            if (this.graphicsBufferForMouse == null)
            {
                this.graphicsBufferForMouse = new Bitmap(ScreenWidth, ScreenHeight);
            }

            DrawLine(voxPoint1, voxPoint2, p, graphicsBufferForMouse);
        }


        public void DrawLine(float[] voxPoint1, float[] voxPoint2, Pen p, Bitmap buffer)
        {
            // Both ends are converted with GetPictureLocation2D, so the line follows the current
            // pan and zoom.
            float[] p1 = GetPictureLocation2D(voxPoint1);
            float[] p2 = GetPictureLocation2D(voxPoint2);


            if (buffer == null)
            {
                buffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(buffer))
            {
                g.DrawLine(p, p1[0], p1[1], p2[0], p2[1]);
            }
        }

        /// <summary>
        /// Despite the parameter names, the points are used as screen pixels on the edit overlay,
        /// with no view transform.
        /// </summary>
        public void DrawLineAtPosition(float[] voxPoint1, float[] voxPoint2, Pen p)
        {
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                g.DrawLine(p, voxPoint1[0], voxPoint1[1], voxPoint2[0], voxPoint2[1]);
            }
        }

        /// <summary>
        /// ビットマップを直接指定してラインを描く。
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p"></param>
        public void DrawLine(Point p1, Point p2, Pen p)
        {
            // Screen-pixel line on the mouse-over overlay.
            if (this.graphicsBufferForMouse == null)
            {
                this.graphicsBufferForMouse = new Bitmap(ScreenWidth, ScreenHeight);
            }

            DrawLine(p1, p2, p, graphicsBufferForMouse);
        }

        public void DrawLine(Point p1, Point p2, Pen p, Bitmap bmp)
        {
            if (bmp == null)
            {
                bmp = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.DrawLine(p, p1, p2);
            }
        }

        /// <summary>
        /// 標準画層にピクセル座標を指定してラインを書き込む。
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p"></param>
        public void DrawLineDirect(Point p1, Point p2, Pen p)
        {
            // The line goes straight onto the cached canvas. The next GetCanvasBase repaints the
            // canvas with the background, so the line lasts only until the next full composite.
            if (this.canvas == null)
            {
                this.canvas = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.canvas))
            {
                g.DrawLine(p, p1, p2);
            }
        }

        /// <summary>
        /// ボクセル座標で現在のカラーで点を描く
        /// </summary>
        /// <param name="voxP"></param>
        public void DrawPoint(float[] voxP, Brush b,float radius)
        {
            // The centre is given in voxels, but the radius is in screen pixels, so the dot keeps
            // its size at any zoom.
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                float[] p0 = GetPictureLocation2D(voxP);

                g.FillEllipse(b, p0[0] - radius, p0[1] - radius, radius * 2, radius * 2);
            }
            
        }

        /// <summary>
        /// Same as the voxel overload, but the centre is already in screen pixels.
        /// </summary>
        public void DrawPoint(Point p, Brush b, float radius)
        {
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                g.FillEllipse(b, p.X - radius, p.Y - radius, radius * 2, radius * 2);
            }
            
        }

        /// <summary>
        /// Every point is drawn with the same brush and screen-pixel radius on the edit overlay.
        /// </summary>
        public void DrawPoints(List<float[]> voxP, Brush b,float radius)
        {
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                foreach (var item in voxP)
                {
                    float[] p0 = GetPictureLocation2D(item);

                    g.FillEllipse(b, p0[0] - radius, p0[1] - radius, radius * 2, radius * 2);
                }
            }

        }

        /// <summary>
        /// Despite the name, the polygon is filled on the edit overlay, not on the canvas. The
        /// vertices are converted from voxels to screen pixels.
        /// </summary>
        public void DrawFillPolyOnCanvas(List<float[]> points, Brush b)
        { 
            if(this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                PointF[] pointF = new PointF[points.Count];
                for (int i = 0; i < points.Count; i++)
                {
                    var p = GetPictureLocation2D(points[i]);
                    pointF[i] = new PointF(p[0], p[1]);

                }

                g.FillPolygon(b, pointF);
            }
        }

        public void DrawPolyOnCanvas(List<float[]> points, Pen pen)
        {
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                PointF[] pointF = new PointF[points.Count];
                for (int i = 0; i < points.Count; i++)
                {
                    var p = GetPictureLocation2D(points[i]);
                    pointF[i] = new PointF(p[0], p[1]);

                }

                // The outline closes from the last point back to the first; a single point is
                // skipped.
                if (pointF.Length > 1)
                {
                    g.DrawPolygon(pen, pointF);
                }
            }
        }


        
        /// <summary>
        /// 　ピクチャーボックス座標で画面上に四角形を描く
        /// </summary>
        /// <param name="pictureP1"></param>
        /// <param name="pictureP2"></param>
        /// <param name="p"></param>
        public void DrawRect(Point pictureP1, Point pictureP2, Pen p)
        {
            // pictureP1 is used as the corner, and the width and height are pictureP2 minus
            // pictureP1, in screen pixels.
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                g.DrawRectangle(p, new Rectangle(pictureP1, new Size(pictureP2.X - pictureP1.X, pictureP2.Y - pictureP1.Y)));
            }
        }

        public void DrawRect(Rectangle rect, Pen p)
        {
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                g.DrawRectangle(p, rect);
            }
        }

        /// <summary>
        /// ボクセル座標を指定してDrawRectを呼ぶ。
        /// </summary>
        /// <param name="voxPoint1"></param>
        /// <param name="voxPoint2"></param>
        /// <param name="p"></param>
        public void DrawRect(float[] voxPoint1, float[] voxPoint2, Pen p)
        {
            // Both corners are converted from voxels, so the rectangle follows the pan and zoom.
            float[] np1 = GetPictureLocation2D(voxPoint1);
            float[] np2 = GetPictureLocation2D(voxPoint2);

            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                g.DrawRectangle(p, np1[0], np1[1], np2[0] - np1[0], np2[1] - np1[1]);
            }
        }

        /// <summary>
        /// 　ピクチャーボックス座標で画面上にスクエアを描く
        /// </summary>
        /// <param name="pictureP1"></param>
        /// <param name="pictureP2"></param>
        /// <param name="p"></param>
        public void DrawFillRect(Point pictureP1, Point pictureP2, Pen p)
        {
            // Only the pen's color is used; its width and style do not affect the fill.
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            using (SolidBrush brush = new SolidBrush(p.Color))
            {
                g.FillRectangle(brush, new Rectangle(pictureP1, new Size(pictureP2.X - pictureP1.X, pictureP2.Y - pictureP1.Y)));
            }
        }

        /// <summary>
        /// ボクセル座標を指定してDrawFillRectを呼ぶ。
        /// </summary>
        /// <param name="voxPoint1"></param>
        /// <param name="voxPoint2"></param>
        /// <param name="p"></param>
        public void DrawFillRect(float[] voxPoint1, float[] voxPoint2, Pen p)
        {
            // Same as the voxel DrawRect, but filled with a brush made from the pen's color.
            float[] np1 = GetPictureLocation2D(voxPoint1);
            float[] np2 = GetPictureLocation2D(voxPoint2);

            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            using (SolidBrush brush = new SolidBrush(p.Color))
            {
                g.FillRectangle(brush, np1[0], np1[1], np2[0] - np1[0], np2[1] - np1[1]);
            }
        }

        /// <summary>
        /// 既定のフォントと黄色で文字列を描く。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="location"></param>
        public void DrawString(string str, Point location)
        {
            // Uses a fixed 9-point font and yellow, on the edit overlay.
            Font font = new Font("MS UI Gothic", 9);
            Brush brush = Brushes.Yellow;
            this.DrawString(str, location, font, brush);
            font.Dispose();
        }

        public void DrawString(string str, float[] voxLocation, Brush brush)
        {
            Font font = new Font("MS UI Gothic", 9);
            // The converted voxel position is truncated to whole screen pixels.
            float[] pl = GetPictureLocation2D(voxLocation);
            this.DrawString(str, new Point((int)pl[0], (int)pl[1]), font, brush);
            font.Dispose();
        }

        public void DrawStringUpLeft(string str, Font fnt, Brush brush, int marginL = 0, int marginT = 0)
        {
            // Top-left placement needs no measuring, since the margins are the text origin.
            this.DrawString(str, new Point(marginL, marginT), fnt, brush);
        }

        public void DrawStringBottomLeft(string str, Font fnt, Brush brush, int marginL = 0, int marginB = 0)
        {
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                // The text is measured with the overlay's own Graphics. A 600-pixel-tall overlay,
                // 15-pixel-tall text and a margin of 5 put the text at y = 580.
                SizeF s = g.MeasureString(str, fnt);
                int x = marginL;
                int y = this.graphicsBuffer.Height - (int)s.Height - marginB;
                this.DrawString(str, new Point(x, y), fnt, brush);
            }
        }

        public void DrawStringBottomRight(string str, Font fnt, Brush brush, int marginR = 0, int marginB = 0)
        {
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                SizeF s = g.MeasureString(str, fnt);
                // The right edge works the same way: with a width of 800, text 120 wide and a
                // margin of 10, the text starts at x = 670.
                int x = this.graphicsBuffer.Width - (int)s.Width - marginR;
                int y = this.graphicsBuffer.Height - (int)s.Height - marginB;
                this.DrawString(str, new Point(x, y), fnt, brush);
            }
        }


        public void DrawStringUpRight(string str, Font fnt, Brush brush, int marginR = 0, int marginT = 0)
        {
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                SizeF s = g.MeasureString(str, fnt);
                int x = this.graphicsBuffer.Width - (int)s.Width - marginR;
                // Top-right placement measures only the width; y is the top margin.
                int y = marginT;
                this.DrawString(str, new Point(x, y), fnt, brush);
            }
        }

        /// <summary>
        /// ビットマップグラフィック上に文字列を描く。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="location"></param>
        /// <param name="font"></param>
        /// <param name="brush"></param>
        public void DrawString(string str, Point location, Font font, Brush brush)
        {
            // All the DrawString placements end here and draw on the edit overlay at integer
            // screen coordinates.
            if (this.graphicsBuffer == null)
            {
                this.graphicsBuffer = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(this.graphicsBuffer))
            {
                //表示する文字列をDrawStringで表示
                g.DrawString(str, font, brush, location.X, location.Y);
            }
        }

        /// <summary>
        /// ビットマップグラフィック上に文字列を描く。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="location"></param>
        /// <param name="font"></param>
        /// <param name="brush"></param>
        public void DrawString(string str, Point location, Font font, Brush brush, Bitmap bmp)
        {
            // Same as the overload above, but draws on the given bitmap instead of the edit
            // overlay.
            if (bmp == null)
            {
                bmp = new Bitmap(ScreenWidth, ScreenHeight);
            }

            using (Graphics g = Graphics.FromImage(bmp))
            {
                //表示する文字列をDrawStringで表示
                g.DrawString(str, font, brush, location.X, location.Y);
            }
        }
    }
}
