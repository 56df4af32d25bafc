/*
 * Draws a needle image, and optionally a frame image, as an adornment in one corner of the map
 * canvas. DrawCore scales both images by SizePercentage, picks a point in the chosen corner, and
 * draws the needle rotated by RotateAngle. It then draws the frame at the same point and size
 * without rotation. NeedleImage must be set before drawing, because its Width and Height are read
 * to size both images.
 */
using System.Collections.ObjectModel;
using Core.Common.Enumerations;
using ThinkGeo.Core;

namespace Core.Map.Layers
{
    public class CustomAdornmentLayer : AdornmentLayer
    {
        /// <summary>
        /// With this constructor FrameImage stays null, so DrawCore draws only the needle.
        /// </summary>
        public CustomAdornmentLayer(GeoImage needleImage, Position position, double sizePercentage)
        {
            NeedleImage = needleImage;
            Position = position;
            SizePercentage = sizePercentage;
        }

        public CustomAdornmentLayer(GeoImage needleImage, GeoImage frameImage, Position position, double sizePercentage)
        {
            NeedleImage = needleImage;
            FrameImage = frameImage;
            Position = position;
            SizePercentage = sizePercentage;
        }

        public GeoImage NeedleImage { get; set; }
        public GeoImage FrameImage { get; set; }
        /// <summary>
        /// Applied only to the needle. The frame is always drawn with angle 0, so it stays fixed
        /// while the needle turns.
        /// </summary>
        public float RotateAngle { get; set; }
        public Position Position { get; set; }
        /// <summary>
        /// A percent of the needle image's own pixel size: 100 keeps it, and 50 halves each side.
        /// </summary>
        public double SizePercentage { get; set; }

        protected override void DrawCore(GeoCanvas canvas, Collection<SimpleCandidate> labelsInAllLayers)
        {
            //Select the position where we want to draw the needle.
            int x = 0;
            int y = 0;
            // The cast truncates: 33 percent of a 100-pixel-wide image gives 33.
            int needleWidth = (int)(SizePercentage * NeedleImage.Width / 100);
            int needleHeight = (int)(SizePercentage * NeedleImage.Height / 100);
            // Each corner sits half the scaled size plus 10 pixels in from the edges. A 100x50
            // result at LeftTop gives x = 60 and y = 35. Any other Position value leaves x and y
            // at 0.
            switch (Position)
            {
                case Position.LeftTop:
                    x = needleWidth / 2 + 10;
                    y = needleHeight / 2 + 10;
                    break;
                case Position.RightTop:
                    x = (int)canvas.Width - needleWidth / 2 - 10;
                    y = needleHeight / 2 + 10;
                    break;
                case Position.LeftBottom:
                    x = needleWidth / 2 + 10;
                    y = (int)canvas.Height - needleHeight / 2 - 10;
                    break;
                case Position.RightBottom:
                    x = (int)canvas.Width - needleWidth / 2 - 10;
                    y = (int)canvas.Height - needleHeight / 2 - 10;
                    break;
            }

            //Then draw the scaled image
            canvas.DrawScreenImage(NeedleImage,
                                            x, y,
                                            needleWidth,
                                            needleHeight,
                                            DrawingLevel.LevelFour, 0, 0, RotateAngle);

            //Draw the frame image with no rotation according to the position.
            if (FrameImage != null)
            {
                // Uses the needle's scaled size, not the frame's own size, so both images line up
                // at the same point.
                canvas.DrawScreenImage(FrameImage,
                                                x, y,
                                                needleWidth,
                                                needleHeight,
                                                DrawingLevel.LevelFour, 0, 0, 0);
            }
        }
    }
}
