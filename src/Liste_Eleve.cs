/*
 * Window that lists the selected class's pupils and shows a square grid of pairwise values between
 * them, read from and written to DATA.MatriceClasse. The constructor loads the matrix, then
 * GenerateListBox fills the list and calls GenerateMatrix, so both views follow the order of
 * DATA.Get_EleveList. Left and right clicks on a cell raise or lower the value within -3 to 3,
 * mirror it to the opposite cell and save at once, while hovering highlights the matching headers.
 * Adding, deleting and editing rebuild both views and save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;

namespace Generateur_Plan_Classe
{
    /// <summary>
    /// Logique d'interaction pour Liste_Eleve.xaml
    /// </summary>
    public partial class Liste_Eleve : Window
    {
        private List<List<int>> Matrice = new List<List<int>>();
        /// <summary>
        /// RectangleList[c, r] holds the cell for MatriceClasse[c, r], where c is the grid column
        /// minus 1 and r is the grid row minus 1.
        /// </summary>
        private Rectangle[,] RectangleList;
        /// <summary>
        /// The colour for a matrix value v is ColorsMatrice[3 - v], so v = 3 gives DarkGreen, v = 0
        /// gives AliceBlue and v = -3 gives the darkest red. Only values from -3 to 3 fall inside
        /// the array.
        /// </summary>
        readonly Color[] ColorsMatrice = new Color[7] { Colors.DarkGreen, Color.FromRgb(0, 200, 0), Colors.LightGreen, Colors.AliceBlue, Color.FromRgb(200, 104, 104), Color.FromRgb(200, 0, 0), Color.FromRgb(100, 0, 0) };
        //Nom de la classe et généré grâce au constructeur
        public Liste_Eleve()
        {
            InitializeComponent();
            this.Title = "Gestion des élèves - " + DATA.Classe_Selected;

            // The matrix must be loaded before GenerateListBox, because GenerateMatrix reads
            // DATA.MatriceClasse for every cell.
            DATA.LoadMatrice();

            // No pupil is selected at first, so delete and edit stay disabled until
            // Eleves_List_SelectionChanged enables them.
            this.Eleves_List.SelectedIndex = -1;
            this.Eleves_Del.IsEnabled = false;
            this.Eleves_Edi.IsEnabled = false;

            GenerateListBox();
        }

        private void GenerateListBox()
        {
            List<string> EleveList = DATA.Get_EleveList();

            this.Eleves_List.Items.Clear();
            for (int i = 0; i < EleveList.Count; i++)
            {
                ListBoxItem NameDropBox = new ListBoxItem();
                Color c = i % 2 == 0 ? Colors.AliceBlue : Colors.White;
                NameDropBox.Background = new SolidColorBrush(c);
                string name = EleveList[i];
                // Entries are stored as Nom_Prenom, and the item shows both parts separated by a
                // space; Del_Click later matches against this text.
                NameDropBox.Content = name.Split('_')[0] + " " + name.Split('_')[1];

                this.Eleves_List.Items.Add(NameDropBox);
            }

            // The matrix is rebuilt after every list change, so its rows and columns keep the same
            // order as the list items.
            GenerateMatrix(true);
        }

        /// <summary>
        /// Builds the grid in L-shaped steps. For pupil k it adds grid row and column k + 1, then
        /// fills row k + 1 from column 1 to the diagonal and column k + 1 above the diagonal. Grid
        /// row 0 and column 0 hold the headers.
        /// </summary>
        private void GenerateMatrix(bool Regenerate = false)
        {
            List<string> EleveList = DATA.Get_EleveList();

            this.Eleve_Matrice.ColumnDefinitions.Clear();
            this.Eleve_Matrice.RowDefinitions.Clear();
            this.Eleve_Matrice.Children.Clear();

            Eleve_Matrice.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Eleve_Matrice.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            int RowCount = 0;

            this.RectangleList = new Rectangle[EleveList.Count, EleveList.Count];
            // Header text is the first part, a space, the first letter of the second part and a
            // dot, so Nom_Prenom becomes "Nom P.". Each entry needs a non-empty part after '_'.
            foreach (string eleve in EleveList)
            {
                // Titre Colonne & Ligne
                string Eleve = eleve.Split('_')[0] + " " + eleve.Split('_')[1][0] + ".";

                // MaxWidth and MaxHeight of 22 keep the cells small, while the header column and
                // row keep their automatic size.
                Eleve_Matrice.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, MaxWidth = 22 });
                Eleve_Matrice.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto, MaxHeight = 22});

                // Ajout du titre de la ligne
                Color c = RowCount % 2 == 0 ? Colors.AliceBlue : Colors.White;
                TextBlock EleveRow = new TextBlock { Text = Eleve, Background = new SolidColorBrush(c) };
                EleveRow.SetValue(Grid.RowProperty, Eleve_Matrice.RowDefinitions.Count - 1);
                EleveRow.SetValue(Grid.ColumnProperty, 0);

                // Ajout du titre de la colonne
                TextBlock EleveCol = new TextBlock { Text = Eleve, Background = new SolidColorBrush(c)};
                // The column header is rotated so the name reads vertically in the narrow column.
                EleveCol.LayoutTransform = new RotateTransform(-90);
                EleveCol.SetValue(Grid.RowProperty, 0);
                EleveCol.SetValue(Grid.ColumnProperty, Eleve_Matrice.ColumnDefinitions.Count - 1);

                Eleve_Matrice.Children.Add(EleveRow);
                Eleve_Matrice.Children.Add(EleveCol);

                // Création des cellules
                for (int i = 1; i < Eleve_Matrice.ColumnDefinitions.Count; i++)
                {
                    // Row part: after pupil k is added, both definition counts are k + 2, so this
                    // loop places cells at grid row k + 1, columns 1 to k + 1, reading
                    // MatriceClasse[i - 1, k]. For k = 1 it creates [0, 1] and the diagonal [1,
                    // 1].
                    int Case = DATA.MatriceClasse[i - 1, Eleve_Matrice.RowDefinitions.Count - 2];
                    Rectangle rect = new Rectangle { Fill = new SolidColorBrush(ColorsMatrice[3 - Case]) };

                    rect.SetValue(Grid.RowProperty, Eleve_Matrice.RowDefinitions.Count - 1);
                    rect.SetValue(Grid.ColumnProperty, i);

                    rect.MouseLeftButtonUp += Rectangle_MouseLeftButtonUp;
                    rect.MouseRightButtonUp += Rectangle_MouseRightButtonUp;
                    rect.MouseMove += new MouseEventHandler(this.Rectangle_MouseMove);
                    rect.MouseLeave += new MouseEventHandler(this.Rectangle_MouseLeave);
                    // The cell is stored at [column - 1, row - 1], the same indexes the click
                    // handlers compute from the grid position.
                    this.RectangleList[i - 1, RowCount] = rect;
                    Eleve_Matrice.Children.Add(rect);
                }

                // Column part: cells go at grid column k + 1, rows 1 to k, reading
                // MatriceClasse[k, i - 1]. It runs no iteration for k = 0, since the diagonal
                // already exists. For k = 1 it creates [1, 0].
                for (int i = 1; i < Eleve_Matrice.RowDefinitions.Count - 1; i++)
                {
                    int Case = DATA.MatriceClasse[Eleve_Matrice.ColumnDefinitions.Count - 2, i - 1];
                    Rectangle rect = new Rectangle { Fill = new SolidColorBrush(ColorsMatrice[3 - Case]) };

                    rect.SetValue(Grid.RowProperty, i);
                    rect.SetValue(Grid.ColumnProperty, Eleve_Matrice.ColumnDefinitions.Count - 1);

                    rect.MouseLeftButtonUp += Rectangle_MouseLeftButtonUp;
                    rect.MouseRightButtonUp += Rectangle_MouseRightButtonUp;
                    rect.MouseMove += new MouseEventHandler(this.Rectangle_MouseMove);
                    rect.MouseLeave += new MouseEventHandler(this.Rectangle_MouseLeave);
                    this.RectangleList[RowCount, i - 1] = rect;
                    Eleve_Matrice.Children.Add(rect);
                }
                RowCount++;
            }
        }

        /// <summary>
        /// Repaints every stored cell from DATA.MatriceClasse. It uses the first dimension's length
        /// for both indexes because RectangleList is square.
        /// </summary>
        private void ReassigneColor()
        {
            for (int i = 0; i < this.RectangleList.GetLength(0); i++)
            {
                for (int j = 0; j < this.RectangleList.GetLength(0); j++)
                {
                    this.RectangleList[i, j].Fill = new SolidColorBrush(ColorsMatrice[3 - DATA.MatriceClasse[i, j]]);
                }
            }
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // Empty strings open the dialog for a new pupil, and only an OK answer changes the
            // data.
            Ajout_Eleve ajout_Eleve = new Ajout_Eleve("", "", "");
            ajout_Eleve.ShowDialog();
            if (ajout_Eleve.Reponse == WindowBackCall.OK)
            {
                DATA.Add_EleveList(ajout_Eleve.Nom, ajout_Eleve.Prenom);
                GenerateListBox();
                Save(true);
            }
        }

        private void Del_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens without a selection.
            if (Eleves_List.SelectedItem == null) return;
            string message = "Supprimer l'élève " + ((ListBoxItem)Eleves_List.SelectedItem).Content.ToString() + " ?";
            MessageBoxResult result = MessageBox.Show(message, "Supprimer", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result == MessageBoxResult.Yes)
            {
                // Recherche du nom et prénom de l'élève.
                string eleve = ((ListBoxItem)Eleves_List.SelectedItem).Content.ToString();
                List<string> eleveList = DATA.Get_EleveList();
                // The pupil is found by rebuilding each entry's display text. If several entries
                // match, the last one wins; if none match, index stays 0.
                int index = 0;
                foreach (string e2 in eleveList)
                {
                    if (e2.Split('_')[0] + " " + e2.Split('_')[1] == eleve) index = eleveList.IndexOf(e2);
                }
                Console.WriteLine(eleve);
                DATA.Delete_EleveList(eleveList[index].Split('_')[0], eleveList[index].Split('_')[1]);    //Récupération du Nom et du Prénom de l'élève grâce aux informations de son ListBoxItem
                // After deletion the list and matrix are rebuilt and saved. No item stays
                // selected, so both buttons are disabled again.
                GenerateListBox();
                Save(true);
                Eleves_Del.IsEnabled = false;
                Eleves_Edi.IsEnabled = false;
            }
        }

        private void Edi_Click(object sender, RoutedEventArgs e)
        {
            Edit_Eleve();
        }

        private void Return_Click(object sender, RoutedEventArgs e)
        {
            Menu_Principale Menu = new Menu_Principale();
            // The new window becomes the application's main window before this one closes.
            Application.Current.MainWindow = Menu;
            this.Close();
            Menu.Show();
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            Generateur Generateur = new Generateur();
            Application.Current.MainWindow = Generateur;
            this.Close();
            Generateur.Show();
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            Save();
        }

        private void Eleves_List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This only enables the buttons; they are disabled again in Del_Click.
            if (Eleves_List.SelectedIndex >= 0 && Eleves_List.SelectedIndex < Eleves_List.Items.Count)
            {
                Eleves_Del.IsEnabled = true;
                Eleves_Edi.IsEnabled = true;
            }
        }

        private void Eleves_List_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Edit_Eleve();
        }

        private void Edit_Eleve()
        {
            // The list box index is used directly in DATA.Get_EleveList, which matches because
            // GenerateListBox adds items in that list's order.
            int index = Eleves_List.SelectedIndex;
            if (index == -1) return;

            List<string> eleveList = DATA.Get_EleveList();
            string name = eleveList[index];
            // The dialog receives the full Nom_Prenom key and its two parts.
            Ajout_Eleve editeur = new Ajout_Eleve(name, name.Split('_')[0], name.Split('_')[1]);
            editeur.ShowDialog();
            if (editeur.Reponse == WindowBackCall.OK)
            {
                // The first name is updated before the surname because both calls locate the pupil
                // by its current surname and first name.
                DATA.Set_ElevePrenomList(name.Split('_')[0], editeur.Prenom, name.Split('_')[1]);
                DATA.Set_EleveNomList(name.Split('_')[0], editeur.Nom, editeur.Prenom);
                Save(true);
                // The matrix is reloaded after saving, before the views are rebuilt from the
                // renamed list.
                DATA.LoadMatrice();
                GenerateListBox();
                eleveList = DATA.Get_EleveList();
                // The renamed pupil is reselected by its new Nom_Prenom key. IndexOf returns -1 if
                // the key is not found, which clears the selection.
                index = eleveList.IndexOf(editeur.Nom + "_" + editeur.Prenom);
                Eleves_List.SelectedIndex = index;
            }
        }

        /// <summary>
        /// A left click raises the pair's value by 1, up to 3: a value of 2 becomes 3, and 3 stays
        /// 3.
        /// </summary>
        private void Rectangle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Rectangle rectangle = (Rectangle)sender;

            int i = (int)rectangle.GetValue(Grid.ColumnProperty) - 1; // Index de la colonne
            int j = (int)rectangle.GetValue(Grid.RowProperty) - 1;    // Index de la ligne

            // Logique pour déterminer la nouvelle couleur lors d'un clic gauche
            DATA.MatriceClasse[i, j] = Math.Min(DATA.MatriceClasse[i, j] + 1, 3);
            // Copying to [j, i] keeps the matrix symmetric, and the mirrored rectangle is
            // repainted too. On the diagonal both are the same cell.
            DATA.MatriceClasse[j, i] = DATA.MatriceClasse[i, j];
            rectangle.Fill = new SolidColorBrush(ColorsMatrice[3 - DATA.MatriceClasse[i, j]]);
            RectangleList[j,i].Fill = new SolidColorBrush(ColorsMatrice[3 - DATA.MatriceClasse[j, i]]);

            // Every click is saved at once and updates the class date.
            Save(true);
        }

        /// <summary>
        /// A right click lowers the value by 1, down to -3: -2 becomes -3, and -3 stays -3.
        /// Mirroring and saving work as for the left click.
        /// </summary>
        private void Rectangle_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Rectangle rectangle = (Rectangle)sender;

            int i = (int)rectangle.GetValue(Grid.ColumnProperty) - 1; // Index de la colonne
            int j = (int)rectangle.GetValue(Grid.RowProperty) - 1;    // Index de la ligne

            // Logique pour déterminer la nouvelle couleur lors d'un clic droit
            DATA.MatriceClasse[i, j] = Math.Max(DATA.MatriceClasse[i, j]-1, -3);
            DATA.MatriceClasse[j, i] = DATA.MatriceClasse[i, j];
            rectangle.Fill = new SolidColorBrush(ColorsMatrice[3-DATA.MatriceClasse[i, j]]);
            RectangleList[j, i].Fill = new SolidColorBrush(ColorsMatrice[3 - DATA.MatriceClasse[j, i]]);

            Save(true);
        }

        private void Rectangle_MouseMove(object sender, MouseEventArgs e)
        {
            Rectangle rectangle = (Rectangle)sender;
            // The grid indexes are kept unshifted here because the headers sit in grid row 0 and
            // column 0.
            int i = (int)rectangle.GetValue(Grid.ColumnProperty);    // Index de la colonne
            int j = (int)rectangle.GetValue(Grid.RowProperty);    // Index de la ligne
            
            rectangle.Stroke = new SolidColorBrush(Colors.Black);
            // Picks the column header of this cell (row 0, column i) and its row header (row j,
            // column 0).
            IEnumerable<TextBlock> relatedTextBlocks = Eleve_Matrice.Children.OfType<TextBlock>()
                .Where(t => (int)t.GetValue(Grid.ColumnProperty) == i || (int)t.GetValue(Grid.RowProperty) == j);

            foreach (TextBlock textBlock in relatedTextBlocks)
            {
                textBlock.Background = new SolidColorBrush(Colors.Orange);
            }
        }

        private void Rectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            Rectangle rectangle = (Rectangle)sender;
            int i = (int)rectangle.GetValue(Grid.ColumnProperty);    // Index de la colonne
            int j = (int)rectangle.GetValue(Grid.RowProperty);    // Index de la ligne
            
            // Resets headers to their alternating colours: header k (grid row or column k) is
            // AliceBlue when k - 1 is even, as GenerateMatrix colours them.
            rectangle.Stroke = new SolidColorBrush(Colors.Transparent);
            IEnumerable<TextBlock> relatedTextBlocks = Eleve_Matrice.Children.OfType<TextBlock>()
                .Where(t => (int)t.GetValue(Grid.ColumnProperty) == i || (int)t.GetValue(Grid.RowProperty) == j);

            foreach (TextBlock textBlock in relatedTextBlocks)
            {
                // Every header has one of its two indexes at 0, so Math.Max gives its position.
                textBlock.Background = new SolidColorBrush((Math.Max((int)textBlock.GetValue(Grid.RowProperty), (int)textBlock.GetValue(Grid.ColumnProperty)) - 1) % 2 == 0 ? Colors.AliceBlue : Colors.White);
            }
        }

        /// <summary>
        /// Closing saves the matrix and data without changing the class date.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Save(false);
        }

        /// <summary>
        /// With SaveTime set, the class date is set to now before the matrix and data are saved.
        /// </summary>
        private void Save(bool SaveTime = true)
        {
            if (SaveTime) DATA.Set_ClassDateList(DATA.Classe_Selected, DateTime.Now);
            DATA.SaveMatrice();
            DATA.Save();
        }
    }
}
