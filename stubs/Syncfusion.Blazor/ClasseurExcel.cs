// Remplaçant de l'export Excel de la grille Syncfusion : écrit un vrai classeur .xlsx (une feuille, cellules en texte)
// à partir des colonnes visibles de la grille et des lignes données.
using System.IO.Compression;
using System.Security;
using System.Text;

namespace Syncfusion.Blazor.Grids;

internal static class ClasseurExcel
{
    public static byte[] Ecrire(IList<string> entetes, IEnumerable<IList<string>> lignes, bool avecEntete)
    {
        var feuille = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
        var toutes = avecEntete ? new[] { entetes }.Concat(lignes) : lignes;
        var numero = 1;
        foreach (var ligne in toutes)
        {
            feuille.Append($"<row r=\"{numero++}\">");
            foreach (var valeur in ligne)
                feuille.Append($"<c t=\"inlineStr\"><is><t>{SecurityElement.Escape(valeur ?? string.Empty)}</t></is></c>");
            feuille.Append("</row>");
        }
        feuille.Append("</sheetData></worksheet>");

        using var flux = new MemoryStream();
        using (var zip = new ZipArchive(flux, ZipArchiveMode.Create, true))
        {
            Ajouter(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
            Ajouter(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
            Ajouter(zip, "xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Export\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
            Ajouter(zip, "xl/_rels/workbook.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
            Ajouter(zip, "xl/worksheets/sheet1.xml", feuille.ToString());
        }
        return flux.ToArray();
    }

    private static void Ajouter(ZipArchive zip, string nom, string contenu)
    {
        using var ecriture = new StreamWriter(zip.CreateEntry(nom).Open(), new UTF8Encoding(false));
        ecriture.Write(contenu);
    }
}
