/*
 * Dialog that asks for a pupil's surname and first name, normalises both, and rejects duplicates
 * against DATA.Get_EleveList(). Validation runs on Enter or OK. On success it sets Nom, Prenom and
 * Reponse before closing, and the caller reads them afterwards.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Generateur_Plan_Classe
{
    /// <summary>
    /// Logique d'interaction pour Ajout_Eleve.xaml
    /// </summary>
    public partial class Ajout_Eleve : Window
    {
        public string Nom = "";
        public string Prenom = "";
        /// <summary>
        /// The stored "NOM_Prénom" string when editing, letting the pupil keep their own name.
        /// </summary>
        string allowname = "";
        /// <summary>
        /// Left at Cancel unless validation passes, so closing by any other means reads as a
        /// cancel.
        /// </summary>
        public WindowBackCall Reponse = WindowBackCall.Cancel;

        public Ajout_Eleve(string base_name = "", string _Nom = "", string _Prenom = "")
        {
            allowname = base_name;
            InitializeComponent();
            Eleve_Nom.Text = _Nom;
            Eleve_Prenom.Text = _Prenom;
            Eleve_Nom.Focus();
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
        private void CheckEnd()
        {
            if (string.IsNullOrEmpty(Eleve_Nom.Text) || string.IsNullOrEmpty(Eleve_Prenom.Text))
                MessageBox.Show("Les champs ne peuvent être vides", "Erreur", MessageBoxButton.OK, MessageBoxImage.Warning);
            else
            {
                // The normalised text is written back to the boxes before the duplicate check, so
                // the check compares the normalised form. For example, "dupont" and "jEAN" become
                // "DUPONT" and "Jean", giving "DUPONT_Jean".
                Eleve_Nom.Text = Eleve_Nom.Text.ToUpper();
                // Lower-casing first is needed because ToTitleCase leaves all-uppercase words
                // unchanged, so "JEAN" would otherwise stay "JEAN".
                Eleve_Prenom.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Eleve_Prenom.Text.ToLower());
                // Must use the same "NOM_Prénom" form, with an underscore, as the entries in the
                // pupil list.
                string name = Eleve_Nom.Text + "_" + Eleve_Prenom.Text;
                // A match equal to allowname is the pupil being edited, so it is not treated as a
                // duplicate.
                if (DATA.Get_EleveList().Exists(str => str == name && str != allowname))
                    MessageBox.Show("Ce nom/prenom d'élève existe déjà", "Erreur", MessageBoxButton.OK, MessageBoxImage.Warning);
                else
                {
                    Nom = Eleve_Nom.Text;
                    Prenom = Eleve_Prenom.Text;
                    Reponse = WindowBackCall.OK;
                    this.Close();
                }
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Reponse = WindowBackCall.Cancel;
            this.Close();
        }
    }
}
