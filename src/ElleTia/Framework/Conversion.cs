using System;
using System.Text;


namespace ElleTia.Framework
{
    public static class Conversion
    {

        #region Converter


        // convert the work-time string into the sec type int.
        public static int WorkHourString2int( string str)
        {
            // "1h2m3s" splits into "1", "2", "3", "". Input with fewer than two parts returns 0,
            // and "1h2" with no third part counts 0 seconds. Each part must parse as an int, or
            // this throws.
            char[] delimiter = { 'h', 'H','m','M','s','S' };
            string[] array = str.Split(delimiter);
            if (array.Length<2)
            {
                return 0;
            }

            int hour = int.Parse(array[0]);
            int min = int.Parse(array[1]);
            int sec = array.Length > 2 ? int.Parse(array[2]) : 0;

            return hour * 3600+ min * 60 + sec;

        }

        public static string Int2WorkHourString(int sec)
        {
              
            // Example: 3725 gives 5 s, then (3720 % 3600) / 60 = 2 min, then 3718 / 3600 = 1 h, so
            // "1h2m5s".
            int remainedseconds = sec % 60;
            int remainedminutes = (sec - remainedseconds) % 3600;
            remainedminutes /= 60;
            int hour = (sec -remainedminutes- remainedseconds) / 3600;

            return hour.ToString() + "h" + remainedminutes.ToString() + "m" + remainedseconds.ToString() + "s";
        }


        public static int FloatToByteToInt(float value)
        {
            // This is the raw IEEE 754 bit pattern, not a numeric conversion: 1.0f gives
            // 1065353216.
            return BitConverter.ToInt32( BitConverter.GetBytes(value),0);


        }
        
        #endregion





    }
}
