namespace Generateur_Plan_Classe
{
    //Réponse renvoyée par une fenêtre popup
    public enum WindowBackCall
    {
        /// <summary>
        /// OK is 0, so a popup whose Reponse is never set reads as OK.
        /// </summary>
        OK = 0,
        Cancel = 1
    }
}
