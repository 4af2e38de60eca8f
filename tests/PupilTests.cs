using System;
using System.Linq;
using Xunit;

namespace Generateur_Plan_Classe.Tests
{
    public class PupilTests
    {
        // A class opened as Liste_Eleve opens it: selected, then its matrix loaded.
        private static void OpenClass(string name)
        {
            DATA.Classe_Selected = name;
            DATA.LoadMatrice();
        }

        // Liste_Eleve.Save(true).
        private static void Save()
        {
            DATA.Set_ClassDateList(DATA.Classe_Selected, DateTime.Now);
            DATA.SaveMatrice();
            DATA.Save();
        }

        // A left or right click in the matrix: the pair's score, mirrored.
        private static void SetScore(int i, int j, int score)
        {
            DATA.MatriceClasse[i, j] = score;
            DATA.MatriceClasse[j, i] = score;
        }

        // BERNARD Anne, DUPONT Jean, MARTIN Paul, added out of order, with BERNARD–DUPONT 3,
        // BERNARD–MARTIN -3 and DUPONT–MARTIN 1, saved and read back.
        private static void ThreePupils(params string[] classesBefore)
        {
            TestData.NewDataBase();
            DATA.Load();
            foreach (string name in classesBefore) DATA.Add_Class(name);
            DATA.Add_Class("6A");
            OpenClass("6A");
            DATA.Add_EleveList("MARTIN", "Paul");
            DATA.Add_EleveList("DUPONT", "Jean");
            Save();
            SetScore(0, 1, 1);
            DATA.Add_EleveList("BERNARD", "Anne");
            Save();
            SetScore(0, 1, 3);
            SetScore(0, 2, -3);
            Save();
            DATA.Load();
            OpenClass("6A");
        }

        [Fact]
        public void AddEleve_KeepsTheListSortedAndEachScoreWithItsPair()
        {
            ThreePupils();

            Assert.Equal(new[] { "BERNARD_Anne", "DUPONT_Jean", "MARTIN_Paul" }, DATA.Get_EleveList());
            Assert.Equal(new[,] { { 0, 3, -3 }, { 3, 0, 1 }, { -3, 1, 0 } }, DATA.MatriceClasse);
        }

        [Fact]
        public void DeleteEleve_InTheMiddle_KeepsTheOthersScores()
        {
            ThreePupils();

            DATA.Delete_EleveList("DUPONT", "Jean");
            Save();
            DATA.Load();
            OpenClass("6A");

            Assert.Equal(new[] { "BERNARD_Anne", "MARTIN_Paul" }, DATA.Get_EleveList());
            Assert.Equal(new[,] { { 0, -3 }, { -3, 0 } }, DATA.MatriceClasse);
        }

        [Fact]
        public void EditEleve_AfterAClassWithNoPupils_RenamesOnlyThatPupilWithItsScoresAndKeepsVersion15()
        {
            ThreePupils("Vide");
            // A second BERNARD, added and not yet saved.
            DATA.Add_EleveList("BERNARD", "Alice");

            // The calls Liste_Eleve.Edit_Eleve makes for BERNARD Anne renamed ZOLA Anna.
            DATA.Set_ElevePrenomList("BERNARD", "Anna", "Anne");
            DATA.Set_EleveNomList("BERNARD", "ZOLA", "Anna");
            Save();
            DATA.Load();
            OpenClass("6A");

            Assert.Equal("1.5", TestData.OnDisk().Attribute("Version").Value);
            Assert.Equal(new[] { "BERNARD_Alice", "DUPONT_Jean", "MARTIN_Paul", "ZOLA_Anna" }, DATA.Get_EleveList());
            Assert.Equal(new[,] { { 0, 0, 0, 0 }, { 0, 0, 1, 3 }, { 0, 1, 0, -3 }, { 0, 3, -3, 0 } }, DATA.MatriceClasse);
        }

        // Saves and reads back, then checks that the first three seats of Salle0's first row name
        // these pupils (null for a free seat), that MARTIN's pin and the seat kept free stay, and
        // that every stored index names a pupil.
        private static void SaveAndCheckSalle0(params string[] seats)
        {
            Save();
            DATA.Load();
            OpenClass("6A");
            var eleves = DATA.Get_EleveList();
            int[,] plan = DATA.LoadPlanData("Salle0"), pins = DATA.LoadForceData("Salle0");

            Assert.All(plan.Cast<int>().Concat(pins.Cast<int>()), index => Assert.InRange(index, -2, eleves.Count - 1));
            Assert.Equal(seats, new[] { 0, 1, 2 }.Select(i => plan[i, 0] < 0 ? null : eleves[plan[i, 0]]));
            Assert.Equal(-2, plan[6, 4]);
            Assert.Equal("MARTIN_Paul", eleves[pins[2, 0]]);
        }

        [Fact]
        public void SeatsAndPins_FollowTheirPupilsThroughADeleteAnAddAndARename()
        {
            ThreePupils();
            int[,] plan = RoomTests.Grid(7, 5, (i, j) => -1), pins = RoomTests.Grid(7, 5, (i, j) => -1);
            plan[0, 0] = 0;
            plan[1, 0] = 1;
            plan[2, 0] = 2;
            plan[6, 4] = -2;
            pins[2, 0] = 2;
            DATA.SetPlanMatrice("Salle0", plan);
            DATA.SetForceMatrice("Salle0", pins);

            DATA.Delete_EleveList("BERNARD", "Anne");
            SaveAndCheckSalle0(null, "DUPONT_Jean", "MARTIN_Paul");

            DATA.Add_EleveList("ARNAUD", "Zoe");
            SaveAndCheckSalle0(null, "DUPONT_Jean", "MARTIN_Paul");

            // The calls Liste_Eleve.Edit_Eleve makes for DUPONT Jean renamed ZOLA Jean.
            DATA.Set_ElevePrenomList("DUPONT", "Jean", "Jean");
            DATA.Set_EleveNomList("DUPONT", "ZOLA", "Jean");
            SaveAndCheckSalle0(null, "ZOLA_Jean", "MARTIN_Paul");
        }

        [Fact]
        public void LoadMatrice_OfAnotherSizeThanThePupils_Throws()
        {
            ThreePupils();
            DATA.Classe_Data.Element("Liste").Attribute("Matrice").Value = "0,1#1,0";

            Assert.Throws<RankException>(() => DATA.LoadMatrice());
        }
    }
}
