using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Generateur_Plan_Classe
{
    public partial class Menu_Principale : Window
    {

        public UserSettings Settings;
        public bool loaded = false;

        //Menu
        public Menu_Principale()
        {
            InitializeComponent();
        }

        //Première ouverture du logiciel si Première connexion
        private void FirstOpen()
        {
            MessageBoxResult messageBoxResult = MessageBox.Show("Voulez-vous activer les mises a jours automatiques?", "Mise a jour", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Yes);
            switch (messageBoxResult)
            {
                case MessageBoxResult.Yes:
                    Settings.CheckForUpdate = true;
                    break;
                case MessageBoxResult.No:
                    Settings.CheckForUpdate = false;
                    break;
                // Cancel leaves CheckForUpdate at its saved value, but FirstOpen is still cleared
                // below, so the question is never asked again.
                case MessageBoxResult.Cancel:
                    break;
            }
            Settings.FirstOpen = false;
            Settings.Save();
        }

        //Vérification de Mise à jour
        private void CheckUpadte()
        {
            //Lien vers la page de verification des mises a jours
            string UrlUpdate = "https://updates.example/Generateur_Plan_Classe/master/Note%20Mise%20A%20Jour.txt";
            //Lien vers la page de téléchagement des mise a jours
            string UrlDL = "https://updates.example/Generateur_Plan_Classe/archive/master.zip";

            //Ouature du lien 
            string NoteContent;
            // Any failure to download the note is treated as having no connection, and the update
            // check stops quietly.
            try
            {
                using (WebClient client = new WebClient())
                using (Stream stream = client.OpenRead(UrlUpdate))
                using (StreamReader reader = new StreamReader(stream))
                    NoteContent = reader.ReadToEnd();
            }
            //Annulation de la fonction si pas de connection a internet
            catch
            {
                System.Console.WriteLine("Pas de Connection Internet");
                return;
            }

            //Recuperation de la version actuel
            string NewVersion = "";
            // Only the text between the first and second 'V' is used; a note with no 'V' throws
            // here, outside the try block.
            string Base = NoteContent.Split('V')[1];

            //isole la version a partir du "V" dans le fichier texte
            int i = 0;
            // Copies characters up to the first space or line break, or to the end of the note, so
            // "V1.4.2 notes" gives "1.4.2".
            while (i < Base.Length && !char.IsWhiteSpace(Base[i]))
            {
                NewVersion += Base[i];
                i++;
            }
            System.Console.WriteLine("Dernière Version : " + NewVersion + "Version Actuel : " + DATA.Version);
            if (CheckUpdateVersion(NewVersion))
            {
                //Demande si on veux telecharger la mise a jour
                MessageBoxResult messageBoxResult = MessageBox.Show("Une nouvelle version est disponible voulez-vous la télécharger?", "Mise a jour", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Yes);
                switch (messageBoxResult)
                {
                    case MessageBoxResult.Yes:
                        System.Diagnostics.Process.Start(UrlDL);
                        break;
                    case MessageBoxResult.No:
                        break;
                    case MessageBoxResult.Cancel:
                        break;
                }
            }
            else System.Console.WriteLine("Pas de Mise a Jour Disponible");
        }
        //Verification Version supérieur ou inférieure a la version actuel
        private bool CheckUpdateVersion(string NewV)
        {
            string[] TRemote = NewV.Split('.');
            string[] TLocal = DATA.Version.Split('.');

            // Compares part by part from the left, so remote "1.10" against local "1.9" returns
            // true because 10 > 9.
            for (int i = 0; i < TRemote.Length; i++)
            {
                // A remote version with more parts than the local one counts as newer once all
                // shared parts are equal, so "1.2.1" beats "1.2".
                if (i >= TLocal.Length) return true;
                // int.Parse throws on any non-numeric part, such as "1.2b".
                if (int.Parse(TRemote[i]) > int.Parse(TLocal[i])) return true;
                if (int.Parse(TRemote[i]) < int.Parse(TLocal[i])) return false;
            }
            // Equal versions, or a remote version with fewer parts, report no update.
            return false;
        }

        //load data et affiche la liste
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //load User Preferences
            Settings = new UserSettings();
            // Settings must exist before FirstOpen and CheckUpadte run, because both read or write
            // it.
            Settings.Reload();

            //Verification Première ouverture du logiciel
            if (Settings.FirstOpen) FirstOpen();

            //Verification de la mise a jour
            if (Settings.CheckForUpdate) CheckUpadte();

            //Affichage
            loaded = true;
            // loaded is set before the data is loaded, so the click handlers are already unlocked
            // while DATA.Load runs.
            DATA.Load();
            GenerateListBox();
            System.Console.WriteLine("Chargement Terminé");
        }

        //Sauvegarde les preferences quand le logiciel est fermé
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Settings is created in Loaded, so it is null here if the window closes before Loaded
            // has run.
            Settings.Save();
        }

        //Affichage Liste
        private void GenerateListBox()
        {
            //genere une liste faites de string contenent le nom des classes chargés
            System.Collections.Generic.List<string> ClassList = DATA.Get_ClassList();
            // The list is rebuilt from DATA each time, which clears the selection; callers that
            // need it restore it themselves.
            ListBox_Classe.Items.Clear();
            for (int i = 0; i < ClassList.Count; i++)
            {
                //Creation d'un nouvelle ListBoxItem dans la Listbox 
                ListBoxItem item = new ListBoxItem();
                //Couleur Des elements
                var tempCol = i % 2 == 0 ? Colors.AliceBlue : Colors.White;
                //Si l'element est indexé sur un nombre pair il sera de couleur bleu sinon il sera blanc
                item.Background = new SolidColorBrush(tempCol);
                item.Content = ClassList[i];
                //Ajoute l'element à la ListBox
                ListBox_Classe.Items.Add(item);
            }
        }

        //Creation d'une nouvelle classe
        private void New_Class_Click(object sender, RoutedEventArgs e)
        {
            if (!loaded) return; //Ne fait rien si le programme n'est pas chargé
            Ajout_Classe Popup = new Ajout_Classe("", "");
            Popup.ShowDialog();

            //S'il appuit sur OK ajoute une nouvelle classe a la liste
            if (Popup.Reponse == WindowBackCall.OK)
            {
                DATA.Add_Class(Popup.Nom); //Add New Class
                DATA.Save();
                GenerateListBox();
            }
        }

        //Passage du Menu Evenement vers la Fenêtre Liste_Classe
        private void Edit_Class_Click(object sender, RoutedEventArgs e)
        {
            if (!loaded) return; //Ne fait rien si le programme n'est pas chargé

            //Stock le nom de la classe selectionée a l'endroit prevu
            DATA.Classe_Selected = ((ListBoxItem)ListBox_Classe.SelectedItem).Content.ToString();

            Liste_Eleve ListeClasse = new Liste_Eleve();
            // MainWindow is switched before Close so that closing this window does not end the
            // application under the default shutdown mode.
            Application.Current.MainWindow = ListeClasse;
            this.Close();
            ListeClasse.Show();
        }

        //Renommage classe
        private void Reno_Class_Click(object sender, RoutedEventArgs e)
        {
            if (!loaded) return; //Ne fait rien si le programme n'est pas chargé

            int Index = ListBox_Classe.SelectedIndex;
            string SelectedName = ((ListBoxItem)ListBox_Classe.SelectedItem).Content.ToString();
            // CurentNbr is read but not used afterwards.
            int CurentNbr = DATA.Get_ClassNbrList(SelectedName);

            //Ouvre la fenêtre de renommage auto Ajout_Classe.xaml
            Ajout_Classe Popup = new Ajout_Classe(SelectedName, SelectedName);
            Popup.ShowDialog();

            //Applique le Renommage de la classe selectionée si validation
            if (Popup.Reponse == WindowBackCall.OK)
            {
                DATA.Set_ClassNameList(SelectedName, Popup.Nom);
                DATA.Save();
                GenerateListBox();
                // Restores the same position after rebuilding, since renaming keeps the class at
                // that index only if DATA keeps its order.
                ListBox_Classe.SelectedIndex = Index;
            }
        }

        //Suppresion Classe
        private void Delete_Class_Click(object sender, RoutedEventArgs e)
        {
            if (!loaded) return; //Ne fait rien si le programme n'est pas chargé

            //Affichage Demande de supresion
            string Text = "Supprimer la classe " + ((ListBoxItem)ListBox_Classe.SelectedItem).Content.ToString() + " ?";
            MessageBoxResult messageBoxResult = MessageBox.Show(Text, "Supprimer", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

            //Supprime la classe selectionée de la liste si Confirmation
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                DATA.Delete_ClassList(((ListBoxItem)ListBox_Classe.SelectedItem).Content.ToString());
                DATA.Save();
                GenerateListBox();
                // The rebuild cleared the selection, so the buttons that need a selected class are
                // turned off again.
                Button_Edi.IsEnabled = false;
                Button_Del.IsEnabled = false;
                Button_Ren.IsEnabled = false;
            }
        }

        //Click Selection de la liste
        private void ListClass_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!loaded) return; //Ne fait rien si le programme n'est pas chargé
            // A rebuild or delete can fire this with SelectedIndex -1; the range check skips that
            // case.
            if (ListBox_Classe.SelectedIndex >= 0 && ListBox_Classe.SelectedIndex < ListBox_Classe.Items.Count)
            {
                //Active les bouttons (/!\ comme on peut voir le bouton add ne se referme pas )
                Button_Edi.IsEnabled = true;
                Button_Del.IsEnabled = true;
                Button_Ren.IsEnabled = true;

                //Affichage des information sur la classe selectioner a droite de la liste
                string SelectedClass = ((ListBoxItem)ListBox_Classe.SelectedItem).Content.ToString();

                System.DateTime ClassDate = DATA.Get_ClassDateList(SelectedClass);
                int ClassNbr = DATA.Get_ClassNbrList(SelectedClass);

                Last_Change.Visibility = Visibility.Visible;
                Last_Change.Text = SelectedClass + System.Environment.NewLine + "Nombre de salle : " + ClassNbr.ToString() +
                                   System.Environment.NewLine + System.Environment.NewLine + "Dernière modification le :" +
                                   System.Environment.NewLine + ClassDate.ToLongDateString() + System.Environment.NewLine + "à " + ClassDate.ToLongTimeString();
            }
        }

        //Double Click identique à Edit_Class_Click
        private void ListBox_Classe_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!loaded) return; //Ne fait rien si le programme n'est pas chargé
            // Double-clicking an empty area of the list leaves no selected item.
            if (ListBox_Classe.SelectedItem == null) return;
            DATA.Classe_Selected = ((ListBoxItem)ListBox_Classe.SelectedItem).Content.ToString();
            Liste_Eleve ListeClasse = new Liste_Eleve();
            Application.Current.MainWindow = ListeClasse;
            this.Close();
            ListeClasse.Show();
        }

        //ouvre la page A propos
        private void Main_Info_Click(object sender, RoutedEventArgs e)
        {
            APropos about = new APropos();
            about.ShowDialog();
        }

        //ouvre la page d'option
        private void Main_Parametre_Click(object sender, RoutedEventArgs e)
        {
            // The same Settings object is passed, so changes made in Option are saved when this
            // window closes.
            Option PopUp = new Option(this.Settings);
            PopUp.ShowDialog();
        }
    }
}
