/*
 * Identifier-and-label pair that can also carry a file hash; the two-argument constructor leaves
 * HashFichier null.
 */
namespace Module.Core.Modeles;

public class IdLibelle
{
    public IdLibelle()
    {
    }

    public IdLibelle(int identifiant, string libelle)
    {
        Identifiant = identifiant;
        Libelle = libelle;
    }

    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    public string HashFichier { get; set; }
}
