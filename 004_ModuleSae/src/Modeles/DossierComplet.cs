/*
 * Supplies a list of fifty sample dossiers, built on first read of DossiersExemple and kept in a
 * static field shared by all callers. Each sample's main document gets its bytes from one of two
 * embedded Base64 strings, chosen through FichierBase64. Assigning the property replaces the
 * cached list.
 */
using Partage.Helpers;
using System;
using System.Collections.Generic;

namespace Module.Sae.Modeles;

public partial class DossierComplet
{
    /// <summary>
    /// A null value means not yet built; setting DossiersExemple to null makes the next read build
    /// a fresh list.
    /// </summary>
    static List<DossierComplet>? dossiersExemple;

    static readonly string fichier1 = "JVBERi0xLjcKJYCBgoMKMSAwIG9iago8PC9UeXBlL0NhdGFsb2cvUGFnZXMgMiAwIFI+PgplbmRvYmoKMiAwIG9iago8PC9UeXBlL1BhZ2VzL0tpZHNbMyAwIFJdL0NvdW50IDE+PgplbmRvYmoKMyAwIG9iago8PC9UeXBlL1BhZ2UvTWVkaWFCb3hbMCAwIDMgM10+PgplbmRvYmoKeHJlZgowIDQKMDAwMDAwMDAwMCA2NTUzNSBmIAowMDAwMDAwMDEwIDAwMDAwIG4gCjAwMDAwMDAwNTMgMDAwMDAgbiAKMDAwMDAwMDEwMiAwMDAwMCBuIAp0cmFpbGVyCjw8L1Jvb3QgMSAwIFIvU2l6ZSA0Pj4Kc3RhcnR4cmVmCjE0OQolJUVPRgo=";

    static readonly string fichier2 = "JVBERi0xLjcKJYCBgoMKMSAwIG9iago8PC9UeXBlL0NhdGFsb2cvUGFnZXMgMiAwIFI+PgplbmRvYmoKMiAwIG9iago8PC9UeXBlL1BhZ2VzL0tpZHNbMyAwIFJdL0NvdW50IDE+PgplbmRvYmoKMyAwIG9iago8PC9UeXBlL1BhZ2UvTWVkaWFCb3hbMCAwIDMgM10vQ29udGVudHMgNCAwIFI+PgplbmRvYmoKNCAwIG9iago8PC9MZW5ndGggMjg+PgpzdHJlYW0KQlQgNzAgNTAgVEQgL0YxIDEyIFRmKEhlbGxvIFdvcmxkKSBFVAplbmRzdHJlYW0KZW5kb2JqCnhyZWYKMCA1CjAwMDAwMDAwMDAgNjU1MzUgZiAKMDAwMDAwMDAxMCAwMDAwMCBuIAowMDAwMDAwMDUzIDAwMDAwIG4gCjAwMDAwMDAxMDIgMDAwMDAgbiAKMDAwMDAwMDE3OSAwMDAwMCBuIAp0cmFpbGVyCjw8L1Jvb3QgMSAwIFIvU2l6ZSA1Pj4Kc3RhcnR4cmVmCjI0NgolJUVPRgo=";

    public static List<DossierComplet> DossiersExemple
    {
        get
        {
            if (DossierComplet.dossiersExemple == null)
            {
                DossierComplet.dossiersExemple = new List<DossierComplet>();
                // Identifiers run 1 to 50, and each creation date is i days before now, so dossier
                // 3 is dated three days back.
                for (int i = 1; i <= 50; i++)
                {
                    DossierComplet.dossiersExemple.Add(new DossierComplet
                    {
                        Identifiant = i,
                        Etat = RandomUtils.GenererInt(1, 5),
                        DateCreation = (DateTime.Now.AddDays(-i)).ToString("dd/MM/yyyy HH:mm:ss"),
                        Libelle = "Libelle " + i,
                        DocumentPrincipal = new Fichier
                        {
                            Identifiant = i,
                            Nom = "Document principal.pdf",
                            Contenu = Convert.FromBase64String(FichierBase64(i))
                        }
                    });
                }
            }
            return DossierComplet.dossiersExemple;
        }
        set
        {
            DossierComplet.dossiersExemple = value;
        }
    }

    /// <summary>
    /// The parity of the identifier picks the content: i = 4 gives fichier2, and i = 7 gives
    /// fichier1.
    /// </summary>
    static string FichierBase64(int i)
    {
        if (i % 2 == 0)
            return fichier2;
        else
            return fichier1;
    }

    /// <summary>
    /// Holds text already formatted as day/month/year with 24-hour time, not a DateTime.
    /// </summary>
    public string DateCreation { get; set; }
    public Fichier? DocumentPrincipal { get; set; }
    public int Etat { get; set; }
    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    /// <summary>
    /// Starts empty, and the sample dossiers leave it empty.
    /// </summary>
    public List<Fichier> Annexes { get; set; } = new List<Fichier>();
}
