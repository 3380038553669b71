using System;
using System.Windows;

namespace TordaNex.Controls.Common.Converters
{
    public class ObjectConverter
    {
        public static double ObjectToDouble(object obj)
        {
            if (obj == DependencyProperty.UnsetValue) 
                return double.NaN;

            try
            {
                return Convert.ToDouble(obj);
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }
    }
}
