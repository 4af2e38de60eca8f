using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;

namespace Generateur_Plan_Classe
{
    /// <summary>
    /// Static store for the whole application. xmlDocument holds every class, Classe_Data points at
    /// the selected one, and MatriceClasse holds the affinity matrix of that class in memory.
    /// </summary>
    public static class DATA
    {
        public static string Version = "1.5";
        public static string Year = "2018";
        public static bool Debug = false;
        public static string DataBase = "PlandeClasse_DataBase.xml";
        public static XElement Classe_Data = new XElement("Base");
        /// <summary>
        /// Indexed [pupil, pupil] in the same order as the Eleve elements of the selected class.
        /// Pupils are added or removed in the XML and here together so both keep the same order.
        /// </summary>
        static public int[,] MatriceClasse = new int[1, 1];

        public static string _Classe_Selected = "";
        /// <summary>
        /// Setting the name also re-points Classe_Data. If no class has that name, Classe_Data
        /// becomes null.
        /// </summary>
        public static string Classe_Selected
        {
            get
            {
                return _Classe_Selected;
            }
            set
            {
                _Classe_Selected = value;
                // The lookup uses the first class whose Nom matches, so when two classes share a
                // name only the first one can be selected.
                Classe_Data = xmlDocument.Descendants("Classe").FirstOrDefault(el => el.Attribute("Nom") != null && el.Attribute("Nom").Value == _Classe_Selected);
            }
        }

        public static XElement xmlDocument = new XElement("DATA", new XAttribute("Version", Version));

        /// <summary>
        /// Load XML file from DataBase path
        /// </summary>
        public static void Load()
        {
            // Only a missing file is replaced by a new one. Any other failure, whether reading,
            // upgrading or saving, is shown and goes up to the caller, and the file stays as it is.
            try
            {
                // Create and load xml document
                xmlDocument = XElement.Load(DataBase);

                if (Debug)
                    MessageBox.Show("Data Loaded from XML file '" + DataBase + "'!");

                // Each ReadapteData call moves the file forward by one step (1.0 to 1.1 to 1.2 to
                // 1.5). The loop repeats until the stored version equals Version, so a 1.0 file
                // passes through every step in order.
                while(xmlDocument.Attribute("Version").Value != Version)
                    ReadapteData(xmlDocument.Attribute("Version").Value);
                // Save right away so the upgraded format is written to disk before any edit.
                Save();

            }
            catch (System.IO.FileNotFoundException)
            {
                MessageBox.Show("Fichier PlandeClasse_DataBase.xml non trouvé, un nouveau a été généré!", "Information", MessageBoxButton.OK, MessageBoxImage.Information);

                // Save document
                xmlDocument.Save(DataBase);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Le fichier " + DataBase + " n'a pas pu être chargé : " + ex.Message, "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
                throw;
            }
        }

        public static void Save()
        {
             xmlDocument.Save(DataBase);
        }

        /// <summary>
        /// Applies one upgrade step, based on the version the file had before the call. Because
        /// every branch tests oldVersion, only one branch runs per call; a version that no branch
        /// knows, such as one written by a newer release, throws.
        /// </summary>
        public static void ReadapteData(string oldVersion)
        {
            if(oldVersion=="1.0")
            {
                // Version 1.0 plans had no forced-seat attribute. Each plan gets an empty
                // PlacesForcées, which LoadForceData reads as "no seat forced".
                foreach (XElement child in xmlDocument.Elements()) //Classe
                {
                    foreach (XElement child2 in child.Element("Plans").Elements()) //Plan
                    {
                        child2.SetAttributeValue("PlacesForcées", "");
                    }
                }

                xmlDocument.Attribute("Version").Value = "1.1";
            }

            if (oldVersion == "1.1")
            {
                // From 1.2 onward, pupils are stored in sorted order. Sorting here reorders the
                // affinity matrix along with the pupils.
                SortEleveList();
                xmlDocument.Attribute("Version").Value = "1.2";
            } 

            // These versions need no change to the data, only the new version number.
            if(oldVersion == "1.2" || oldVersion == "1.3" || oldVersion == "1.4")
            {
                xmlDocument.Attribute("Version").Value = "1.5";
            }

            if (xmlDocument.Attribute("Version").Value == oldVersion)
                throw new NotSupportedException("Version " + oldVersion + " non prise en charge");
        }

        /// <summary>
        /// Sorts the pupils of every class by their "Nom_Prenom" key. The stored matrix is permuted
        /// with them, so every score stays attached to the same pair of pupils.
        /// </summary>
        public static void SortEleveList()
        {
            foreach(XElement classe in xmlDocument.Elements())
            {
                XElement Liste = classe.Element("Liste").Element("Eleves");
                List<XElement> Eleves = Liste.Elements().ToList();
                List<string> ElevesNames = new List<string>(); 
                foreach (XElement eleve in Eleves)
                {
                    ElevesNames.Add(eleve.Attribute("Nom").Value + "_" + eleve.Attribute("Prenom").Value);
                }

                int[,] OldMatrice = LoadMatriceFromXElement(classe);
                int Elevescount = OldMatrice.GetLength(0);

                // A class with an empty matrix (no pupils yet) has nothing to sort; the next class
                // is sorted all the same.
                if (Elevescount == 0 || OldMatrice.GetLength(1) == 0)
                    continue;

                // Scores are re-keyed by pupil name before sorting. After the sort, each cell can
                // be looked up by name instead of by its old index.
                Dictionary<string, Dictionary<string, int>> BuildMatrice = new Dictionary<string, Dictionary<string, int>>();
                for (int i = 0; i < Elevescount; i++)
                {
                    BuildMatrice.Add(ElevesNames[i], new Dictionary<string, int>());
                    for (int j = 0; j < Elevescount; j++)
                    {
                        // This indexes ElevesNames with the matrix size, so the matrix must have
                        // exactly as many rows as the class has pupils.
                        BuildMatrice[ElevesNames[i]].Add(ElevesNames[j], OldMatrice[i, j]);
                    }
                }

                // The sort uses the combined "Nom_Prenom" string, so pupils are ordered by surname
                // first and by first name when surnames are equal.
                List<string> OldNames = new List<string>(ElevesNames);
                ElevesNames.Sort();
                // Each pupil's seats and pins go to the place of its name in the sorted list.
                RenumeroteEleves(classe, OldNames.Select(nom => ElevesNames.IndexOf(nom)).ToArray());
                // Example: names [B, A] with old matrix [[0,3],[5,0]]. After the sort the order is
                // [A, B] and the new matrix is [[0,5],[3,0]].
                OldMatrice = new int[Elevescount, Elevescount];
                for (int i = 0; i < Elevescount; i++)
                    for (int j = 0; j < Elevescount; j++)
                        OldMatrice[i, j] = BuildMatrice[ElevesNames[i]][ElevesNames[j]];

                // Same text format as SaveMatrice: rows are separated by '#' and cells by ','. For
                // example, [[0,1],[2,0]] is written as "0,1#2,0".
                string newmatricexml = "";
                for (int i = 0; i < OldMatrice.GetLength(0); i++)
                {
                    if (i != 0)
                        newmatricexml += "#";

                    for (int j = 0; j < OldMatrice.GetLength(0); j++)
                    {
                        if (j != 0)
                            newmatricexml += ",";

                        newmatricexml += OldMatrice[i, j].ToString();
                    }
                }

                // The pupil elements are rebuilt from the sorted keys. The part before '_' becomes
                // Nom and the part after it becomes Prenom.
                Liste.RemoveNodes();
                foreach(string Eleve in ElevesNames)
                    Liste.Add(new XElement("Eleve", new XAttribute("Nom", Eleve.Split('_')[0]), new XAttribute("Prenom", Eleve.Split('_')[1])));

                classe.Element("Liste").Attribute("Matrice").Value = newmatricexml;
            }
        }

        /// <summary>
        /// Re-points the pupil indexes that the Places and PlacesForcées of every Plan of a class
        /// hold: NouvelIndex[old] is the new index, -1 for a removed pupil. Free seats (-1), seats
        /// kept free (-2) and empty attributes stay as they are; an index that names no pupil
        /// becomes -1.
        /// </summary>
        private static void RenumeroteEleves(XElement classe, int[] NouvelIndex)
        {
            foreach (XElement plan in classe.Element("Plans").Elements())
            {
                foreach (XAttribute places in new[] { plan.Attribute("Places"), plan.Attribute("PlacesForcées") })
                {
                    if (places.Value == "")
                        continue;

                    // Same text format as SetPlanMatrice: rows separated by '#', cells by ','.
                    string[] lignes = places.Value.Split('#');
                    for (int i = 0; i < lignes.Length; i++)
                    {
                        string[] cellules = lignes[i].Split(',');
                        for (int j = 0; j < cellules.Length; j++)
                        {
                            int eleve = Int32.Parse(cellules[j]);
                            if (eleve >= 0)
                                cellules[j] = (eleve < NouvelIndex.Length ? NouvelIndex[eleve] : -1).ToString();
                        }
                        lignes[i] = string.Join(",", cellules);
                    }
                    places.Value = string.Join("#", lignes);
                }
            }
        }

        /// <summary>
        /// Create a classe
        /// </summary>
        /// <param name="Name">Name of the classe</param>
        public static void Add_Class(string Name)
        {

            // A new class starts with no pupils, an empty matrix and one default plan named
            // "Salle0".
            XElement Classe = new XElement("Classe",
                                new XAttribute("Nom", Name),
                                new XAttribute("Date", DateTime.Now),
                                NewClasse(),
                                new XElement("Plans", NewPlanClasse("Salle0"))
                            );

            xmlDocument.Add(Classe);
        }

        //Create new classe
        private static XElement NewClasse()
        {
            return new XElement("Liste",
                                   new XAttribute("Matrice", ""),
                                   new XElement("Eleves"));
        }

        //Create new Plan
        private static XElement NewPlanClasse(string name = "Salle0")
        {
            // The default room is 7 columns by 5 rows. Empty Places, PlacesForcées and Tables make
            // the loaders build default grids of that size.
            return new XElement("Plan",
                                   new XAttribute("Nom", name),
                                   new XAttribute("Colonne", "7"),
                                   new XAttribute("Rangée", "5"),
                                   new XAttribute("Places", ""),
                                   new XAttribute("PlacesForcées", ""),
                                   new XAttribute("Tables", "")
                );
        }

        /// <summary>
        /// Return a class name list from xml database
        /// </summary>
        /// <returns>List string of the class name list</returns>
        public static List<string> Get_ClassList()
        {
            // A list of (date, name) pairs, so two classes may have the same Date value.
            List<KeyValuePair<DateTime, string>> dictionnary = new List<KeyValuePair<DateTime, string>>();
            List<string> ListeClasse = new List<string>();
            List<XElement> Classes = xmlDocument.Elements().ToList();
            foreach (XElement Classe in Classes)
                dictionnary.Add(new KeyValuePair<DateTime, string>(Convert.ToDateTime(Classe.Attribute("Date").Value), Classe.Attribute("Nom").Value));

            List<KeyValuePair<DateTime, string>> pairs = dictionnary.ToList();
            // Newest class first, since pair2 is compared against pair1.
            pairs.Sort((pair1, pair2) => pair2.Key.CompareTo(pair1.Key));

            foreach (var pair in pairs)
                ListeClasse.Add(pair.Value);

            return ListeClasse;
        }

        /// <summary>
        /// Return a date from a specific class name
        /// </summary>
        /// <param name="Name">Class name</param>
        /// <returns>Date of the class</returns>
        public static DateTime Get_ClassDateList(string Name)
        {
            XElement Classe = xmlDocument.Descendants("Classe").FirstOrDefault(el => el.Attribute("Nom") != null && el.Attribute("Nom").Value == Name);
            if (Classe != null)
            {
                return DateTime.Parse(Classe.Attribute("Date").Value);
            }
            return DateTime.MinValue;
        }


        /// <summary>
        /// Return nbr of plan from a specific class name
        /// </summary>
        /// <param name="Name">Class name</param>
        /// <returns>Int of nombre of plan of the saved class</returns>
        public static int Get_ClassNbrList(string Name)
        {
            XElement Classe = xmlDocument.Descendants("Classe").FirstOrDefault(el => el.Attribute("Nom") != null && el.Attribute("Nom").Value == Name);
            if(Classe != null)
            {
                return Classe.Element("Plans").Elements().Count();
            }
            return 0;
        }

        /// <summary>
        /// Change a specific class name to a new name
        /// </summary>
        /// <param name="OldName">Current name</param>
        /// <param name="NewName">New name</param>
        public static void Set_ClassNameList(string OldName, string NewName)
        {
            XElement Classe = xmlDocument.Descendants("Classe").FirstOrDefault(el => el.Attribute("Nom") != null && el.Attribute("Nom").Value == OldName);
            if (Classe != null)
            {
                Classe.Attribute("Nom").Value = NewName;
            }
        }

        /// <summary>
        /// Change a specific class date to a new date
        /// </summary>
        /// <param name="Name">Class name</param>
        /// <param name="NewDate">New date</param>
        public static void Set_ClassDateList(string Name, DateTime NewDate)
        {
            Set_ClassDateList(Name, NewDate.ToString());
        }

        /// <summary>
        /// Change a specific class date to a new date
        /// </summary>
        /// <param name="Name">Class name</param>
        /// <param name="NewDate">New date in string</param>
        public static void Set_ClassDateList(string Name, string NewDate)
        {
            XElement Classe = xmlDocument.Descendants("Classe").FirstOrDefault(el => el.Attribute("Nom") != null && el.Attribute("Nom").Value == Name);
            if (Classe != null)
            {
                Classe.Attribute("Date").Value = NewDate;
            }
        }

        /// <summary>
        /// Detele a specific class
        /// </summary>
        /// <param name="Name">Class name</param>
        public static void Delete_ClassList(string Name)
        {
            // Removes every class with this name, not just the first one. This line expects every
            // child to have a Nom attribute.
            List<XElement> Classes = xmlDocument.Elements().Where(el => el.Attribute("Nom").Value == Name).ToList();

            foreach (XElement Classe in Classes)
                Classe.Remove();
        }

        /// <summary>
        /// Add a student
        /// </summary>
        /// <param name="Name">Student name</param>
        /// <param name="Prenom">Student firstname</param>
        public static void Add_EleveList(string Name = "", string Prenom = "")
        {
            // Works on the selected class, so Classe_Selected must be set before this call.
            XElement Liste = Get_ClasseXelement().Element("Eleves");

            // Get the id for the new one
            List<string> Eleves_List = Get_EleveList();
            Eleves_List.Add(Name + "_" + Prenom);
            Eleves_List.Sort();
            // id is the place the new pupil takes in the sorted list. The XML element and the new
            // matrix row and column both go in at this index.
            int id = Eleves_List.IndexOf(Name + "_" + Prenom);
            // Seats and pins at or after id now name the next pupil, so they move up by one.
            RenumeroteEleves(Classe_Data, Enumerable.Range(0, Eleves_List.Count - 1).Select(i => i < id ? i : i + 1).ToArray());

            XElement newEleve = new XElement("Eleve",
                new XAttribute("Nom", Name),
                new XAttribute("Prenom", Prenom)
                );

            // Inserting before the pupil now at id keeps the XML sorted. The last position has no
            // element to insert before, so the new pupil is appended instead.
            if(id != Eleves_List.Count - 1)
            {
                var Eleves = Liste.Elements("Eleve").ToList();
                Eleves[id].AddBeforeSelf(newEleve);
            }
            else
            {
                Liste.Add(newEleve);
            }

            // Modify the matrice by adding one line and column to the array, by putting 0 everywhere
            int NewSize = Eleves_List.Count();
            // The matrix only grows when its size differs from the new pupil count.
            if (NewSize != MatriceClasse.GetLength(0))
            {
                int[,] NewMatriceClasse = new int[NewSize, NewSize];
                for (int i = 0; i < NewSize; i++)
                {
                    for (int j = 0; j < NewSize; j++)
                    {
                        // The new pupil's row and column start at 0. Other cells shift down and
                        // right by one when they come after id. Example: 3 pupils with id 1. Old
                        // [0,0] stays at [0,0], old [1,2] moves to [2,3], and row 1 and column 1
                        // are zero.
                        if (i == id || j == id)
                            NewMatriceClasse[i, j] = 0;

                        else if (j > id)
                        {
                            if (i > id)
                                NewMatriceClasse[i, j] = MatriceClasse[i - 1, j - 1];
                            else if (i < id)
                                NewMatriceClasse[i, j] = MatriceClasse[i, j - 1];
                        }

                        else if (j < id)
                        {
                            if (i > id)
                                NewMatriceClasse[i, j] = MatriceClasse[i - 1, j];
                            else if (i < id)
                                NewMatriceClasse[i, j] = MatriceClasse[i, j];
                        }
                    }
                }

                MatriceClasse = NewMatriceClasse;
            }
        }

        /// <summary>
        /// Get the xml element corresponding to the actual class
        /// </summary>
        /// <returns></returns>
        private static XElement Get_ClasseXelement()
        {
            return Classe_Data.Element("Liste");
        }

        /// <summary>
        /// Get the eleve list as string array
        /// </summary>
        /// <returns></returns>
        public static List<string> Get_EleveList()
        {
            XElement Liste = Get_ClasseXelement().Element("Eleves");
            List<XElement> Eleves = Liste.Elements().ToList();
            List<string> Eleves_List = new List<string>();
            foreach (XElement eleve in Eleves)
            {
                Eleves_List.Add(eleve.Attribute("Nom").Value + "_" + eleve.Attribute("Prenom").Value);
            }

            return Eleves_List;
        }

        /// <summary>
        /// Modify the name of a student
        /// </summary>
        /// <param name="OldName">Old student name</param>
        /// <param name="NewName">New student name</param>
        /// <param name="Prenom">Student firstname</param>
        public static void Set_EleveNomList(string OldName, string NewName, string Prenom)
        {
            XElement Classe = Get_ClasseXelement().Descendants("Eleve").FirstOrDefault(el => el.Attribute("Nom") != null && el.Attribute("Nom").Value == OldName && el.Attribute("Prenom").Value == Prenom);
            if (Classe != null)
            {
                Classe.Attribute("Nom").Value = NewName;
            }
            // A rename can change alphabetical order, so every class is sorted again together with
            // its matrix: the matrix in memory is stored first and loaded back in the new order.
            SaveMatrice();
            SortEleveList();
            LoadMatrice();
        }

        /// <summary>
        /// Modify the firstname of a student
        /// </summary>
        /// <param name="Name">Student name</param>
        /// <param name="NewPrenom">Student new firstname</param>
        /// <param name="OldPrenom">Student current firstname</param>
        public static void Set_ElevePrenomList(string Name, string NewPrenom, string OldPrenom)
        {
            // The pupil is found by surname and first name, since pupils may share a surname.
            XElement Classe = Get_ClasseXelement().Descendants("Eleve").FirstOrDefault(el => el.Attribute("Nom") != null && el.Attribute("Nom").Value == Name && el.Attribute("Prenom").Value == OldPrenom);
            if (Classe != null)
            {
                Classe.Attribute("Prenom").Value = NewPrenom;
            }
            SaveMatrice();
            SortEleveList();
            LoadMatrice();
        }

        /// <summary>
        /// Delete a student from the class
        /// </summary>
        /// <param name="Name">Name of the student</param>
        /// <param name="Prenom">Firstname of the student</param>
        public static void Delete_EleveList(string Name, string Prenom)
        {
            //Get XElement
            IEnumerable<XElement> listColl = Get_ClasseXelement().Element("Eleves").Elements().Where(el => el.Attribute("Nom").Value == Name && el.Attribute("Prenom").Value == Prenom);
            List<XElement> Eleves = listColl.ToList();

            // If no pupil matches, id stays at the matrix size and the matrix is left unchanged
            // below. When several pupils match, only the index of the last one removed is kept.
            int id = MatriceClasse.GetLength(0);
            foreach (XElement Eleve in Eleves)
            {
                // The index is taken before the removal, so it is the removed pupil's former
                // position.
                id = Get_ClasseXelement().Element("Eleves").Elements().ToList().IndexOf(Eleve);
                // The removed pupil's seats and pins become free; those after it move down by one.
                RenumeroteEleves(Classe_Data, Enumerable.Range(0, Get_ClasseXelement().Element("Eleves").Elements().Count()).Select(i => i < id ? i : i == id ? -1 : i - 1).ToArray());
                Eleve.Remove();
            }

            // Modify the matrice by deleting one line and column to the array
            List<string> Eleves_List = Get_EleveList();
            int NewSize = Eleves_List.Count();
            if (NewSize != MatriceClasse.GetLength(0))
            {
                int[,] NewMatriceClasse = new int[NewSize, NewSize];
                for (int i = 0; i < NewSize; i++)
                {
                    for (int j = 0; j < NewSize; j++)
                    {
                        // Cells at or after id take their value from one step further along, which
                        // closes the gap. Example: 4 pupils with id 1. The new [1,1] comes from
                        // old [2,2], and the new [0,2] comes from old [0,3].
                        if (j >= id)
                        {
                            if (i >= id) NewMatriceClasse[i, j]= MatriceClasse[i + 1, j + 1];
                            else NewMatriceClasse[i, j] = MatriceClasse[i, j + 1];
                        }
                        else
                        {
                            if (i >= id) NewMatriceClasse[i, j] = MatriceClasse[i + 1, j];
                            else NewMatriceClasse[i, j] = MatriceClasse[i, j];
                        }
                    }
                }

                MatriceClasse = NewMatriceClasse;
            }
        }

        /// <summary>
        /// Orders pupils by Nom alone, whereas SortEleveList orders by "Nom_Prenom".
        /// </summary>
        private static void SortEleve()
        {
            // Sort the eleve list in alphabetical order
            var newSorteElevesBalise = Get_ClasseXelement().Element("Eleves")
                .Elements("Eleve")
                .OrderBy(a => a.Attribute("Nom").Value)
                .ToArray();

            // ToArray above already copied the elements, so removing them from the XML does not
            // empty the sorted array.
            Get_ClasseXelement().Element("Eleves").Elements().Remove();
            Get_ClasseXelement().Element("Eleves").Add(newSorteElevesBalise);
        }

        /// <summary>
        /// Load the matrice from XElement
        /// </summary>
        /// <param name="classe">XElement of the class to load</param>
        /// <returns></returns>
        public static int[,] LoadMatriceFromXElement(XElement classe)
        {
            string matrice = classe.Element("Liste").Attribute("Matrice").Value;
            // An empty attribute means a class with no matrix yet. The result has size 0 by 0.
            if (matrice == "")
                return (new int[0, 0]);

            string[] Nbr_ligne = matrice.Split('#');
            // The matrix is assumed to be square: the number of rows also sets the number of
            // columns.
            int[,] BaseMatrice = new int[Nbr_ligne.Length, Nbr_ligne.Length];
            int i = 0, j = 0;

            foreach (string ligne in Nbr_ligne)
            {
                string[] Nbr_Col = ligne.Split(',');
                j = 0;
                foreach (string colonne in Nbr_Col)
                {
                    BaseMatrice[i, j] = Int32.Parse(colonne);
                    j++;
                }

                i++;
            }

            return BaseMatrice;
        }

        /// <summary>
        /// Load the matrice from the XML
        /// </summary>
        public static void LoadMatrice()
        {
            string matrice = Classe_Data.Element("Liste").Attribute("Matrice").Value;
            // A class with no stored matrix gets an all-zero one, sized to its pupils and written
            // back at once.
            if(matrice == "")
            {
                RecreaMatrice();
                SaveMatrice();
                return;
            }

            List<string> Eleves = Get_EleveList();
            string[] Nbr_ligne = matrice.Split('#');
            // The matrix must have one row per pupil, otherwise loading fails instead of pairing
            // scores with the wrong pupils.
            if (Nbr_ligne.Length != Eleves.Count)
                throw new System.RankException("La taille de la matrice ne correspond pas au nombre d'élèves !");

            MatriceClasse = new int[Nbr_ligne.Length, Nbr_ligne.Length];
            int i = 0, j = 0;

            foreach (string ligne in Nbr_ligne)
            {
                string[] Nbr_Col = ligne.Split(',');
                j = 0;
                foreach (string colonne in Nbr_Col)
                {
                    MatriceClasse[i, j] = Int32.Parse(colonne);
                    j++;
                }

                i++;
            }
        }

        /// <summary>
        /// Reset the matrix to zeros for the current student list
        /// </summary>
        public static void RecreaMatrice()
        {
            List<string> Eleves = Get_EleveList();
            MatriceClasse = new int[Eleves.Count, Eleves.Count];

            for(int i = 0; i < Eleves.Count; i++)
            {
                for(int j = 0; j < Eleves.Count; j++)
                {
                    MatriceClasse[i, j] = 0;
                }
            }
        }

        /// <summary>
        /// Save the matrix to the XML database
        /// </summary>
        public static void SaveMatrice()
        {
            string newmatricexml = "";
            for (int i = 0; i < MatriceClasse.GetLength(0); i++)
            {
                if (i != 0)
                    newmatricexml += "#";

                // Only the row count is used, because the matrix is square.
                for (int j = 0; j < MatriceClasse.GetLength(0); j++)
                {
                    if (j != 0)
                        newmatricexml += ",";

                    newmatricexml += MatriceClasse[i, j].ToString();
                }
            }

            Classe_Data.Element("Liste").Attribute("Matrice").Value = newmatricexml;
        }

        /// <summary>
        /// Delete a person from the matrice
        /// </summary>
        /// <param name="Position">Position in the matrix</param>
        public static void DelMatriceMember(int Position)
        {
            // Modify the matrice by deleting it
            int taille = MatriceClasse.GetLength(0) - 1;
            int[,] NouvelleMatrice = new int[taille, taille];
            int i = 0;
            int j = 0;

            for (int ligne = 0; ligne < MatriceClasse.GetLength(0); ligne++)
            {
                if (ligne == Position)
                    continue;

                if (ligne > Position)
                    i = -1;

                if (ligne < Position)
                    i = 0;

                for (int colonne = 0; colonne < MatriceClasse.GetLength(0); colonne++)
                {
                    if (colonne == Position)
                        continue;

                    if (colonne > Position)
                        j = -1;
                    if (colonne < Position)
                        j = 0;
                    NouvelleMatrice[ligne + i, colonne + j] = MatriceClasse[ligne, colonne];
                }
            }

            MatriceClasse = NouvelleMatrice;
        }

        /// <summary>
        /// Add a person to the matrice
        /// </summary>
        /// <param name="Position">Position in the matrix</param>
        public static void AddMatriceMember(int Position)
        {
            // Modify the matrice by adding it
            int taille = MatriceClasse.GetLength(0) + 1;
            int[,] NouvelleMatrice = new int[taille, taille];
            int i = 0;
            int j = 0;

            for (int ligne = 0; ligne < MatriceClasse.GetLength(0); ligne++)
            {
                if (ligne >= Position)
                    i = 1;

                if (ligne < Position)
                    i = 0;

                for (int colonne = 0; colonne < MatriceClasse.GetLength(0); colonne++)
                {
                    if (colonne >= Position)
                        j = 1;
                    if (colonne < Position)
                        j = 0;
                    NouvelleMatrice[ligne + i, colonne + j] = MatriceClasse[ligne, colonne];
                }
            }

            // Clears the inserted row and column, although a new array already starts at 0.
            for (int i2 = 0; i2 < taille; i2++)
            {
                NouvelleMatrice[i2, Position] = 0;
                NouvelleMatrice[Position, i2] = 0;
            }


            MatriceClasse = NouvelleMatrice;
        }

        /// <summary>
        /// Get the room list of the current class
        /// </summary>
        /// <returns></returns>
        public static List<string> Get_SalleList()
        {
            XElement Classe_Plans = Classe_Data.Element("Plans");
            List<XElement> Salles = Classe_Plans.Elements().ToList();
            List<string> Salles_List = new List<string>();
            foreach (XElement Salle in Salles)
            {
                Salles_List.Add(Salle.Attribute("Nom").Value);
            }

            return Salles_List;
        }

        /// <summary>
        /// Add a room to the current class
        /// </summary>
        /// <param name="name">Name of the new plan</param>
        public static void AddSalle(string name)
        {
            Classe_Data.Element("Plans").Add(NewPlanClasse(name));
        }

        /// <summary>
        /// Delete a plan
        /// </summary>
        /// <param name="name">Name of the plan</param>
        public static void DelSalle(string name)
        {
            // Throws if no plan has this name, because Remove is called on the result of
            // FirstOrDefault.
            Classe_Data.Element("Plans").Elements().FirstOrDefault(el => el.Attribute("Nom") != null && el.Attribute("Nom").Value == name).Remove();
        }

        /// <summary>
        /// Put the plan in the Places attribute
        /// </summary>
        /// <param name="name"></param>
        /// <param name="Plan"></param>
        public static void SetPlanMatrice(string name, int[,] Plan)
        {
            XElement Salle = Classe_Data.Element("Plans").Elements().FirstOrDefault(el => el.Attribute("Nom") != null && el.Attribute("Nom").Value == name) ;
            string NewPlan = "";
            // Plan arrays are indexed [column, row], but text rows are rangées. The outer loop
            // therefore walks dimension 1. Example: 7 columns by 5 rows gives 5 '#'-separated
            // segments of 7 values each.
            for (int j = 0; j < Plan.GetLength(1); j++)
            {
                if (j != 0)
                    NewPlan += "#";

                for (int i = 0; i < Plan.GetLength(0); i++)
                {
                    if (i != 0)
                        NewPlan += ",";

                    NewPlan += Plan[i, j].ToString();
                }
            }

            Salle.Attribute("Places").Value = NewPlan;
        }

        /// <summary>
        /// Put the plan force into database
        /// </summary>
        /// <param name="name"></param>
        /// <param name="Plan"></param>
        public static void SetForceMatrice(string name, int[,] Plan)
        {
            XElement Salle = Classe_Data.Element("Plans").Elements().FirstOrDefault(el => el.Attribute("Nom") != null && el.Attribute("Nom").Value == name);
            string NewPlan = "";
            for (int j = 0; j < Plan.GetLength(1); j++)
            {
                if (j != 0)
                    NewPlan += "#";

                for (int i = 0; i < Plan.GetLength(0); i++)
                {
                    if (i != 0)
                        NewPlan += ",";

                    NewPlan += Plan[i, j].ToString();
                }
            }

            Salle.Attribute("PlacesForcées").Value = NewPlan;
        }

        public static int[,] LoadPlanData(string NomSalle)
        {
            XElement salle = GetPlanData(NomSalle);
            string Data = salle.Attribute("Places").Value;

            // A room with no saved seating falls back to the forced seats, so an unplanned room
            // opens showing its forced pupils.
            if (Data == "")
                return LoadForceData(NomSalle);

            string[] Nbr_ligne = Data.Split('#');
            string[] Nbr_Col = Nbr_ligne[0].Split(',');
            // The stored text must match the room's current Rangée and Colonne; a resize stores
            // the emptied plan at the new size.
            if (Nbr_ligne.Length != Int32.Parse(salle.Attribute("Rangée").Value) || Nbr_Col.Length != Int32.Parse(salle.Attribute("Colonne").Value))
                throw new System.RankException("La taille de la matrice ne correspond pas au nombre de rangées et/ou colonnes !");

            // The text is transposed back into [column, row], for example a [7,5] array for 7
            // columns by 5 rows.
            int[,] BaseMatrice = new int[Nbr_Col.Length, Nbr_ligne.Length];
            int i = 0, j = 0;

            foreach (string ligne in Nbr_ligne)
            {
                Nbr_Col = ligne.Split(',');
                j = 0;
                foreach (string colonne in Nbr_Col)
                {
                    BaseMatrice[j, i] = Int32.Parse(colonne);
                    j++;
                }

                i++;
            }

            return BaseMatrice;
        }

        /// <summary>
        /// Load the forced associations
        /// </summary>
        /// <param name="NomSalle"></param>
        /// <returns></returns>
        public static int[,] LoadForceData(string NomSalle)
        {
            XElement salle = GetPlanData(NomSalle);
            string Data = salle.Attribute("PlacesForcées").Value;

            if (Data == "")
            {
                int Nbr_Colonne = Int32.Parse(salle.Attribute("Colonne").Value);
                int Nbr_Ligne = Int32.Parse(salle.Attribute("Rangée").Value);
                // With nothing stored, every seat is -1, the value used here for "no forced
                // pupil".
                int[,] BaseMatrice2 = new int[Nbr_Colonne, Nbr_Ligne];

                for(int i = 0; i < Nbr_Colonne; i++)
                {
                    for (int j = 0; j < Nbr_Ligne; j++)
                    {
                        BaseMatrice2[i, j] = -1;
                    }
                }
                return BaseMatrice2;
            }

            string[] Nbr_ligne = Data.Split('#');
            string[] Nbr_Col = Nbr_ligne[0].Split(',');
            if (Nbr_ligne.Length != Int32.Parse(salle.Attribute("Rangée").Value) || Nbr_Col.Length != Int32.Parse(salle.Attribute("Colonne").Value))
                throw new System.RankException("La taille de la matrice ne correspond pas au nombre de rangées et/ou colonnes !");

            int[,] BaseMatrice = new int[Nbr_Col.Length, Nbr_ligne.Length];
            int i2 = 0, j2 = 0;

            foreach (string ligne in Nbr_ligne)
            {
                Nbr_Col = ligne.Split(',');
                j2 = 0;
                foreach (string colonne in Nbr_Col)
                {
                    BaseMatrice[j2, i2] = Int32.Parse(colonne);
                    j2++;
                }

                i2++;
            }

            return BaseMatrice;
        }

        public static XElement GetPlanData(string NomSalle)
        {
            // First throws if no plan has this name. Every plan is expected to have a Nom
            // attribute.
            return Classe_Data.Element("Plans").Elements().Where(xel => xel.Attribute("Nom").Value == NomSalle).First();
        }

        /// <summary>
        /// Load the tables association
        /// </summary>
        /// <param name="NomSalle"></param>
        /// <returns></returns>
        public static int[,] LoadTableData(string NomSalle)
        {
            XElement salle = GetPlanData(NomSalle);
            string Data = salle.Attribute("Tables").Value;

            if (Data == "")
            {
                int Nbr_Colonne = Int32.Parse(salle.Attribute("Colonne").Value);
                int Nbr_Ligne = Int32.Parse(salle.Attribute("Rangée").Value);
                // With nothing stored, every seat gets -1 as its table value.
                int[,] BaseMatrice2 = new int[Nbr_Colonne, Nbr_Ligne];

                for (int i = 0; i < Nbr_Colonne; i++)
                {
                    for (int j = 0; j < Nbr_Ligne; j++)
                    {
                        BaseMatrice2[i, j] = -1;
                    }
                }
                return BaseMatrice2;
            }

            string[] Nbr_ligne = Data.Split('#');
            string[] Nbr_Col = Nbr_ligne[0].Split(',');
            if (Nbr_ligne.Length != Int32.Parse(salle.Attribute("Rangée").Value) || Nbr_Col.Length != Int32.Parse(salle.Attribute("Colonne").Value))
                throw new System.RankException("La taille de la matrice ne correspond pas au nombre de rangées et/ou colonnes !");

            int[,] BaseMatrice = new int[Nbr_Col.Length, Nbr_ligne.Length];
            int i2 = 0, j2 = 0;

            foreach (string ligne in Nbr_ligne)
            {
                Nbr_Col = ligne.Split(',');
                j2 = 0;
                foreach (string colonne in Nbr_Col)
                {
                    BaseMatrice[j2, i2] = Int32.Parse(colonne);
                    j2++;
                }

                i2++;
            }

            return BaseMatrice;
        } 

        /// <summary>
        /// Save the associations of thables for the givenroom
        /// </summary>
        /// <param name="NomSalle"></param>
        /// <param name="Matrice"></param>
        public static void SaveTableMatrice(string NomSalle, int[,] Matrice)
        {
            XElement salle = GetPlanData(NomSalle);

            string data = "";
            // Same transposed layout as the loaders: one '#' segment per row, holding that row's
            // value for each column.
            for (int i = 0; i < Matrice.GetLength(1); i++)
            {
                if (i != 0)
                    data += "#";

                for (int j = 0; j < Matrice.GetLength(0); j++)
                {
                    if (j != 0)
                        data += ",";

                    data += Matrice[j, i].ToString();
                }
            }

            salle.Attribute("Tables").Value = data;
        }
    }
}
