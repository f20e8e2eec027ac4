/*
 * Turns a file name or extension into an icon and a CSS class list. Both go through a single
 * normalisation step, so case and the leading dot do not matter.
 */
using MudBlazor;
using Module.Actes.Modeles;

namespace Module.Actes.Helpers;

/// <summary>
/// Icône et classe CSS d'un fichier d'après son extension.
/// </summary>
public static class FichierHelper
{
    /// <summary>
    /// A null file or a null name is treated as having no extension, which gives the generic
    /// document icon.
    /// </summary>
    public static string IconFichier(Fichier fichier) => IconFichierParExtension(Path.GetExtension(fichier?.Nom ?? string.Empty));

    public static string ClassIcon(Fichier fichier, string classe = "") => ClassIconParExtension(Path.GetExtension(fichier?.Nom ?? string.Empty), classe);

    public static string IconFichierParExtension(string extension) => Normaliser(extension) switch
    {
        "pdf" => Icons.Custom.FileFormats.FilePdf,
        "doc" or "docx" or "odt" or "txt" => Icons.Custom.FileFormats.FileWord,
        "xls" or "xlsx" or "ods" or "csv" => Icons.Custom.FileFormats.FileExcel,
        "jpg" or "jpeg" or "png" or "gif" => Icons.Custom.FileFormats.FileImage,
        "xml" => Icons.Custom.FileFormats.FileCode,
        _ => Icons.Custom.FileFormats.FileDocument
    };

    /// <summary>
    /// For example, "Acte.Docx" with an empty classe gives "icone-fichier icone-fichier-docx". A
    /// file with no extension gets the suffix "autre". Trim drops the trailing space left by an
    /// empty classe.
    /// </summary>
    public static string ClassIconParExtension(string extension, string classe) =>
        $"icone-fichier icone-fichier-{(string.IsNullOrEmpty(Normaliser(extension)) ? "autre" : Normaliser(extension))} {classe}".Trim();

    /// <summary>
    /// Path.GetExtension keeps the dot (".PDF"). This step removes it and lowercases the rest,
    /// giving "pdf". Null gives an empty string.
    /// </summary>
    private static string Normaliser(string extension) => (extension ?? string.Empty).TrimStart('.').ToLowerInvariant();
}
