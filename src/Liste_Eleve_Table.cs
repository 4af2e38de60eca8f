/*
 * Dialog that lets the user pick one pupil, or none, for one place in a 2D array of assignments.
 * The constructor collects the pupil indexes already used in that array. RefreshList then fills a
 * combo box whose entry 0 is "(Aucun)" and whose entry i + 1 is pupil i, disabling pupils already
 * used. OK stores the chosen pupil index, -1 for none, and Reponse tells the caller whether OK was
 * pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Generateur_Plan_Classe
{
    /// <summary>
    /// Logique d'interaction pour Liste_Eleve_Table.xaml
    /// </summary>
    public partial class Liste_Eleve_Table : Window
    {
        private List<int> TableOccupe = new List<int>();
        public int IndexChoisi = -1;
        public WindowBackCall Reponse = WindowBackCall.Cancel;

        public Liste_Eleve_Table(int[,] _TableOccupe, int indexbase = -1)
        {
            InitializeComponent();
            TableOccupe.Clear();
            for (int i = 0; i < _TableOccupe.GetLength(0); i++)
            {
                for (int j = 0; j < _TableOccupe.GetLength(1); j++)
                {
                    // Negative entries are skipped, and every other value is taken as an occupied
                    // pupil index.
                    if (_TableOccupe[i, j] >= 0) TableOccupe.Add(_TableOccupe[i, j]);
                }
            }
            RefreshList(indexbase);
        }

        private void RefreshList(int indexbase)
        {
            Liste_Eleve.Items.Clear();
            ComboBoxItem Default = new ComboBoxItem { Content = "(Aucun)" };
            Liste_Eleve.Items.Add(Default);

            List<string> EleveList = DATA.Get_EleveList();
            for (int i = 0; i < EleveList.Count; i++)
            {
                string eleve = EleveList[i];
                string names = eleve.Split('_')[0] + " " + eleve.Split('_')[1];
                ComboBoxItem eleveitem = new ComboBoxItem
                {
                    Content = names
                };
                // The pupil passed as indexbase stays selectable, so the current choice can be
                // kept.
                if (TableOccupe.Contains(i) && i != indexbase) eleveitem.IsEnabled = false;
                Liste_Eleve.Items.Add(eleveitem);
            }
            // With indexbase -1, this selects "(Aucun)".
            Liste_Eleve.SelectedIndex = indexbase + 1;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Undoes the +1 offset: entry 0 gives -1, and entry 3 gives pupil 2.
            IndexChoisi = Liste_Eleve.SelectedIndex - 1;
            Reponse = WindowBackCall.OK;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Reponse = WindowBackCall.Cancel;
            Close();
        }
    }
}
