using System.IO;
using System.Xml.Linq;
using Generateur_Plan_Classe;
using Xunit;

// DATA keeps everything in static fields, so no two tests may run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Generateur_Plan_Classe.Tests
{
    /// <summary>
    /// Points DATA at a database file of the test's own, in a new temp folder, with the state a
    /// freshly started program has.
    /// </summary>
    public static class TestData
    {
        public static void NewDataBase(string content = null)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            DATA.DataBase = Path.Combine(dir, "PlandeClasse_DataBase.xml");
            DATA.xmlDocument = new XElement("DATA", new XAttribute("Version", DATA.Version));
            DATA.MatriceClasse = new int[1, 1];
            if (content != null) File.WriteAllText(DATA.DataBase, content);
        }

        public static XElement OnDisk()
        {
            return XElement.Load(DATA.DataBase);
        }
    }
}
