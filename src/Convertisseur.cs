/*
 * Converts a bound number x into a * x + B and back for WPF bindings. Both directions take the
 * slope a from the binding parameter, falling back to A when the parameter is null or cannot be
 * converted, and read the value with 0 as the fallback.
 */
using System;
using System.Windows.Data;

namespace Generateur_Plan_Classe
{
    public class Convertisseur : IValueConverter
    {
        public double A { get; set; }

        public double B { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double a = GetDoubleValue(parameter, A);
            double x = GetDoubleValue(value, 0);
            return a * x + B;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double a = GetDoubleValue(parameter, A);
            double y = GetDoubleValue(value, 0);
            // This is the inverse of Convert: with a = 2 and B = 10, y = 30 gives 10. When a is 0,
            // the double division gives infinity or NaN instead of throwing.
            return (y - B) / a;
        }

        private double GetDoubleValue(object parameter, double defaultValue)
        {
            double a;
            if (parameter != null)
            {
                try
                {
                    a = System.Convert.ToDouble(parameter);
                }
                catch
                {
                    a = defaultValue;
                }
            }
            else
            {
                a = defaultValue;
            }

            return a;
        }

    }
}
