// Remplaçant PROVISOIRE de Module.Parapheur.Helpers.PdfViewer (003_Parapheur/src/Module.Parapheur/Helpers/PdfViewer.cs,
// encore exclu de iXParapheur) pour MenuDocuments : même espace de noms que lui, il passe avant le `using`.
// Icône générique de fichier et aucune classe CSS. À supprimer dès que PdfViewer de iXParapheur compile.
namespace Module.Facture.Composants.Visualisation
{
    internal static class PdfViewer
    {
        public static string IconFichierParExtension(string ext) => MudBlazor.Icons.Material.Outlined.InsertDriveFile;

        public static string ClassIconParExtension(string ext, string cssClass = "") => cssClass;
    }
}
