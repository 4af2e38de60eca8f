using System.Windows;

namespace Generateur_Plan_Classe
{
    /// <summary>
    /// Logique d'interaction pour App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
