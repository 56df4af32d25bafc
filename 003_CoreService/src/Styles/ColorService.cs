/*
 * Produces colours as #AARRGGBB hex strings: evenly spaced gradients between two colours, single
 * random colours, and sets of random colours kept apart from each other. All randomness comes from
 * one Random instance per service, so repeated calls on the same instance give different values.
 */
using Core.Contract.Styles.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows.Media;

namespace Core.Service.Styles
{
    public class ColorService : IColorService
    {
        /// <summary>
        /// This limit is compared against the squared RGB distance, so two colours must be more
        /// than about 17.3 units apart in straight-line distance. (0,0,0) and (10,10,10) give
        /// exactly 300 and are rejected as too close.
        /// </summary>
        private const int MinimumRandomColorDistance = 300;
        private readonly Random _random = new Random();

        private void CheckNumberOfColors(int numberOfColors)
        {
            if (numberOfColors <= 0)
            {
                throw new ArgumentException("numberOfColors should bigger than zero");
            }
        }

        private double GetDistanceSqr(Vector3 color1, Vector3 color2)
        {
            return Math.Pow(color1.X - color2.X, 2) + Math.Pow(color1.Y - color2.Y, 2) + Math.Pow(color1.Z - color2.Z, 2);
        }

        private string GetHexColorString(byte a, byte r, byte g, byte b)
        {
            // Writes two uppercase hex digits per channel in alpha, red, green, blue order, the
            // same form that ColorConverter parses and GeoColorConverter.ToColorString writes.
            return $"#{a:X2}{r:X2}{g:X2}{b:X2}";
        }

        public IList<string> GenerateGradientColors(int numberOfColors, string firstColor, string lastColor)
        {
            CheckNumberOfColors(numberOfColors);
            // A single colour returns firstColor exactly as given, unparsed. This also avoids
            // dividing by numberOfColors - 1, which would be 0.
            if (numberOfColors == 1)
            {
                return new List<string>() { firstColor };
            }

            var first = (Color)ColorConverter.ConvertFromString(firstColor);
            var last = (Color)ColorConverter.ConvertFromString(lastColor);

            // Each channel steps by its difference divided by numberOfColors - 1, so i = 0 gives
            // the first colour and the last index gives the last. For red going 0 to 255 over
            // three colours the step is 127.5, and Convert.ToByte rounds the middle value 127.5 to
            // 128.
            var alphaIncrement = (float)(last.A - first.A) / (numberOfColors - 1);
            var redIncrement = (float)(last.R - first.R) / (numberOfColors - 1);
            var greenIncrement = (float)(last.G - first.G) / (numberOfColors - 1);
            var blueIncrement = (float)(last.B - first.B) / (numberOfColors - 1);

            var colors = new List<string>(numberOfColors);
            for (int i = 0; i < numberOfColors; i++)
            {
                var alpha = Convert.ToByte(first.A + i * alphaIncrement);
                var red = Convert.ToByte(first.R + i * redIncrement);
                var green = Convert.ToByte(first.G + i * greenIncrement);
                var blue = Convert.ToByte(first.B + i * blueIncrement);

                colors.Add(GetHexColorString(alpha, red, green, blue));
            }

            return colors;
        }

        public string GenerateRandomColor(byte alpha = 255)
        {
            var red = (byte)_random.Next(256);
            var green = (byte)_random.Next(256);
            var blue = (byte)_random.Next(256);
            return GetHexColorString(alpha, red, green, blue);
        }

        public IList<string> GenerateRandomColors(int numberOfColors)
        {
            CheckNumberOfColors(numberOfColors);
            var randomColors = new List<Vector3>();
            do
            {
                var red = (byte)_random.Next(256);
                var green = (byte)_random.Next(256);
                var blue = (byte)_random.Next(256);
                var currentColor = new Vector3(red, green, blue);
                // A candidate is kept only if it is farther than the minimum from every colour
                // already kept. The first candidate is always kept because All is true for an
                // empty list, and the loop repeats until exactly numberOfColors are kept.
                if (randomColors.All(randomColor => GetDistanceSqr(currentColor, randomColor) > MinimumRandomColorDistance))
                {
                    randomColors.Add(currentColor);
                }
            } while (randomColors.Count != numberOfColors);

            // Colours in the set are always fully opaque.
            return randomColors.Select(c => GetHexColorString(255, (byte)c.X, (byte)c.Y, (byte)c.Z)).ToList();
        }

        public string GenerateRandomColorWithRandomAlpha(byte minAlpha = 200, byte maxAlpha = 255)
        {
            var alpha = (byte)_random.Next(minAlpha, maxAlpha + 1);
            var red = (byte)_random.Next(256);
            var green = (byte)_random.Next(256);
            var blue = (byte)_random.Next(256);
            return GetHexColorString(alpha, red, green, blue);
        }
    }
}
