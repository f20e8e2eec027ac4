// Remplaçant de la grille Syncfusion : export des lignes (sélection ou données données) vers Excel (.xlsx) et CSV.
using System.Globalization;
using System.IO.Compression;
using System.Security;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Syncfusion.Blazor.Grids;

public partial class SfGrid<TValue>
{
    [Inject] private IJSRuntime JsRuntimeExport { get; set; }

    /// <summary>Télécharge les lignes au format Excel (Export.xlsx).</summary>
    public Task ExportToExcelAsync(ExcelExportProperties proprietes = null) =>
        JsRuntimeExport.InvokeVoidAsync("telechargerFichier", "Export.xlsx",
            "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", Classeur(LignesExport(proprietes))).AsTask();

    /// <summary>Télécharge les lignes au format CSV (Export.csv, séparateur « ; »).</summary>
    public Task ExportToCsvAsync(ExcelExportProperties proprietes = null)
    {
        var texte = string.Join("\r\n", LignesExport(proprietes).Select(l => string.Join(";", l.Select(c => c.Contains(';') || c.Contains('"') || c.Contains('\n') ? $"\"{c.Replace("\"", "\"\"")}\"" : c))));
        // Both exports always use a fixed file name and ignore ExcelExportProperties.FileName,
        // which Syncfusion's grid uses when it is set.
        return JsRuntimeExport.InvokeVoidAsync("telechargerFichier", "Export.csv", "text/csv", Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(texte)).ToArray()).AsTask();
    }

    private List<string[]> LignesExport(ExcelExportProperties proprietes)
    {
        var colonnes = Columns.Where(c => !string.IsNullOrEmpty(c.Field) && c.Type != ColumnType.CheckBox && (c.Visible || proprietes?.IncludeHiddenColumn == true)).ToList();
        var donnees = proprietes?.DataSource as IEnumerable<TValue> ?? Filtrer();
        var lignes = new List<string[]>();
        if (proprietes?.IncludeHeaderRow != false)
            lignes.Add(colonnes.Select(c => c.HeaderText ?? c.Field).ToArray());
        lignes.AddRange(donnees.Select(d => colonnes.Select(c => (Valeur(d, c.Field) ?? ValeurDynamique(d, c.Field)) switch
        {
            null => string.Empty,
            DateTime date => date.ToString(string.IsNullOrEmpty(c.Format) ? "dd/MM/yyyy HH:mm" : c.Format, CultureInfo.GetCultureInfo("fr-FR")),
            bool b => b ? "Oui" : "Non",
            var v => Convert.ToString(v, CultureInfo.GetCultureInfo("fr-FR")),
        }).ToArray()));
        return lignes;
    }

    /// <summary>Valeur d'un membre dynamique (colonnes ajoutées à l'exécution sur un DynamicObject).</summary>
    private static object ValeurDynamique(TValue element, string champ) =>
        element is System.Dynamic.DynamicObject dynamique && dynamique.TryGetMember(new LecteurMembre(champ), out var valeur) ? valeur : null;

    private sealed class LecteurMembre(string nom) : System.Dynamic.GetMemberBinder(nom, true)
    {
        public override System.Dynamic.DynamicMetaObject FallbackGetMember(System.Dynamic.DynamicMetaObject cible, System.Dynamic.DynamicMetaObject erreur) => erreur;
    }

    /// <summary>
    /// Every cell is written as an inline string, so numbers and dates reach Excel as text;
    /// Syncfusion's export writes typed cells.
    /// </summary>
    private static byte[] Classeur(List<string[]> lignes)
    {
        var feuille = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
        foreach (var ligne in lignes)
            feuille.Append("<row>").Append(string.Concat(ligne.Select(c => $"<c t=\"inlineStr\"><is><t>{SecurityElement.Escape(c)}</t></is></c>"))).Append("</row>");
        feuille.Append("</sheetData></worksheet>");
        var parties = new Dictionary<string, string>
        {
            ["[Content_Types].xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>",
            ["_rels/.rels"] = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
            ["xl/workbook.xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Export\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
            ["xl/_rels/workbook.xml.rels"] = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>",
            ["xl/worksheets/sheet1.xml"] = feuille.ToString(),
        };
        using var flux = new MemoryStream();
        using (var zip = new ZipArchive(flux, ZipArchiveMode.Create, true))
            foreach (var (nom, contenu) in parties)
                using (var ecriture = new StreamWriter(zip.CreateEntry(nom).Open(), new UTF8Encoding(false)))
                    ecriture.Write(contenu);
        return flux.ToArray();
    }
}
