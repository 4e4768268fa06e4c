/*
 * Computes screen layout and draws aligned text. An instance keeps a viewport and its top and
 * bottom halves, which are rebuilt together whenever EntireViewport is set, and can split the
 * viewport or any rectangle into a grid of cell rectangles sized from string specs. The static
 * helpers share one path: GetPositionInRegion turns a region and alignment into a point,
 * GetOriginForTextSize turns a measured size and alignment into a draw origin, and a TextContext
 * supplies the batch, font, scale and color. Combo text is measured as a whole before its pieces
 * are drawn left to right, and the aspect helpers either fit a texture inside a region or cover a
 * region with it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Legends.Common
{
    public class LayoutManager
    {
        /// <summary>
        /// Derives both halves at once, so the half viewports are valid from construction on.
        /// </summary>
        public LayoutManager(Viewport entireViewport)
        {
            SetViewports(entireViewport);
        }

        #region Private Fields

        private Viewport _bottomViewport;
        private Viewport _entireViewport;
        private Viewport _topViewport;

        #endregion

        #region Properties

        public Viewport EntireViewport
        {
            get { return _entireViewport; }
            // Setting the whole viewport always recomputes both halves, and the halves have no
            // setters of their own, so they stay consistent with it.
            set { SetViewports(value); }
        }

        public Viewport TopViewport
        {
            get { return _topViewport; }
        }

        public Viewport BottomViewport
        {
            get { return _bottomViewport; }
        }

        /// <summary>
        /// Both halves take the full width and half the height, rounded down. With a height of 721
        /// at Y 0, the top half is 0..359 and the bottom half starts at 360 with height 360, so the
        /// last pixel row falls in neither half. The bottom half starts below the top half, from
        /// the viewport's own Y.
        /// </summary>
        private void SetViewports(Viewport entireViewport)
        {
            // Viewport is a struct, so these assignments copy it. Each half keeps the full
            // viewport's X, Width and depth range, and only its Height (and Y for the bottom half)
            // is changed below.
            _entireViewport = entireViewport;
            _topViewport = entireViewport;
            _bottomViewport = entireViewport;
            _topViewport.Height = _entireViewport.Height / 2;
            _bottomViewport.Height = _entireViewport.Height / 2;
            _bottomViewport.Y = _entireViewport.Y + _topViewport.Height;
        }

        #endregion

        #region Get Cell/Text Rectangles

        /// <summary>
        /// Lays out the grid inside an arbitrary rectangle with no safe-zone margins.
        /// </summary>
        public Rectangle[,] GetCellRectangles(string[] columnWidths, string[] rowHeights, Rectangle region)
        {
            return GetCellRectangles(columnWidths, rowHeights, region, false);
        }

        /// <summary>
        /// Lays out the grid over the whole viewport, optionally shrunk by the 5% safe-zone
        /// margins.
        /// </summary>
        public Rectangle[,] GetCellRectangles(string[] columnWidths, string[] rowHeights, bool onlySafeZones)
        {
            return GetCellRectangles(columnWidths, rowHeights, new Rectangle(_entireViewport.X, _entireViewport.Y, _entireViewport.Width, _entireViewport.Height), onlySafeZones);
        }

        /// <summary>
        /// The result is indexed [column, row]. Each spec is "*" (shares what is left), a string
        /// starting with "0." (a fraction), or an integer pixel size; "1.0" or ".5" falls into the
        /// integer case and Convert.ToInt32 throws FormatException. Both arrays need at least one
        /// entry, because column sizes are kept in row 0 and row sizes in column 0. Example: width
        /// 1000 with safe zones leaves 900 usable, and {"100","0.5","*","*"} gives 100, 450 and two
        /// stars of 175 at X 50, 150, 600 and 775.
        /// </summary>
        private Rectangle[,] GetCellRectangles(string[] columnWidths, string[] rowHeights, Rectangle region, bool onlySafeZones)
        {
            #region Setup

            var rectangles = new Rectangle[columnWidths.Length, rowHeights.Length];
            var vpWidth = region.Width;
            var vpHeight = region.Height;
            var marginLeft = 0;
            var marginRight = 0;
            var marginTop = 0;
            var marginBottom = 0;
            // Each margin is 5% of the region size, truncated: a width of 1278 gives 63 on each
            // side.
            if (onlySafeZones)
            {
                //adjust col/row dimensions to respect Safe Zones
                marginLeft = (int)(vpWidth * 0.05f);
                marginRight = (int)(vpWidth * 0.05f);
                marginTop = (int)(vpHeight * 0.05f);
                marginBottom = (int)(vpHeight * 0.05f);
            }
            var safeZoneWidth = vpWidth - marginLeft - marginRight;
            var safeZoneHeight = vpHeight - marginTop - marginBottom;
            var remainingWidth = safeZoneWidth;
            var remainingHeight = safeZoneHeight;

            #endregion

            #region Calc Widths

            //Configure the COLUMNS and the cells
            //determine what percentage we actually have
            var starCount = 0;
            var colIndex = 0;
            Rectangle r;
            foreach (string widthParam in columnWidths)
            {
                int width;
                string lwid = widthParam.ToLower(Constants.SupportedCulture);
                if (lwid.StartsWith("*")) //column with "*" will be initially sized at 0 (width), and resized later
                {
                    width = 0;
                    starCount++;
                }
                else if (lwid.StartsWith("0.")) //proportional sizing of space remaining in safe zone
                {
                    // The fraction scales the whole safe-zone width, not what earlier columns
                    // left, so fractions and fixed sizes together can exceed the available width
                    // and leave remainingWidth negative.
                    var prop = Convert.ToSingle(lwid, Constants.SupportedCulture.NumberFormat);
                    width = (int)(safeZoneWidth * prop);
                }
                else //fixed physical sizing
                {
                    width = Convert.ToInt32(lwid, Constants.SupportedCulture.NumberFormat);
                }

                // Star columns subtract 0 here, so after the loop remainingWidth is exactly the
                // space the star columns will share.
                remainingWidth -= width;
                // Only the width is stored for now. X is set by the next loop, and the row passes
                // later copy X and Width from this row-0 entry.
                r = new Rectangle(0, 0, width, 0);
                rectangles[colIndex, 0] = r;
                colIndex++;
            }

            // calculate the star count widths of Star marked columns, and the x coordinates of all columns
            var starWidth = 0;
            if (starCount > 0) //avoid divide by zero error
            {
                // Integer division drops the remainder: 351 pixels over 2 stars gives 175 each and
                // leaves 1 pixel unused at the right. A negative remainingWidth gives a negative
                // star width.
                starWidth = remainingWidth / starCount;
            }
            // Columns are placed left to right with no gaps, starting inside the left margin.
            int rectX = region.X + marginLeft;
            int colCount = columnWidths.Length;
            for (int i = 0; i < colCount; i++)
            {
                //get current cell rectangle
                r = rectangles[i, 0];
                r.X = rectX;

                // Width unless Star width
                int newWidth;
                // The spec is parsed again because the first loop stored star columns with width 0
                // and kept no flag for them.
                string lwidthParam = columnWidths[i].ToLower(Constants.SupportedCulture);
                if (lwidthParam.StartsWith("*"))
                {
                    newWidth = starWidth;
                }
                else
                {
                    newWidth = r.Width;
                }
                r.Width = newWidth;
                rectX = rectX + newWidth;
                rectangles[i, 0] = r;
            }

            #endregion

            #region Calc Heights

            // Configure the ROWS and the cells
            //determine what percentage we actually have
            int rowCount = rowHeights.Length;
            var starCountY = 0;
            for (int i = 0; i < rowCount; i++)
            {
                var lhgt = rowHeights[i].ToLower(Constants.SupportedCulture);
                int hgt;
                // Rows follow the same rules as columns.
                if (lhgt.StartsWith("*")) //row with "*" will be initially sized at 0 (height), and resized later
                {
                    hgt = 0;
                    starCountY++;
                }
                else if (lhgt.StartsWith("0.")) //proportional sizing of space remaining in safe zone
                {
                    var prop = Convert.ToSingle(lhgt, Constants.SupportedCulture.NumberFormat);
                    hgt = (int)(safeZoneHeight * prop);
                }
                else //fixed physical sizing
                {
                    hgt = Convert.ToInt32(lhgt, Constants.SupportedCulture.NumberFormat);
                }

                remainingHeight -= hgt;
                // Row heights are held in column 0, which is why the column pass must run first:
                // it sets the X and Width that are copied here from [0,0].
                r = rectangles[0, i];
                r.Height = hgt;
                r.X = rectangles[0, 0].X;
                r.Width = rectangles[0, 0].Width;
                rectangles[0, i] = r;
            }

            // calculate the star count heights, if any, and the tops of the Rectangles
            var starHeight = 0;
            if (starCountY > 0)
                starHeight = remainingHeight / starCountY;
            // Rows stack downward from inside the top margin with no gaps, each starting where the
            // previous one ended.
            int rectY = region.Y + marginTop;
            for (int i = 0; i < rowCount; i++)
            {
                r = rectangles[0, i];
                r.Y = rectY;
                var newHeight = 0;
                var lheightParam = rowHeights[i].ToLower(Constants.SupportedCulture);
                if (lheightParam.StartsWith("*"))
                {
                    newHeight = starHeight;
                }
                else
                {
                    newHeight = r.Height;
                }
                r.Height = newHeight;

                rectangles[0, i] = r;
                // adjust this height to other rectangles for this column
                for (int j = 1; j < colCount; j++)
                {
                    r = rectangles[j, i];
                    r.X = rectangles[j, 0].X;
                    r.Width = rectangles[j, 0].Width;
                    r.Y = rectY;
                    r.Height = newHeight;
                    rectangles[j, i] = r;
                }

                rectY = rectY + newHeight;
            }

            #endregion

            return rectangles;
        }

        public static void DrawText(TextContext textContext, float rotation, Vector2 position, Vector2 origin, string text)
        {
            // Draws with no sprite effects at layer depth 0. The origin is in the text's unscaled
            // units, and the context's scale is applied around it.
            textContext.SpriteBatch.DrawString(textContext.Font, text, position, textContext.Color, rotation, origin, textContext.Scale, SpriteEffects.None, 0f);
        }

        public static Vector2 DrawText(TextContext textContext, float rotation, Vector2 position, PointAlignment textOrigin, string text)
        {
            // The size is measured unscaled because DrawString takes the origin in unscaled text
            // space. The returned size is scaled so callers can advance by the drawn width.
            // Example: a 100x20 measurement at scale 0.5 with MiddleCenter uses origin (50,10) and
            // returns (50,10).
            var textSize = textContext.Font.MeasureString(text);
            var origin = LayoutManager.GetOriginForTextSize(textSize, textOrigin);

            LayoutManager.DrawText(textContext, rotation, position, origin, text);

            textSize *= textContext.Scale;
            return textSize;
        }

        public static Vector2 DrawText(TextContext textContext, float rotation, Rectangle region, PointAlignment alignInRegion, PointAlignment textOrigin, string text)
        {
            // Resolves the anchor point inside the region, then aligns the text's own origin to
            // it; for example, MiddleCenter for both centers the text in the region.
            var position = GetPositionInRegion(region, alignInRegion);

            return DrawText(textContext, rotation, position, textOrigin, text);
        }

        public static void DrawControlsText(TextContext actionTextContext, TextContext buttonsTextContext, Rectangle region, PointAlignment alignInRegion, PointAlignment textOrigin, bool isControllerAttached,
            string text, string controllerControl)
        {
            // Passes a null keyboard key to the overload below.
            DrawControlsText(actionTextContext, buttonsTextContext, region, alignInRegion, textOrigin, isControllerAttached, text, controllerControl, null);
        }

        public static void DrawControlsText(TextContext actionTextContext, TextContext buttonsTextContext, Vector2 position, PointAlignment textOrigin, bool isControllerAttached,
            string text, string controllerControl, string keyboardKey)
        {
            // The text is drawn as combo text with controllerControl as its only parameter, so a
            // {0} token in text is drawn with the buttons context.
            DrawComboText(actionTextContext, position, textOrigin, text, buttonsTextContext, controllerControl);
        }

        public static void DrawControlsText(TextContext actionTextContext, TextContext buttonsTextContext, Rectangle region, PointAlignment alignInRegion, PointAlignment textOrigin, bool isControllerAttached,
            string text, string controllerControl, string keyboardKey)
        {
            var position = GetPositionInRegion(region, alignInRegion);
            DrawControlsText(actionTextContext, buttonsTextContext, position, textOrigin, isControllerAttached, text, controllerControl, keyboardKey);
        }

        public static Vector2 DrawComboText(TextContext textContext1, Rectangle region, PointAlignment alignInRegion, PointAlignment textOrigin,
            string formatText, TextContext textContext2, params string[] parm)
        {
            var position = GetPositionInRegion(region, alignInRegion);

            return DrawComboText(textContext1, position, textOrigin, formatText, textContext2, parm);
        }

        public static Vector2 DrawComboText(TextContext textContext1, Vector2 position, PointAlignment textOrigin,
            string formatText, TextContext textContext2, params string[] parm)
        {
            // The pattern matches {0} through {99}. Because the whole token is a capture group,
            // Regex.Split keeps each matched token in the result, so "Press {0} to fire" splits
            // into "Press ", "{0}" and " to fire".
            var token = new System.Text.RegularExpressions.Regex(@"(?<Index>{\d{1,2}})", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
            string[] result = token.Split(formatText);

            // The whole string is measured first so the block can be aligned as one unit before
            // its pieces are placed.
            Vector2 textSize = MeasureComboText(textContext1, formatText, textContext2, parm);
            Vector2 topLeftPos = position;
            Vector2 segmentSize;
            var origin = LayoutManager.GetOriginForTextSize(textSize, textOrigin);
            // Subtracting the origin leaves the top-left corner of the whole combined block.
            topLeftPos -= origin;

            // Each piece is drawn MiddleLeft at the block's vertical middle, so pieces in
            // different fonts or scales share one centerline. accumulatedTextSize only grows in X,
            // so adding it never moves a piece down.
            var middleLeftAdjustment = new Vector2(0f, textSize.Y / 2f);
            var segmentPosition = topLeftPos + middleLeftAdjustment;
            var accumulatedTextSize = Vector2.Zero;
            for (int i = 0; i < result.Length; i++)
            {
                string splitString = result[i];
                // Split yields empty strings when a token is at the start or end, or when two
                // tokens are adjacent; skipping them leaves the widths unchanged.
                if (!string.IsNullOrEmpty(splitString))
                {
                    if (token.IsMatch(splitString))
                    {
                        // The braces are trimmed and the digits index parm, so a token whose
                        // number is not below parm.Length throws IndexOutOfRangeException.
                        var index = Convert.ToInt32(splitString.Trim(new[] { '{', '}' }), Constants.SupportedCulture.NumberFormat);
                        segmentSize = DrawText(textContext2, 0f, segmentPosition, PointAlignment.MiddleLeft, parm[index]);
                    }
                    else
                    {
                        segmentSize = DrawText(textContext1, 0f, segmentPosition, PointAlignment.MiddleLeft, splitString);
                    }
                    accumulatedTextSize.X += segmentSize.X;
                    segmentPosition = topLeftPos + middleLeftAdjustment + accumulatedTextSize;
                }
            }

            // The returned size comes from MeasureComboText, with the height of the tallest piece.
            return textSize;
        }

        private static Vector2 MeasureComboText(TextContext textContext1, string formatText, TextContext textContext2, params string[] parm)
        {
            // Splits the same way as DrawComboText so the measured pieces match the drawn ones.
            var token = new System.Text.RegularExpressions.Regex(@"(?<Index>{\d{1,2}})", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
            var result = token.Split(formatText);

            var textSize = Vector2.Zero;
            foreach (var splitString in result)
            {
                if (!string.IsNullOrEmpty(splitString))
                {
                    Vector2 currentSize;
                    if (token.IsMatch(splitString))
                    {
                        var index = Convert.ToInt32(splitString.Trim(new[] { '{', '}' }), Constants.SupportedCulture.NumberFormat);
                        currentSize = textContext2.Font.MeasureString(parm[index]);
                        currentSize *= textContext2.Scale;
                    }
                    else
                    {
                        currentSize = textContext1.Font.MeasureString(splitString);
                        currentSize *= textContext1.Scale;
                    }
                    // Widths add up across pieces and the height is the tallest piece. Example: a
                    // 30x20 literal at scale 1 and a 40x32 parameter at scale 0.5 give (30+20,
                    // max(20,16)) = (50,20).
                    textSize.X += currentSize.X;
                    textSize.Y = Math.Max(textSize.Y, currentSize.Y);
                }
            }

            return textSize;
        }

        public static Vector2 GetPositionInRegion(Rectangle region, PointAlignment alignInRegion)
        {
            var pos = Vector2.Zero;

            // Centers use integer division before the float cast, so a width of 101 at X 0 gives
            // 50. Any alignment value not listed leaves the result at (0,0).
            switch (alignInRegion)
            {
                case PointAlignment.TopLeft:
                    pos = new Vector2((float)region.X, (float)region.Y);
                    break;
                case PointAlignment.TopCenter:
                    pos = new Vector2((float)(region.X + region.Width / 2), (float)region.Y);
                    break;
                case PointAlignment.TopRight:
                    pos = new Vector2((float)(region.X + region.Width), (float)region.Y);
                    break;
                case PointAlignment.MiddleLeft:
                    pos = new Vector2((float)region.X, (float)(region.Y + region.Height / 2));
                    break;
                case PointAlignment.MiddleCenter:
                    pos = new Vector2((float)(region.X + region.Width / 2), (float)(region.Y + region.Height / 2));
                    break;
                case PointAlignment.MiddleRight:
                    pos = new Vector2((float)(region.X + region.Width), (float)(region.Y + region.Height / 2));
                    break;
                case PointAlignment.BottomLeft:
                    pos = new Vector2((float)region.X, (float)(region.Y + region.Height));
                    break;
                case PointAlignment.BottomCenter:
                    pos = new Vector2((float)(region.X + region.Width / 2), (float)(region.Y + region.Height));
                    break;
                case PointAlignment.BottomRight:
                    pos = new Vector2((float)(region.X + region.Width), (float)(region.Y + region.Height));
                    break;
            }
            return pos;
        }

        public static Vector2 GetOriginForTextSize(Vector2 textSize, PointAlignment textOrigin)
        {
            var origin = Vector2.Zero;
            // Unlike GetPositionInRegion, the halves here are computed in float, so a width of 101
            // gives an origin X of 50.5. An unlisted alignment gives (0,0), the top-left.
            switch (textOrigin)
            {
                case PointAlignment.TopLeft:
                    origin = new Vector2(0f, 0f);
                    break;
                case PointAlignment.TopCenter:
                    origin = new Vector2(textSize.X / 2f, 0f);
                    break;
                case PointAlignment.TopRight:
                    origin = new Vector2(textSize.X, 0f);
                    break;
                case PointAlignment.MiddleLeft:
                    origin = new Vector2(0f, textSize.Y / 2f);
                    break;
                case PointAlignment.MiddleCenter:
                    origin = new Vector2(textSize.X / 2f, textSize.Y / 2f);
                    break;
                case PointAlignment.MiddleRight:
                    origin = new Vector2(textSize.X, textSize.Y / 2f);
                    break;
                case PointAlignment.BottomLeft:
                    origin = new Vector2(0f, textSize.Y);
                    break;
                case PointAlignment.BottomCenter:
                    origin = new Vector2(textSize.X / 2f, textSize.Y);
                    break;
                case PointAlignment.BottomRight:
                    origin = new Vector2(textSize.X, textSize.Y);
                    break;
            }

            return origin;
        }

        #region Aspect Correct Rectangle
        public static Rectangle GetAspectCorrectRectForTexture(Texture2D texture, PointAlignment alignInRegion, Viewport viewport)
        {
            // Uses the viewport's bounds as the region.
            return LayoutManager.GetAspectCorrectRectForTexture(texture, alignInRegion, new Rectangle(viewport.X, viewport.Y, viewport.Width, viewport.Height));
        }
        public static Rectangle GetAspectCorrectRectForTexture(Texture2D texture, PointAlignment alignInRegion, Rectangle region)
        {
            var correctRect = new Rectangle();

            // The rectangle keeps the texture's aspect and fits entirely inside the region,
            // touching it on the constraining axis. Example: a 1024x1024 texture in a 1280x720
            // region has aspect 1, below 1.78, so it is height-constrained at 720x720, and
            // MiddleCenter places it at X 640-360=280.
            var screenAspect = region.Width / (float)region.Height;
            var textureAspect = texture.Width / (float)texture.Height;
            var location = Point.Zero;
            if (screenAspect <= textureAspect)
            {
                //width constrained
                correctRect.Width = region.Width;
                correctRect.Height = (int)(region.Width / textureAspect);
            }
            else
            {
                //height constrained
                correctRect.Width = (int)(region.Height * textureAspect);
                correctRect.Height = region.Height;
            }

            switch (alignInRegion)
            {
                case PointAlignment.TopLeft:
                    location = new Point(region.X, region.Y);
                    break;
                case PointAlignment.TopCenter:
                    location = new Point(region.X + (region.Width / 2) - (correctRect.Width / 2), region.Y);
                    break;
                case PointAlignment.TopRight:
                    location = new Point(region.X + region.Width - correctRect.Width, region.Y);
                    break;
                case PointAlignment.MiddleLeft:
                    location = new Point(region.X, region.Y + (region.Height / 2) - (correctRect.Height / 2));
                    break;
                case PointAlignment.MiddleCenter:
                    location = new Point(region.X + (region.Width / 2) - (correctRect.Width / 2), region.Y + (region.Height / 2) - (correctRect.Height / 2));
                    break;
                case PointAlignment.MiddleRight:
                    location = new Point(region.X + region.Width - correctRect.Width, region.Y + (region.Height / 2) - (correctRect.Height / 2));
                    break;
                case PointAlignment.BottomLeft:
                    location = new Point(region.X, region.Y + region.Height - correctRect.Height);
                    break;
                case PointAlignment.BottomCenter:
                    location = new Point(region.X + (region.Width / 2) - (correctRect.Width / 2), region.Y + region.Height - correctRect.Height);
                    break;
                case PointAlignment.BottomRight:
                    location = new Point(region.X + region.Width - correctRect.Width, region.Y + region.Height - correctRect.Height);
                    break;
            }

            // The size was built at (0,0), so Offset moves it to the aligned location. An unlisted
            // alignment leaves it at (0,0), not at the region's corner.
            correctRect.Offset(location);
            return correctRect;
        }

        public static Rectangle GetTextureToFitRectangle(Texture2D sourceTexture, Rectangle toFitRect)
        {
            // Only the texture's size is used; its aspect drives the fit.
            Rectangle aspectRectangle = new Rectangle(0, 0, sourceTexture.Width, sourceTexture.Height);
            return GetRectangleToFitRectangle(aspectRectangle, toFitRect);
        }

        public static Rectangle GetRectangleToFitRectangle(Rectangle rect, Rectangle toFitRect)
        {
            Rectangle returnRect;

            // Unlike GetAspectCorrectRectForTexture, the result covers toFitRect and overflows on
            // one axis, centered, with a negative offset on that axis. Its X and Y are relative to
            // toFitRect's top-left corner, because toFitRect.X and Y are never added.
            float aspect = (float)rect.Width / (float)rect.Height;
            float fitAspect = (float)toFitRect.Width / (float)toFitRect.Height;

            //Use this code if you want your texture to always appear full in the rectangle  
            if (aspect <= fitAspect)
            {
                // Width-matched branch: a 100x200 rect (aspect 0.5) fitted into 400x300 (aspect
                // 1.33) scales by 4, giving width 400 and height 800.5 truncated to 800, so Y is
                // (300-800)/2 = -250.
                float scaling = (float)toFitRect.Width / (float)rect.Width;
                int height = (int)((rect.Width * scaling) / aspect + 0.5f);
                int width = (int)(rect.Width * scaling);
                int yVal = (toFitRect.Height - height) / 2;
                returnRect = new Rectangle(0, yVal, width, height);
            }
            else
            {
                // Height-matched branch: a 400x100 rect (aspect 4) fitted into 200x100 (aspect 2)
                // scales by 1, giving height 100 and width 400, so X is (200-400)/2 = -100.
                float scaling = (float)toFitRect.Height / (float)rect.Height;
                int height = (int)(rect.Height * scaling);
                int width = (int)((rect.Height * scaling) * aspect + 0.5f);
                int xVal = (toFitRect.Width - width) / 2;
                returnRect = new Rectangle(xVal, 0, width, height);
            }
            return returnRect;
        }
        #endregion
        #endregion
    }
}
