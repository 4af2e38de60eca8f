// Test helper: WPF does not load on Linux, so DATA.cs and Convertisseur.cs, compiled here by link,
// get these plain stand-ins for the few WPF names they use. MessageBox.Show keeps the last text
// shown, so that tests can read what the user would have been told.
namespace System.Windows
{
    public enum MessageBoxButton { OK, OKCancel, YesNoCancel, YesNo }

    public enum MessageBoxImage { None, Hand, Question, Exclamation, Asterisk, Stop, Error, Warning, Information }

    public enum MessageBoxResult { None, OK, Cancel, Yes, No }

    public static class MessageBox
    {
        public static string LastText;

        public static MessageBoxResult Show(string text)
        {
            LastText = text;
            return MessageBoxResult.OK;
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show(text);
        }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, Globalization.CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, Globalization.CultureInfo culture);
    }
}
