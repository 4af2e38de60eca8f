/*
 * Checks how DATA.Load treats the database file at start: missing, unreadable, of an unknown
 * version, or of version 1.0. Each case starts from a new temp folder, and the message the user
 * would see is read from MessageBox.LastText.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Xunit;

namespace Generateur_Plan_Classe.Tests
{
    public class StartTests
    {
        [Fact]
        public void Load_WithNoFile_WritesANewVersion15File()
        {
            TestData.NewDataBase();
            // Cleared so that the assertion sees only this load's message.
            MessageBox.LastText = null;

            DATA.Load();

            Assert.Contains("non trouvé", MessageBox.LastText);
            Assert.Equal("1.5", TestData.OnDisk().Attribute("Version").Value);
            Assert.Empty(DATA.Get_ClassList());
        }

        [Fact]
        public async Task Load_UnreadableFileOrUnknownVersion_ThrowsAndLeavesTheFileAsItIs()
        {
            foreach (string content in new[] { "<DATA Version=\"1.5\"><Classe", "<DATA Version=\"9.9\"><Classe Nom=\"6A\"/></DATA>" })
            {
                TestData.NewDataBase(content);

                // Run aside, so that a load that never ends fails instead of hanging the tests.
                Task load = Task.Run(DATA.Load);
                // WhenAny returns the load task only if it finished within 10 seconds; otherwise
                // it returns the delay, and the assertion fails.
                Assert.Same(load, await Task.WhenAny(load, Task.Delay(10000)));

                // The load must fault rather than return.
                Assert.NotNull(load.Exception);
                Assert.Contains("n'a pas pu être chargé", MessageBox.LastText);
                // The failed load did not rewrite the file.
                Assert.Equal(content, File.ReadAllText(DATA.DataBase));
            }
        }

        [Fact]
        public void Load_Version10File_UpgradesTo15AndSortsPupilsWithTheirScores()
        {
            // The pupils are stored unsorted (MARTIN, BERNARD, DUPONT), with the matrix rows in
            // that order. 5B has no pupils and an empty Matrice.
            TestData.NewDataBase(
                "<DATA Version=\"1.0\">" +
                "<Classe Nom=\"6A\" Date=\"2018-09-01T08:00:00\">" +
                "<Liste Matrice=\"0,1,2#3,0,-1#-2,-3,0\"><Eleves>" +
                "<Eleve Nom=\"MARTIN\" Prenom=\"Paul\"/><Eleve Nom=\"BERNARD\" Prenom=\"Anne\"/><Eleve Nom=\"DUPONT\" Prenom=\"Jean\"/>" +
                "</Eleves></Liste>" +
                "<Plans><Plan Nom=\"Salle0\" Colonne=\"7\" Rangée=\"5\" Places=\"\" Tables=\"\"/></Plans></Classe>" +
                "<Classe Nom=\"5B\" Date=\"2018-09-02T08:00:00\">" +
                "<Liste Matrice=\"\"><Eleves/></Liste>" +
                "<Plans><Plan Nom=\"Salle0\" Colonne=\"7\" Rangée=\"5\" Places=\"\" Tables=\"\"/></Plans></Classe>" +
                "</DATA>");

            DATA.Load();

            XElement disk = TestData.OnDisk();
            Assert.Equal("1.5", disk.Attribute("Version").Value);
            // The upgrade adds a PlacesForcées attribute to every Plan, 5B's included.
            Assert.All(disk.Descendants("Plan"), plan => Assert.NotNull(plan.Attribute("PlacesForcées")));
            DATA.Classe_Selected = "6A";
            // Sorting gives BERNARD, DUPONT, MARTIN. In the same way, DUPONT->BERNARD (-3), at old
            // [2, 1], moves to [1, 0].
            Assert.Equal(new[] { "BERNARD_Anne", "DUPONT_Jean", "MARTIN_Paul" }, DATA.Get_EleveList());
            // Each score keeps its pair: MARTIN->BERNARD (1) is now [2,0] and BERNARD->MARTIN (3) [0,2].
            Assert.Equal("0,-1,3#-3,0,-2#1,2,0", disk.Element("Classe").Element("Liste").Attribute("Matrice").Value);
        }
    }
}
