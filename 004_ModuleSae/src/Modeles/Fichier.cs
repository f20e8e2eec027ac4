/*
 * Plain data holder for a file's raw bytes, identifier, index and name.
 */
namespace Module.Sae.Modeles;

public class Fichier
{
    public byte[] Contenu { get; set; }
    public int Identifiant { get; set; }
    public int Index { get; set; }
    public string Nom { get; set; }
}
