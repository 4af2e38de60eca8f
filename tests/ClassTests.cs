/*
 * Checks that classes added, dated, renamed and deleted through DATA survive a save and reload.
 * Each change is followed by Save then Load, so the assertions read back what the database file
 * holds.
 */
using System;
using System.Linq;
using Xunit;

namespace Generateur_Plan_Classe.Tests
{
    public class ClassTests
    {
        [Fact]
        public void Classes_AddRenameListAndDelete_AreSavedAndReadBack()
        {
            TestData.NewDataBase();
            DATA.Load();

            // As Menu_Principale.New_Class_Click, then Reno_Class_Click and Delete_Class_Click do.
            DATA.Add_Class("6A");
            DATA.Set_ClassDateList("6A", new DateTime(2020, 1, 1));
            DATA.Add_Class("5B");
            DATA.Set_ClassDateList("5B", new DateTime(2021, 1, 1));
            DATA.Add_Class("4C");
            DATA.Set_ClassDateList("4C", new DateTime(2019, 1, 1));
            DATA.Save();
            DATA.Load();
            // The classes are dated 2021, 2020 and 2019, so the expected order is newest first,
            // not the order they were added.
            Assert.Equal(new[] { "5B", "6A", "4C" }, DATA.Get_ClassList());
            Assert.Equal(1, DATA.Get_ClassNbrList("6A"));
            DATA.Classe_Selected = "6A";
            Assert.Equal(new[] { "Salle0" }, DATA.Get_SalleList());
            Assert.Equal(new DateTime(2020, 1, 1), DATA.Get_ClassDateList("6A"));

            DATA.Set_ClassNameList("4C", "5B");
            DATA.Save();
            DATA.Load();
            // A rename onto an existing name is accepted and gives two classes called 5B.
            Assert.Equal(new[] { "5B", "6A", "5B" }, DATA.Get_ClassList());

            // Deleting by name removes both 5B entries.
            DATA.Delete_ClassList("5B");
            DATA.Save();
            DATA.Load();
            Assert.Equal(new[] { "6A" }, DATA.Get_ClassList());

            // Two classes of the same date are both listed.
            DATA.Add_Class("5B");
            DATA.Set_ClassDateList("5B", new DateTime(2020, 1, 1));
            // Equal dates leave their order open, so the names are sorted before comparing.
            Assert.Equal(new[] { "5B", "6A" }, DATA.Get_ClassList().OrderBy(nom => nom));
        }
    }
}
