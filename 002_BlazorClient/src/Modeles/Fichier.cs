/*
 * Holds a file's identifier, name, raw byte content and index.
 */
namespace Module.Template.Modeles;

public class Fichier
{
    public int Identifiant { get; set; }
    public string Nom { get; set; }
    public byte[] Contenu { get; set; }
    public int Index { get; set; }
}
