/*
 * Checks how DATA stores each room's seating plan, pins and desks as grids indexed [colonne,
 * rangée], and how rooms are added, listed and deleted. Each test starts from a fresh database
 * holding class 6A with its default 7 × 5 room Salle0.
 */
using System;
using Xunit;

namespace Generateur_Plan_Classe.Tests
{
    public class RoomTests
    {
        // A saved class "6A" with its default room Salle0 (7 columns, 5 rows), opened for Generateur.
        private static void OpenClass()
        {
            TestData.NewDataBase();
            DATA.Load();
            DATA.Add_Class("6A");
            DATA.Save();
            DATA.Load();
            DATA.Classe_Selected = "6A";
        }

        /// <summary>
        /// The tests select 6A again after every Load, before reading any room data.
        /// </summary>
        private static void SaveAndReload()
        {
            DATA.Save();
            DATA.Load();
            DATA.Classe_Selected = "6A";
        }

        // [colonne, rangée] filled with value(colonne, rangée).
        internal static int[,] Grid(int colonnes, int rangées, Func<int, int, int> value)
        {
            int[,] grid = new int[colonnes, rangées];
            for (int i = 0; i < colonnes; i++)
                for (int j = 0; j < rangées; j++)
                    grid[i, j] = value(i, j);
            return grid;
        }

        [Fact]
        public void Rooms_AddListAndDelete()
        {
            OpenClass();

            DATA.AddSalle("NewSalle 0");
            SaveAndReload();
            // A new room is listed after the existing one.
            Assert.Equal(new[] { "Salle0", "NewSalle 0" }, DATA.Get_SalleList());

            DATA.DelSalle("Salle0");
            SaveAndReload();
            Assert.Equal(new[] { "NewSalle 0" }, DATA.Get_SalleList());
        }

        [Fact]
        public void PlanPinsAndDesks_AreStoredAndLoadedBackAtColonneRangée()
        {
            OpenClass();
            // i + 7 × j gives every cell its own number, for example [3, 4] = 31, so a swap of
            // colonne and rangée on the way through the file would show.
            int[,] plan = Grid(7, 5, (i, j) => i + 7 * j);
            int[,] pins = Grid(7, 5, (i, j) => -1);
            // The value 2 pins pupil index 2 to [1, 0], and -2, as elsewhere in these tests, keeps
            // [3, 4] free.
            pins[1, 0] = 2;
            pins[3, 4] = -2;
            int[,] desks = Grid(7, 5, (i, j) => 1);
            desks[6, 4] = 0;

            DATA.SetPlanMatrice("Salle0", plan);
            DATA.SetForceMatrice("Salle0", pins);
            DATA.SaveTableMatrice("Salle0", desks);
            SaveAndReload();

            Assert.Equal(plan, DATA.LoadPlanData("Salle0"));
            Assert.Equal(pins, DATA.LoadForceData("Salle0"));
            Assert.Equal(desks, DATA.LoadTableData("Salle0"));
        }

        [Fact]
        public void RoomWithNothingStored_LoadsItsPinsOrMinusOneAtItsSize()
        {
            OpenClass();
            int[,] empty = Grid(7, 5, (i, j) => -1);

            // With nothing stored, each grid comes back filled with -1 at the room's 7 × 5 size.
            Assert.Equal(empty, DATA.LoadForceData("Salle0"));
            Assert.Equal(empty, DATA.LoadTableData("Salle0"));
            Assert.Equal(empty, DATA.LoadPlanData("Salle0"));

            int[,] pins = Grid(7, 5, (i, j) => -1);
            pins[2, 3] = 0;
            DATA.SetForceMatrice("Salle0", pins);
            // When pins are stored but no plan is, the plan loads as a copy of the pins.
            Assert.Equal(pins, DATA.LoadPlanData("Salle0"));
        }

        [Fact]
        public void LoadPlanData_AfterAResize_ThrowsUntilThePlanIsStoredAtTheNewSize()
        {
            OpenClass();
            DATA.SetPlanMatrice("Salle0", Grid(7, 5, (i, j) => -1));

            // Generateur.SaveData stores the new column count.
            DATA.GetPlanData("Salle0").Attribute("Colonne").Value = "8";
            // The plan was stored 7 wide, so reading it against a Colonne of 8 throws
            // RankException.
            Assert.Throws<RankException>(() => DATA.LoadPlanData("Salle0"));

            // As Nbr_Colonne_ValueChanged now does, the emptied plan is stored at the new size.
            int[,] resized = Grid(8, 5, (i, j) => -1);
            DATA.SetPlanMatrice("Salle0", resized);
            SaveAndReload();
            Assert.Equal(resized, DATA.LoadPlanData("Salle0"));
        }
    }
}
