namespace Module.Core.Modeles;

/// <summary>
/// Réponse du socle à l'ajout d'une annexe : son identifiant, son libellé et sa taille.
/// </summary>
public class ReponseCreationAnnexe
{
    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    public long Taille { get; set; }
}
