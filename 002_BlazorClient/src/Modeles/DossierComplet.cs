/*
 * Builds fifty sample folders on first request and keeps them in a static list that callers can
 * read or replace. Each folder gets a random state and a creation date counted back from now. Its
 * main PDF is decoded from one of two embedded Base64 texts, which are loaded once when the type
 * is initialised.
 */
using Partage.Helpers;
namespace Module.Template.Modeles;

public partial class DossierComplet
{
    private static List<DossierComplet>? dossiersExemple;

    private static readonly string fichier1 = LireExemple(@"wwwroot/Exemples/Documents/fichier1.txt");
    private static readonly string fichier2 = LireExemple(@"wwwroot/Exemples/Documents/fichier2.txt");

    public int Identifiant { get; set; }
    public Fichier DocumentPrincipal { get; set; }
    public List<Fichier> Annexes { get; set; } = new List<Fichier>();
    public string Libelle { get; set; }
    public int Etat { get; set; }
    public string? DateCreation { get; set; }

    public static List<DossierComplet> DossiersExemple
    {
        get
        {
            // The list is built once and reused, and assigning null through the setter makes the
            // next read rebuild it.
            if (dossiersExemple is null)
            {
                dossiersExemple = new List<DossierComplet>();
                // Identifiers run from 1 to 50, and folder i is dated i days before now, so folder
                // 3 is three days old.
                for (int i = 1; i <= 50; i++)
                {
                    dossiersExemple.Add(
                         new DossierComplet
                         {
                             Identifiant = i,
                             Etat = RandomUtils.GenererInt(1, 5),
                             Libelle = "Libelle " + i,
                             DateCreation = DateTime.Now.AddDays(-i).ToString("dd/MM/yyyy HH:mm:ss"),
                             DocumentPrincipal = new()
                             {
                                 Identifiant = i,
                                 Nom = "Document principal.pdf",
                                 Contenu = Convert.FromBase64String(FichierBase64(i))
                             }
                         }
                     );
                }
            }

            return dossiersExemple;
        }
        set
        {
            dossiersExemple = value;
        }
    }

    // Les documents d'exemple sont embarqués dans l'assemblage : le navigateur n'a pas de système de fichiers.
    private static string LireExemple(string chemin)
    {
        // The path string is used as the manifest resource name as written.
        using var flux = typeof(DossierComplet).Assembly.GetManifestResourceStream(chemin);
        return new StreamReader(flux!).ReadToEnd();
    }

    static string FichierBase64(int i)
    {
        // Parity picks the content: folder 4 gets fichier2 and folder 5 gets fichier1.
        if (i % 2 == 0)
        {
            return fichier2;
        }
        else
        {
            return fichier1;
        }
    }
}
