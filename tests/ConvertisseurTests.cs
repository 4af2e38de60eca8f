/*
 * Checks Convertisseur's linear mapping with A = 2 and B = 1, where a parameter that converts to a
 * number takes A's place.
 */
using System.Globalization;
using Xunit;

namespace Generateur_Plan_Classe.Tests
{
    public class ConvertisseurTests
    {
        private readonly Convertisseur convertisseur = new Convertisseur { A = 2, B = 1 };

        [Fact]
        public void ConvertAndConvertBack_UseAThenB_OrTheParameterForA()
        {
            // 3 × 2 + 1 = 7 and back (7 − 1) / 2 = 3; with parameter 4, 3 × 4 + 1 = 13 and (13 −
            // 1) / 4 = 3.
            Assert.Equal(7.0, convertisseur.Convert(3, typeof(double), null, CultureInfo.InvariantCulture));
            Assert.Equal(3.0, convertisseur.ConvertBack(7.0, typeof(double), null, CultureInfo.InvariantCulture));
            Assert.Equal(13.0, convertisseur.Convert(3, typeof(double), 4, CultureInfo.InvariantCulture));
            Assert.Equal(3.0, convertisseur.ConvertBack(13.0, typeof(double), 4, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void Convert_UnconvertibleInput_FallsBackToTheDefault()
        {
            // A bad value counts as 0, and a bad parameter leaves A in place.
            Assert.Equal(1.0, convertisseur.Convert("abc", typeof(double), null, CultureInfo.InvariantCulture));
            // Here 3 × 2 + 1 gives 7 again.
            Assert.Equal(7.0, convertisseur.Convert(3, typeof(double), "abc", CultureInfo.InvariantCulture));
        }
    }
}
