/*
 * Turns an uploaded zip stream into a list of Fichier objects, one per file entry, each with its
 * bytes, name, size and a signature flag.
 */
using System.IO.Compression;
using System.Text;
using Module.Parapheur.Modeles;

namespace Module.Parapheur.Preparer.Helpers;

public static class StreamExtension
{
	/// <summary>
	/// Drains the stream from its current position into a byte array.
	/// </summary>
	public static async Task<byte[]> ReadFully(this Stream input)
	{
		using (MemoryStream ms = new())
		{
			await input.CopyToAsync(ms);
			return ms.ToArray();
		}
	}
}

public static class ZipService
{
	// Les noms d'entrée d'un zip sont dans la page de code OEM, que .NET ne connaît qu'avec ce fournisseur.
	static ZipService() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

	public static async Task<List<Fichier>> ExtractFiles(Stream fileData)
	{
		using MemoryStream ms = new();

		// The whole upload is buffered so the archive reads from a seekable memory stream.
		await fileData.CopyToAsync(ms);
		ZipArchive archive = new(ms, ZipArchiveMode.Read, leaveOpen: true, Encoding.GetEncoding(System.Globalization.CultureInfo.CurrentCulture.TextInfo.OEMCodePage));

		List<Fichier> entries = new();

		foreach (ZipArchiveEntry entry in archive.Entries)
		{
			byte[] entryData = await entry.Open().ReadFully();
			byte[] encodedBytes = Encoding.Default.GetBytes(entry.FullName);
			// Path.GetFileName drops folder parts, so "docs/a.pdf" becomes "a.pdf", while a folder
			// entry such as "docs/" gives an empty name and is skipped.
			string fileName = Path.GetFileName(Encoding.UTF8.GetString(encodedBytes));

			if (!string.IsNullOrEmpty(fileName))
			{
				bool contientSignature = Module.Parapheur.Helpers.Fichiers.ContientSignature(fileName, entryData);
				Fichier newFichier = new()
				{
					Libelle = fileName,
					Contenu = entryData,
					Taille = entry.Length,
					ContientSignature = contientSignature
				};
				entries.Add(newFichier);
			}
		}

		return entries;
	}
}
