/*
 * Dialog that asks for a class name and checks it when Enter or OK is pressed. The result goes
 * back through the public Nom and Reponse fields, which the caller reads after the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Generateur_Plan_Classe
{
    /// <summary>
    /// Logique d'interaction pour Ajout_Classe.xaml
    /// </summary>
    public partial class Ajout_Classe : Window
    {
        public string Nom = "";
        /// <summary>
        /// Name that may be kept as is when editing, so matching it does not count as a duplicate.
        /// </summary>
        private string allowname = "";
        /// <summary>
        /// Stays Cancel unless validation succeeds, so closing the window by any other means reads
        /// as a cancel.
        /// </summary>
        public WindowBackCall Reponse = WindowBackCall.Cancel;
        public Ajout_Classe(string base_name = "", string _Nom = "")
        {
            allowname = base_name;
            InitializeComponent();
            Nom_Classe.Text = _Nom;
            Nom_Classe.Focus();
        }

        private void Window_Enter(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                CheckEnd();
        }
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            CheckEnd();
        }
        /// <summary>
        /// Rejects an empty name first, then any name already in DATA.Get_ClassList() that differs
        /// from allowname. For example, renaming class "A" with allowname "A" and text "A" passes,
        /// while the text "B" fails if "B" exists.
        /// </summary>
        private void CheckEnd() 
        {
            if (string.IsNullOrEmpty(Nom_Classe.Text))
                MessageBox.Show("Un Nom de classe doit être défini", "Erreur", MessageBoxButton.OK, MessageBoxImage.Warning);
            else if (DATA.Get_ClassList().Exists(str => str == Nom_Classe.Text && str != allowname))
                MessageBox.Show("Ce nom de classe existe déjà", "Erreur", MessageBoxButton.OK, MessageBoxImage.Warning);
            else
            {
                Nom = Nom_Classe.Text;
                Reponse = WindowBackCall.OK;
                this.Close();
            }
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Reponse = WindowBackCall.Cancel;
            this.Close();
        }

    }
}
