/*
 * Maps a file name to a MudBlazor file-format icon by its lower-cased extension, so "Rapport.PDF"
 * gets the PDF icon; a null name or an unlisted extension falls back to the generic document icon.
 */
using MudBlazor;

namespace Partage.Helpers;

/// <summary>
/// Icône d'un fichier d'après son extension.
/// </summary>
public static class FichierUtils
{
    public static string ObtenirIcone(string nomFichier) => Path.GetExtension(nomFichier ?? string.Empty).ToLowerInvariant() switch
    {
        ".pdf" => Icons.Custom.FileFormats.FilePdf,
        ".xml" => Icons.Custom.FileFormats.FileCode,
        ".doc" or ".docx" or ".odt" => Icons.Custom.FileFormats.FileWord,
        ".xls" or ".xlsx" or ".ods" or ".csv" => Icons.Custom.FileFormats.FileExcel,
        ".png" or ".jpg" or ".jpeg" or ".gif" => Icons.Custom.FileFormats.FileImage,
        _ => Icons.Custom.FileFormats.FileDocument
    };
}
