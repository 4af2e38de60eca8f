/*
 * Drives a classroom seating window. Each room tab holds a grid of desks, `Classe_Table`, indexed
 * [column, row], with 1 for on and 0 for off. It also holds a grid of forced seats, `ForcePlace`,
 * where a value is a pupil index, -1 means unassigned and -2 means kept empty, plus a seating plan
 * built by greedy placement. Switching tabs saves the current room through `SaveData`, then
 * `LoadDataChangingWindow` reads the next room from DATA, rebuilds the desks with `Generate_Plan`
 * and writes names with `GenerateTextePlan`. The loaded flag is cleared around programmatic
 * changes to tabs, spinners and menu checks so that the change handlers skip their work. Printing
 * renders the desk area to a PNG in the temp folder and wraps it in a landscape PDF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.ComponentModel;

namespace Generateur_Plan_Classe
{

    public partial class Generateur : Window
    {
        /// <summary>
        /// Maps a dots-per-inch value to the pixel size of a landscape A4 page at that density, for
        /// example 842 x 595 at 72 and 1123 x 794 at 96. `GetImage` falls back to the 96 entry for
        /// any key not listed.
        /// </summary>
        private static Dictionary<int, Size> resolution = new Dictionary<int, Size>()
        {
            {72, new Size(842, 595)},
            {96, new Size(1123, 794)},
            {150, new Size(1754, 1240)},
            {300, new Size(3508, 2480)},
            {600, new Size(7016, 4960)},
            {720, new Size(8419, 5953)}

        };


        //Variables
        public String Classe_Name { get; set; }
        /// <summary>
        /// XAML text of the `TableTemplate` desk, taken once per room load. `Generate_Plan` parses
        /// it again for every cell to get an independent copy of the desk.
        /// </summary>
        public string tabletemplate;
        /// <summary>
        /// Desk grid indexed [column, row]. A cell holds 1 when a desk is in use and 0 when it is
        /// switched off. Placement only considers cells holding 1.
        /// </summary>
        public int[,] Classe_Table;
        /// <summary>
        /// Same shape as `Classe_Table`. A cell holds a pupil index that is pinned to that desk, -1
        /// when the desk is open to placement, or -2 when the desk must stay empty.
        /// </summary>
        public int[,] ForcePlace;


        //LastMenu
        private Viewbox LastSelected;

        //loaded
        private bool loaded=false;


        /// <summary>
        /// `InitializeComponent` must run first, because both calls below use named controls.
        /// `loaded` stays false until the end, so the spinner and tab handlers ignore the values
        /// set during start-up.
        /// </summary>
        public Generateur()
        {
            InitializeComponent();

            // Picks the first room as `Classe_Name`, which `LoadDataChangingWindow` then reads.
            RecreateTabControl();
            LoadDataChangingWindow();

            loaded = true;
        }


        /// <summary>
        /// Loads the room named by `Classe_Name` into the window. Callers clear `loaded`
        /// beforehand, so setting the two spinners below does not trigger the resize handlers,
        /// which would wipe the loaded grids.
        /// </summary>
        public void LoadDataChangingWindow()
        {
            Classe_Table = DATA.LoadTableData(Classe_Name);
            ForcePlace = DATA.LoadForceData(Classe_Name);
            // Event handlers are not kept by `XamlWriter`, which is why `Generate_Plan` wires them
            // again on each copy.
            tabletemplate = XamlWriter.Save(this.TableTemplate);

            Nom_Salle.Text = Classe_Name;

            // The plan data stores the sizes as text attributes. `int.Parse` throws if either
            // attribute is not an integer.
            Nbr_Rangée.Value = int.Parse(DATA.GetPlanData(Classe_Name).Attribute("Rangée").Value);
            Nbr_Colonne.Value = int.Parse(DATA.GetPlanData(Classe_Name).Attribute("Colonne").Value);

            Titre_Plan.Text = Classe_Name +" - "+ DATA._Classe_Selected;


            //Chargement
            int[,] _Plan = DATA.LoadPlanData(Classe_Name);

            // The grid must be built before the names are written, because `GenerateTextePlan`
            // looks up the desks that `Generate_Plan` adds to `Table_AreaTable`.
            Generate_Plan();
            GenerateTextePlan(_Plan);

        }
        /// <summary>
        /// Rebuilds one tab per room in the order returned by `Get_SalleList`, followed by a
        /// trailing "+" tab that `MainTabControl_SelectionChanged` treats as the request for a new
        /// room. Tab index i therefore matches list index i.
        /// </summary>
        private void RecreateTabControl()
        {
            var list = DATA.Get_SalleList();
            // The first room becomes the current one. A null entry becomes an empty name, while an
            // empty list makes `list[0]` throw.
            Classe_Name = list[0];
            if (Classe_Name == null) Classe_Name = "";

            //RemoveTabItems
            MainTabControl.Items.Clear();

            
            foreach (var item in list)
            {
                TabItem _Item = new TabItem() { Header = item };
                MainTabControl.Items.Add(_Item);
            }

            TabItem tabitem = new TabItem() { Header = "+" };
            MainTabControl.Items.Add(tabitem);
            // Setting this raises `SelectionChanged`. Callers clear `loaded` first so the handler
            // returns early.
            MainTabControl.SelectedIndex = 0;

            // The count includes the "+" tab, so deletion is only allowed while at least two rooms
            // exist.
            if (MainTabControl.Items.Count > 2) DeleteSalle.IsEnabled = true;
            else DeleteSalle.IsEnabled = false;
        }
        /// <summary>
        /// Clears the grid and fills it with one desk per cell. The column count comes from
        /// dimension 0 of `Classe_Table` and the row count from dimension 1, so a 5 x 3 table gives
        /// 5 columns, 3 rows and 15 desks.
        /// </summary>
        private void Generate_Plan()
        {
            Table_AreaTable.RowDefinitions.Clear();
            Table_AreaTable.ColumnDefinitions.Clear();
            Table_AreaTable.Children.Clear();

            //Generate_RowGride
            for (int Rangée = 0; Rangée < Classe_Table.GetLength(1); Rangée++)
            {
                Table_AreaTable.RowDefinitions.Add(new RowDefinition() { });
            }

            //Generate_ColumnGride
            for (int Colonne = 0; Colonne < Classe_Table.GetLength(0); Colonne++)
            {
                Table_AreaTable.ColumnDefinitions.Add(new ColumnDefinition() { });
            }

            //Generate_Table
            for (int _Colonne = 0; _Colonne < Classe_Table.GetLength(0); _Colonne++)
            {
                for (int _Rangée = 0; _Rangée < Classe_Table.GetLength(1); _Rangée++)
                {
                    StringReader stringReader = new StringReader(tabletemplate);
                    XmlReader xmlReader = XmlReader.Create(stringReader);
                    // Each parse yields a new `Viewbox`, because the same element instance cannot
                    // appear in the grid twice.
                    Viewbox viewbox = (Viewbox)XamlReader.Load(xmlReader);

                    viewbox.MouseLeftButtonUp += TableTemplate_MouseLeftButtonUp;
                    viewbox.MouseRightButtonDown += TableTemplate_MouseRightButtonUp;

                    viewbox.SetValue(Grid.ColumnProperty, _Colonne);
                    viewbox.SetValue(Grid.RowProperty, _Rangée);

                    // A switched-off desk hides its shapes but keeps its text blocks, so its label
                    // can still be set.
                    if (Classe_Table[_Colonne, _Rangée] == 0)
                        foreach (System.Windows.Shapes.Path path in ((viewbox.Child as Canvas).Children).OfType<System.Windows.Shapes.Path>())
                            path.Visibility = Visibility.Hidden;


                    Table_AreaTable.Children.Add(viewbox);
                }
            }


        }


        /// <summary>
        /// Writes the current room back to DATA: the forced seats, the spinner sizes and the desk
        /// grid, then persists everything with `DATA.Save`. The plan itself is stored separately by
        /// each `SetPlanMatrice` call. Passing false skips stamping the selected class with the
        /// current time.
        /// </summary>
        private void SaveData(bool UpdateTime = true)
        {
            if (UpdateTime) DATA.Set_ClassDateList(DATA.Classe_Selected, DateTime.Now);
            DATA.SetForceMatrice(Classe_Name,ForcePlace);
            DATA.GetPlanData(Classe_Name).Attribute("Rangée").Value = Nbr_Rangée.Value.Value.ToString();
            DATA.GetPlanData(Classe_Name).Attribute("Colonne").Value = Nbr_Colonne.Value.Value.ToString();

            DATA.SaveTableMatrice(Classe_Name,Classe_Table);

            DATA.Save();
        }


        //Regeneration algorithm
        private void Regenerate_PlanClasse()
        {

            //Générer la liste des élèves par ordre de sommes de place
            Dictionary<string, int> list = new Dictionary<string, int>();
            // Scores each pupil by the sum of their row in `DATA.MatriceClasse`. Row i is taken to
            // belong to the i-th name in the list, so both must keep the same order.
            var eleveslist = DATA.Get_EleveList();
            int i = 0;
            foreach (var eleve in eleveslist)
            {
                int value = 0;
                for (int j = 0; j < DATA.MatriceClasse.GetLength(1); j++)
                {
                    value += DATA.MatriceClasse[i, j];
                }
                list.Add(eleve, value);
                i++;
            }
            // Pupils with the lowest sums come first and so get first pick of the seats.
            list = list.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

            int rangée = Classe_Table.GetLength(0);
            int colonne = Classe_Table.GetLength(1);

            int[,] Newplace = new int[rangée, colonne];

            // Starts the new plan from the forced grid. A pinned pupil keeps their desk and goes
            // into `_booked` so they are not placed twice. A -2 cell stays at -2, which
            // `GetBestPosition` never treats as free.
            List<int> _booked = new List<int>();
            for (i = 0; i < ForcePlace.GetLength(0); i++)
            {
                for (int j = 0; j < ForcePlace.GetLength(1); j++)
                {
                    Newplace[i, j] = ForcePlace[i, j];
                    if (ForcePlace[i, j] >= 0) _booked.Add(ForcePlace[i, j]);
                }
            }


            // Places the remaining pupils one at a time. Each placement changes `Newplace`, so the
            // cost of every later pupil depends on who is already seated.
            while (list.Count > 0)
            {
                string Nom = list.First().Key;

                int index = eleveslist.IndexOf(Nom);

                if (!_booked.Contains(index))
                {
                    var _BestPosition = GetBestPosition(index, Newplace);
                    // With no free switched-on seat left, the pupil stays unseated.
                    if (_BestPosition.Key != -1)
                        Newplace[_BestPosition.Key, _BestPosition.Value] = (index);
                }
                list.Remove(Nom);
            }
            // The result is shown and stored as the room's plan, while `ForcePlace` itself is left
            // unchanged.
            GenerateTextePlan(Newplace);
            DATA.SetPlanMatrice(Classe_Name, Newplace);
            Console.WriteLine("Generation de Classe Terminé");
        }

        /// <summary>
        /// Returns the free, switched-on cell with the lowest cost. If no cell qualifies, (-1,-1) is
        /// returned.
        /// </summary>
        private KeyValuePair<int, int> GetBestPosition(int indexEleveToAdd, int[,] Plan)
        {
            // Scores every free, switched-on cell. For each seated pupil p it adds
            // `MatriceClasse[new, p]` times the distance to p, divided by `_MaxDist`. A positive
            // entry therefore makes seats near p cheaper, and a negative entry favours seats far
            // from p. Ties keep the first cell found in [i, j] order, because the comparison is
            // strict.
            int _Max_R = Classe_Table.GetLength(0);
            int _Max_C = Classe_Table.GetLength(1);
            // Diagonal of the grid, used to scale distances. For a 4 x 6 table it is sqrt(16 +
            // 36), about 7.21.
            double _MaxDist = Math.Sqrt(_Max_R * _Max_R + _Max_C * _Max_C);//Distance Maximal

            KeyValuePair<int, int> _Point = new KeyValuePair<int, int>(-1, -1);
            double Value = 9999999f;

            for (int i = 0; i < _Max_R; i++)
                for (int j = 0; j < _Max_C; j++)
                {
                    if (Classe_Table[i, j] == 0 || Plan[i, j] != -1) continue;


                    double v = 0;

                    for (int _i = 0; _i < _Max_R; _i++)
                        for (int _j = 0; _j < _Max_C; _j++)
                        {
                            if (Plan[_i, _j] >= 0)
                                v += (DATA.MatriceClasse[indexEleveToAdd, Plan[_i, _j]] * GetDistance(i, j, _i, _j)) / _MaxDist;
                        }


                    // Adds a pull towards the point (4 / 2, 6 * 2 / 3) = (2, 4) for a 4 x 6 table,
                    // so a seat nearer that point wins when the pupil terms are equal.
                    v += GetDistance(i, j, _Max_R / 2d, _Max_C * 2d / 3d) / _MaxDist;



                    if (v < Value)
                    {
                        _Point = new KeyValuePair<int, int>(i, j);
                        Value = v;
                    }
                }

            return _Point;
        }


        /// <summary>
        /// Euclidean distance with the squared difference of the second coordinate counted twice.
        /// From (0, 0) to (1, 1) it is sqrt(1 + 2), about 1.73, and to (0, 1) it is about 1.41.
        /// </summary>
        private double GetDistance(double x1, double y1, double x2, double y2)
        {
            return Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2) * 2);
        }

        /// <summary>
        /// Writes each pupil's name into the desk at the matching [column, row]. A cell holding -1
        /// or -2 gets an empty label. The plan must not be larger than the grid, because `First()`
        /// throws when no desk matches.
        /// </summary>
        private void GenerateTextePlan(int[,] Plan)
        {

            var _Column = Plan.GetLength(0);
            var _Row = Plan.GetLength(1);

            var eleves = DATA.Get_EleveList();
            var places = Table_AreaTable.Children.OfType<Viewbox>();

            for (int i = 0; i < _Column; i++)
                for (int j = 0; j < _Row; j++)
                {
                    var v = places.Where(_v => (int)_v.GetValue(Grid.ColumnProperty) == i && (int)_v.GetValue(Grid.RowProperty) == j);
                    // Any cell holding two desks breaks the one-desk-per-cell rule, so the method
                    // throws instead of guessing.
                    if (v.Count() > 1) throw new ArrayTypeMismatchException();
                    var canvas = v.First();

                    //Add ContextMenu

                    canvas.ContextMenu = (System.Windows.Controls.ContextMenu)this.Resources["ContextMenuBase"];
                    
                    //Set Text
                    foreach (TextBlock tb in ((canvas.Child as Canvas).Children).OfType<TextBlock>())
                    {
                        if (Plan[i, j] > -1)
                        {
                            var nom = eleves[Plan[i, j]];
                            // Names are stored as two parts joined by '_' and shown with a space.
                            // A name without '_' makes index 1 throw.
                            tb.Text = nom.Split('_')[0] + " " + nom.Split('_')[1];
                        }
                        else tb.Text = "";

                    }


                }

        }


        //Screenshot
        public static RenderTargetBitmap GetImage(UIElement view, int Quality = 96)
        {
            // Draws the element stretched to fill the chosen page size, so its aspect ratio
            // follows the page, not the element. The bitmap stays at 96 DPI and only the pixel
            // count grows with `Quality`.
            if (!resolution.ContainsKey(Quality)) Quality = 96;


            Size Res = resolution[Quality];

            if (Res.IsEmpty)
                return null;

            RenderTargetBitmap bmp = new RenderTargetBitmap((int)Res.Width, (int)Res.Height, 96d, 96d, PixelFormats.Pbgra32);

            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                dc.DrawRectangle(
                    new VisualBrush(view) { Stretch = Stretch.Fill },
                    null,
                    new Rect(0, 0, (int)Res.Width, (int)Res.Height)
                    );
                dc.Close();
            }
            bmp.Render(dv);
            return bmp;
        }
        public static void SaveAsPng(RenderTargetBitmap src, string targetFile)
        {
            // `File.Create` overwrites any existing file at the target path.
            var png = new PngBitmapEncoder();
            png.Frames.Add(BitmapFrame.Create(src));
            using (Stream stm = File.Create(targetFile))
            {
                png.Save(stm);
            }
        }
        /// <summary>
        /// Builds a landscape A4 document with margins of 25 left, 25 right, 30 top and 30 bottom.
        /// The image is scaled to fit inside the margins, which gives 792 x 535 points on an 842 x
        /// 595 page. The result is then opened with explorer.
        /// </summary>
        public static void createPdfFromImage(string imageFile, string pdfFile, string Title="")
        {
            using (MemoryStream PDFData = new MemoryStream())
            {
                Document document = new Document(iTextSharp.text.PageSize.A4.Rotate(), 25, 25, 30, 30);

                // Two writers are attached to the same document. One streams to the PDF file and
                // the other to the in-memory buffer, and only the second has full compression set.
                iTextSharp.text.pdf.PdfWriter.GetInstance(document, new FileStream(pdfFile, FileMode.Create));
                PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(document, PDFData);
                writer.SetFullCompression();
                document.Open();

                //add the image

                FileStream fs = new FileStream(imageFile, FileMode.Open);

                iTextSharp.text.Image imageinstance = iTextSharp.text.Image.GetInstance(fs);

                // The image is read into memory by `GetInstance`, so the file can be closed before
                // the page is laid out.
                fs.Close();

                float _Width = document.PageSize.Width - document.LeftMargin - document.RightMargin;
                float _Height = document.PageSize.Height - document.BottomMargin - document.TopMargin;

                imageinstance.ScaleToFit(_Width, _Height);

                document.Add(imageinstance);
                document.AddAuthor("Exemple Auteur");
                document.AddCreationDate();
                document.AddTitle(Title);

                document.Close();
                Process.Start("explorer.exe", pdfFile);
            }


        }


        //Buttons
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // Both outputs go to fixed names in the temp folder and replace the previous print
            // each time.
            string tempdir = System.IO.Path.GetTempPath() + "PDFFile.pdf";
            string filePath = System.IO.Path.GetTempPath() + "window.png";


            // The background is hidden during the capture so only the desks and labels are drawn,
            // then shown again afterwards.
            Fond.Visibility = Visibility.Hidden;

            //capture du Plan
            SaveAsPng(GetImage(this.Table_Area), filePath);
            createPdfFromImage(filePath, tempdir, Titre_Plan.Text);

            Fond.Visibility = Visibility.Visible;

            SaveData();

        }
        /// <summary>
        /// Resets every forced seat to -1, including cells kept empty with -2. It then shows and
        /// stores that grid as the plan, which clears all names. The forced grid reaches disk on
        /// the next `SaveData`.
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < ForcePlace.GetLength(0); i++)
                for (int j = 0; j < ForcePlace.GetLength(1); j++)
                    ForcePlace[i, j] = -1;
            GenerateTextePlan(ForcePlace);
            DATA.SetPlanMatrice(Classe_Name, ForcePlace);


        }
        private void Regen_Click(object sender, RoutedEventArgs e)
        {
            Regenerate_PlanClasse();
        }
        private void Return_Click(object sender, RoutedEventArgs e)
        {
            // The new window becomes the application's main window before this one closes.
            Liste_Eleve Window = new Liste_Eleve();
            Application.Current.MainWindow = Window;

            this.Close();
            Window.Show();
        }
        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            SaveData();
        }
        /// <summary>
        /// The deleted room's predecessor becomes current. Deleting index 2 selects index 1, and
        /// deleting index 0 selects the new index 0.
        /// </summary>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = System.Windows.MessageBox.Show("Supprimer la salle " + (MainTabControl.SelectedItem as TabItem).Header.ToString() + " ?",
                "Supprimer",
                System.Windows.MessageBoxButton.YesNo,
                System.Windows.MessageBoxImage.Warning
                );

            if (result == MessageBoxResult.Yes)
            {
                var List = DATA.Get_SalleList();
                int NextIndex = Math.Max(List.IndexOf(Classe_Name) - 1, 0);

                DATA.DelSalle(Classe_Name);

                // With `loaded` false, the selection changes made while rebuilding the tabs do not
                // save the deleted room or reload it.
                loaded = false;
                RecreateTabControl();

                List = DATA.Get_SalleList();
                Classe_Name = List[NextIndex];
                MainTabControl.SelectedIndex = NextIndex;

                LoadDataChangingWindow();
                loaded = true;

                SaveData();
            }

        }

        //TabControl Events
        private void Nom_Salle_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Renames on every keystroke while the text matches no existing room. It updates the
            // plan's "Nom" attribute, `Classe_Name`, the tab header and the title together. A
            // clashing text changes nothing here and is handled when focus leaves.
            string val = (sender as TextBox).Text;
            var list = DATA.Get_SalleList();
            if (!list.Contains(val))
            {
                DATA.GetPlanData(Classe_Name).Attribute("Nom").Value = val;
                Classe_Name = val;

                (MainTabControl.SelectedItem as TabItem).Header = val;
                Titre_Plan.Text = Classe_Name + " - " + DATA._Classe_Selected;
            }
        }
        private void Nom_Salle_LostFocus(object sender, RoutedEventArgs e)
        {
            string val = (sender as TextBox).Text;
            var list = DATA.Get_SalleList();
            // When focus leaves on a name already used by another room, the box is restored to
            // `Classe_Name`, the last accepted name.
            if (list.Contains(val) && val != Classe_Name)
            {
                string _message = "Ce nom de salle est déjà utilisé !";
                MessageBoxResult result = System.Windows.MessageBox.Show(_message,
                "Information", MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);

                (sender as TextBox).Text = Classe_Name;
            }
        }
        /// <summary>
        /// A new column count replaces both grids. Every desk is switched on and every seat becomes
        /// unassigned, so earlier toggles and pins are lost, and the empty plan is stored before
        /// the grid is rebuilt. The row count is kept from the old table.
        /// </summary>
        private void Nbr_Colonne_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!loaded) return;
            Classe_Table = new int[Nbr_Colonne.Value.Value, Classe_Table.GetLength(1)];
            ForcePlace = new int[Nbr_Colonne.Value.Value, Classe_Table.GetLength(1)];

            for (int i = 0; i < Classe_Table.GetLength(0); i++)
                for (int j = 0; j < Classe_Table.GetLength(1); j++)
                {
                    Classe_Table[i, j] = 1;
                    ForcePlace[i, j] = -1;
                }
            DATA.SetPlanMatrice(Classe_Name, ForcePlace);

            Generate_Plan();
        }
        /// <summary>
        /// Same as the column handler, but keeps the column count and takes the new row count from
        /// the spinner.
        /// </summary>
        private void Nbr_Rangée_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!loaded) return;
            Classe_Table = new int[Classe_Table.GetLength(0), Nbr_Rangée.Value.Value];
            ForcePlace = new int[Classe_Table.GetLength(0), Nbr_Rangée.Value.Value];

            for (int i = 0; i < Classe_Table.GetLength(0); i++)
                for (int j = 0; j < Classe_Table.GetLength(1); j++)
                {
                    Classe_Table[i, j] = 1;
                    ForcePlace[i, j] = -1;
                }
            DATA.SetPlanMatrice(Classe_Name, ForcePlace);

            Generate_Plan();
        }

        //Context Menu
        private void TableTemplate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Viewbox _sender = (sender as Viewbox);

            //index
            int Rangée = (int)_sender.GetValue(Grid.RowProperty);
            int Colonne = (int)_sender.GetValue(Grid.ColumnProperty);


            // Toggles between 1 (on) and 0 (off). The visibility of the shape is flipped to match;
            // the label stays shown, as Generate_Plan leaves it for a switched-off desk.
            Classe_Table[Colonne, Rangée] = (Classe_Table[Colonne, Rangée] + 1) % 2;


            foreach (System.Windows.Shapes.Path path in ((_sender.Child as Canvas).Children).OfType<System.Windows.Shapes.Path>())
            {
                path.Visibility = (path.IsVisible) ? Visibility.Hidden : Visibility.Visible;
            }
            foreach (TextBlock x in ((_sender.Child as Canvas).Children).OfType<TextBlock>())
            {
                x.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Remembers the clicked desk in `LastSelected` for the menu handlers below. `loaded` is
        /// cleared while the second menu item's check mark is set to show whether the cell is -2,
        /// so handlers that test `loaded` return early during that update.
        /// </summary>
        private void TableTemplate_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            LastSelected = (sender as Viewbox);
            //index
            int Rangée = (int)LastSelected.GetValue(Grid.RowProperty);
            int Colonne = (int)LastSelected.GetValue(Grid.ColumnProperty);

            System.Windows.Controls.ContextMenu cm = this.FindResource("ContextMenuBase") as System.Windows.Controls.ContextMenu;
            loaded = false;
            cm.PlacementTarget = LastSelected;
            if (ForcePlace[Colonne, Rangée] == -2) (cm.Items.GetItemAt(1) as MenuItem).IsChecked = true;
            if (ForcePlace[Colonne, Rangée] != -2) (cm.Items.GetItemAt(1) as MenuItem).IsChecked = false;

            cm.IsOpen = true;
            loaded = true;
        }

        /// <summary>
        /// Opens the pupil picker with the forced grid and the cell's current pupil. A -2 cell is
        /// passed as -1 through `Math.Max`. On OK the chosen index is pinned and the label redrawn.
        /// The forced grid is stored whether or not the dialog was accepted.
        /// </summary>
        private void MenuItem_Eleve(object sender, EventArgs e)
        {
            if (!loaded) return;
            //index
            int Rangée = (int)LastSelected.GetValue(Grid.RowProperty);
            int Colonne = (int)LastSelected.GetValue(Grid.ColumnProperty);

            //open menu
            Liste_Eleve_Table Message = new Liste_Eleve_Table(ForcePlace, Math.Max(ForcePlace[Colonne, Rangée], -1));
            Message.ShowDialog();

            if (Message.Reponse == WindowBackCall.OK)
            {
                ForcePlace[Colonne, Rangée] = Message.IndexChoisi;
                foreach (TextBlock tb in ((LastSelected.Child as Canvas).Children).OfType<TextBlock>())
                {
                    if (ForcePlace[Colonne, Rangée] > -1)
                    {
                        var nom = DATA.Get_EleveList()[ForcePlace[Colonne, Rangée]];
                        tb.Text = nom.Split('_')[0] + " " + nom.Split('_')[1];

                    }
                    else tb.Text = "";
                }

            }

            DATA.SetForceMatrice(Classe_Name, ForcePlace);



        }
        /// <summary>
        /// Marks the desk to stay empty (-2). The label is always cleared, because -2 never passes
        /// the &gt; -1 test.
        /// </summary>
        private void MenuItem_Libre(object sender, EventArgs e)
        {
            if (!loaded) return;


            //index
            int Rangée = (int)LastSelected.GetValue(Grid.RowProperty);
            int Colonne = (int)LastSelected.GetValue(Grid.ColumnProperty);


            ForcePlace[Colonne, Rangée] = -2;
            foreach (TextBlock tb in ((LastSelected.Child as Canvas).Children).OfType<TextBlock>())
            {
                if (ForcePlace[Colonne, Rangée] > -1)
                {
                    var nom = DATA.Get_EleveList()[ForcePlace[Colonne, Rangée]];
                    tb.Text = nom.Split('_')[0] + " " + nom.Split('_')[1];

                }
                else tb.Text = "";

            }

            DATA.SetForceMatrice(Classe_Name, ForcePlace);


        }
        /// <summary>
        /// Releases the desk back to placement (-1) and clears its label.
        /// </summary>
        private void MenuItem_Un(object sender, EventArgs e)
        {
            if (!loaded) return;


            //index
            int Rangée = (int)LastSelected.GetValue(Grid.RowProperty);
            int Colonne = (int)LastSelected.GetValue(Grid.ColumnProperty);


            ForcePlace[Colonne, Rangée] = -1;
            foreach (TextBlock tb in ((LastSelected.Child as Canvas).Children).OfType<TextBlock>())
            {
                if (ForcePlace[Colonne, Rangée] > -1)
                {
                    var nom = DATA.Get_EleveList()[ForcePlace[Colonne, Rangée]];
                    tb.Text = nom.Split('_')[0] + " " + nom.Split('_')[1];

                }
                else tb.Text = "";

            }

            DATA.SetForceMatrice(Classe_Name, ForcePlace);


        }


        /// <summary>
        /// Saves the room being left before `Classe_Name` changes. The last tab is "+", which
        /// creates a room named "NewSalle n" with the lowest unused n: if "NewSalle 0" and
        /// "NewSalle 1" exist, it adds "NewSalle 2". Any other tab loads the room at the same index
        /// in `Get_SalleList`.
        /// </summary>
        private void MainTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //attention boucle infinie
            if (!loaded) return;
            SaveData();

            var m = (sender as TabControl);
            if (m.SelectedIndex == m.Items.Count - 1)
            {
                var List = DATA.Get_SalleList();

                int i = 0;
                while(List.Contains("NewSalle " + i.ToString()))i++;

                DATA.AddSalle("NewSalle " + i.ToString());
                SaveData();

                loaded = false;
                RecreateTabControl();
                Classe_Name = "NewSalle " + i.ToString();

                //Go to the last one
                m.SelectedIndex = m.Items.Count - 2;

                LoadDataChangingWindow();

                Nom_Salle.Focus();

                loaded = true;
            }
            else
            {
                
                loaded = false;
                var List = DATA.Get_SalleList();
                Classe_Name = List[m.SelectedIndex];
                LoadDataChangingWindow();
                Nom_Salle.Focus();
                loaded = true;
            }
        }

        /// <summary>
        /// Saves on close without updating the class date.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            SaveData(false);
        }
    }
}
