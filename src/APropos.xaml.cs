/*
 * About window that shows the program name with DATA.Version and DATA.Year, and opens any clicked
 * hyperlink through the system's default handler.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Generateur_Plan_Classe
{
    /// <summary>
    /// Logique d'interaction pour APropos.xaml
    /// </summary>
    public partial class APropos : Window
    {
        public APropos()
        {
            InitializeComponent();
            Reassigne();
        }
        public void Reassigne()
        {
            Build_Name.Text = "Generateur_Plan_Classe V" + DATA.Version + " (" + DATA.Year.ToString() + ").";
        }


        private void OnNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.AbsoluteUri);
            // Marking the event handled stops the window itself from trying to navigate to the
            // link.
            e.Handled = true;
        }
    }
}
