/*
 * Maps scalar values to colours through a lookup table. Colour stops keyed by a position in 0..1
 * are kept in colorDictionary, and MakeRGBATable samples them with linear interpolation into four
 * parallel 1024-entry channel arrays. GetColor rescales a value from the Min..Max range to a table
 * index and reads one entry; the short overload caches its results in shortLookupTable, which the
 * Min and Max setters empty. AddColor turns a value into a stop position, stretches Min and Max so
 * every stop fits in 0..1, and then rebuilds the table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ElleTia.Framework.GraphicExtensions
{
    public class CLUTAdapter : ICLUT
    {
        private float _max;
        /// <summary>
        /// Setting the range empties the short cache, because its colours were looked up against
        /// the old range. The float GetColor needs no reset because it rescales on every call.
        /// </summary>
        public float Max
        {
            get { return _max; }
            set
            {
                _max = value;
                MakeRGBATable();
                if (shortLookupTable != null)
                {
                    shortLookupTable.Clear();
                }
            }
        }
        private float _min;
        public float Min
        {
            get { return _min; }
            set
            {
                _min = value;
                MakeRGBATable();
                if (shortLookupTable != null)
                {
                    shortLookupTable.Clear();
                }
            }
        }

        /// <summary>
        /// Number of samples per channel. GetColor picks an index from 0 to BARSIZE-1, so a value's
        /// colour is quantised to 1/1023 of the Min..Max range.
        /// </summary>
        private const int BARSIZE = 1024;

        /// <summary>
        /// The four channel arrays are indexed in step, hold byte values 0..255 taken from Color,
        /// and are always replaced together by MakeRGBATable.
        /// </summary>
        private int[] r;
        private int[] g;
        private int[] b;
        private int[] a;

        /// <summary>
        /// Keys are stop positions as fractions of the Min..Max range; CalculateColor interpolates
        /// only between keys within 0..1.
        /// </summary>
        private Dictionary<float, Color> colorDictionary;
        /// <summary>
        /// The palette as first given. Clone rebuilds from it and then copies the dictionary,
        /// because stops added later exist only in colorDictionary.
        /// </summary>
        private Color[] colorList;

        /// <summary>
        /// Created on the first short lookup, it gains one entry per distinct short value until Min
        /// or Max is set again.
        /// </summary>
        private Dictionary<short, Color> shortLookupTable;

        /// <summary>
        /// Sums the colour channels of the stops and converts both bounds, so a change of palette,
        /// stops or range changes the sum; different tables can still give the same sum.
        /// </summary>
        public int CheckSum
        {
            get
            {
                int sum = 0;

                foreach (Color col in colorDictionary.Values)
                {
                    sum += col.A;
                    sum += col.R;
                    sum += col.G;
                    sum += col.B;
                }
                sum += Conversion.FloatToByteToInt(Max);
                sum += Conversion.FloatToByteToInt(Min);
                return sum;
            }
        }

        /// <summary>
        /// Min and Max are written to their fields rather than through the setters, because the
        /// setters call MakeRGBATable, which reads colorDictionary before it exists. The list is
        /// copied to an array, and the table is built once the evenly spaced stops are in place.
        /// </summary>
        public CLUTAdapter(float min, float max, List<Color> colorList)
        {
            _min = min;
            _max = max;

            r = new int[BARSIZE];
            g = new int[BARSIZE];
            b = new int[BARSIZE];
            a = new int[BARSIZE];

            this.colorList = colorList.ToArray();

            MakeColorDictionary(colorList);
            MakeRGBATable();
        }

        public CLUTAdapter(float min, float max, Color[] colorList)
        {
            _min = min;
            _max = max;

            r = new int[BARSIZE];
            g = new int[BARSIZE];
            b = new int[BARSIZE];
            a = new int[BARSIZE];

            // This overload keeps the caller's array itself as colorList, not a copy.
            this.colorList = colorList;

            MakeColorDictionary(colorList);
            MakeRGBATable();
        }

        public CLUTAdapter Clone()
        {
            // The dictionary is copied afterwards and the table rebuilt from it, so stops added
            // with AddColor carry over.
            CLUTAdapter newClut = new CLUTAdapter(Min, Max, colorList);
            newClut.colorDictionary = new Dictionary<float, Color>(colorDictionary);
            newClut.MakeRGBATable();
            return newClut;
        }

        public Color GetColor(float value)
        {
            int index = 0;
            if (Max > Min)
            {
                // Example: Min 0, Max 10, value 2.5 gives val 0.25 and index (int)(0.25 * 1023) =
                // 255. Values outside the range clamp to the first or last entry. When Max <= Min,
                // index stays 0, so every value gets the first entry.
                float val = (value - _min) / (_max - _min);
                if (val > 1) val = 1;
                if (val < 0) val = 0;
                // NaN fails both comparisons above, so it gets past the clamps and must be caught
                // here.
                if (float.IsNaN(val)) val = 0;
                index = (int)(val * (BARSIZE - 1));
            }
            return Color.FromArgb(
                a[index],
                r[index],
                g[index],
                b[index]);
        }

        public Color GetColor(short value)
        {
            if (shortLookupTable == null)
            {
                shortLookupTable = new Dictionary<short, Color>();
            }
            // Each distinct short value is computed through the float overload once and then
            // served from the cache.
            if (shortLookupTable.ContainsKey(value))
            {
                return shortLookupTable[value];
            }
            else
            {
                Color col = GetColor((float)value);
                shortLookupTable.Add(value, col);
                return col;
            }
        }

        public void AddColor(float value, Color col)
        {
            // An empty or inverted range is opened by setting Min 1% of |Max| below Max, or 0.01
            // below a Max of 0.
            if (Max <= Min)
            {
                this.Min = Max - (Max != 0 ? Math.Abs(Max) : 1f) * 0.01f;
            }
            // Example: with range 0..10 and value 15, value01 is 1.5, outside 0..1;
            // NormalizeColorDictionary below stretches the range to take it in.
            float value01 = (value - _min) / (_max - _min);
            if (float.IsNaN(value01))
            {
                value01 = 0;
            }
            // A stop at exactly the same position replaces the old colour instead of adding a
            // second entry.
            if (colorDictionary.ContainsKey(value01))
            {
                colorDictionary[value01] = col;
            }
            else
            {
                colorDictionary.Add(value01, col);
            }

            // Setting Max and Min inside this call runs their setters, which rebuild the table
            // from the old keys. Only the MakeRGBATable call after it reflects the new keys.
            NormalizeColorDictionary();

            MakeRGBATable();
        }

        private void NormalizeColorDictionary()
        {
            // With no stops, the range and the dictionary stay as they are.
            if (colorDictionary.Count == 0)
            {
                return;
            }
            float min = float.MaxValue;
            float max = float.MinValue;

            foreach (KeyValuePair<float, Color> v in colorDictionary)
            {
                if (min > v.Key)
                {
                    min = v.Key;
                }
                if (max < v.Key)
                {
                    max = v.Key;
                }
            }
            // Moves the range so each stop keeps its value. Example: range 0..10, keys 0, 1 and
            // 1.5 give Max = 10 + 10 * 0.5 = 15 and Min = 0. The keys become 0, 0.667 and 1, and
            // 10 / 15 is 0.667.
            this.Max = this.Max + (this.Max - this.Min) * (max - 1);
            this.Min = this.Min + (this.Max - this.Min) * min;

            Dictionary<float, Color> newDictionary = new Dictionary<float, Color>();
            foreach (KeyValuePair<float, Color> v in colorDictionary)
            {
                // Rescales keys so the lowest becomes 0 and the highest 1.
                float newKey = (v.Key - min) / (max - min);
                newDictionary.Add(newKey, v.Value);
            }
            colorDictionary = newDictionary;
        }

        private void MakeColorDictionary(List<Color> colorList)
        {
            // Places stops evenly, e.g. 5 colours at 0, 0.25, 0.5, 0.75 and 1. A single colour
            // is placed at 0.
            int bin = colorList.Count;

            // With one colour, bin - 1 is 0, so Math.Max keeps the divisor at 1. An empty list
            // leaves the dictionary empty.
            float binSize = 1f / Math.Max(bin - 1, 1);
            colorDictionary = new Dictionary<float, Color>();
            for (int j = 0; j < bin; j++)
            {
                float key = binSize * j;
                Color col = colorList[j];
                colorDictionary.Add(key, col);
            }
        }

        private void MakeColorDictionary(Color[] colorList)
        {
            MakeColorDictionary(colorList.ToList());
        }

        /// <summary>
        /// Entry i samples position i / 1023, so the first and last entries fall exactly on
        /// positions 0 and 1.
        /// </summary>
        private void MakeRGBATable()
        {
            r = new int[BARSIZE];
            g = new int[BARSIZE];
            b = new int[BARSIZE];
            a = new int[BARSIZE];

            for (int i = 0; i < BARSIZE; i++)
            {
                const float coef = 1f / (BARSIZE - 1);
                float valueNormal = coef * i;

                Color col = CalculateColor(valueNormal);
                r[i] = col.R;
                g[i] = col.G;
                b[i] = col.B;
                a[i] = col.A;
            }
        }

        /// <summary>
        /// Finds the nearest stop at or below the position and the nearest at or above it within
        /// 0..1, and blends every channel including alpha. The result does not depend on dictionary
        /// order, because each match narrows start or end. A side with no stop falls back to black
        /// at 0 or white at 1. Example: red at 0 and blue at 1, position 0.25: ratio 0.25, R =
        /// (int)191.25 = 191, B = (int)63.75 = 63.
        /// </summary>
        private Color CalculateColor(float valueNormal)
        {
            float start = 0;
            float end = 1;

            Color colorStart = Color.Black;
            Color colorEnd = Color.White;
            foreach (KeyValuePair<float, Color> kv in colorDictionary)
            {
                float colorValue = kv.Key;
                Color col = kv.Value;

                if (colorValue >= start && colorValue <= valueNormal)
                {
                    start = colorValue;
                    colorStart = col;
                }
                if (colorValue <= end && colorValue >= valueNormal)
                {
                    end = colorValue;
                    colorEnd = col;
                }
            }
            int sR = colorStart.R;
            int sG = colorStart.G;
            int sB = colorStart.B;

            int eR = colorEnd.R;
            int eG = colorEnd.G;
            int eB = colorEnd.B;

            float ratio = (valueNormal - start) / (end - start);
            // A position exactly on a stop makes start equal end and the division 0/0, so ratio is
            // forced to 0 to give that stop's colour.
            if (start == end)
            {
                ratio = 0;
            }

            int newR = (int)(sR * (1 - ratio) + eR * ratio);
            int newG = (int)(sG * (1 - ratio) + eG * ratio);
            int newB = (int)(sB * (1 - ratio) + eB * ratio);

            return Color.FromArgb((int)(colorStart.A * (1 - ratio) + colorEnd.A * ratio), newR, newG, newB);
        }

        /// <summary>
        /// Returns one row per table entry, with RGBA scaled from 0..255 down to 0..1.
        /// </summary>
        public float[,] ToArrayRGBA()
        {
            float[,] rgbaList = new float[r.Length, 4];
            for (int i = 0; i < r.Length; i++)
            {
                rgbaList[i, 0] = r[i] / 255f;
                rgbaList[i, 1] = g[i] / 255f;
                rgbaList[i, 2] = b[i] / 255f;
                rgbaList[i, 3] = a[i] / 255f;
            }
            return rgbaList;
        }
        
    }
}
