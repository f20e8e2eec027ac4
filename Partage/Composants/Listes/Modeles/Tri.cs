namespace Partage.Composants.Listes.Modeles;

/// <summary>
/// Tri proposé dans une liste de dossiers.
/// </summary>
public class ElementTri
{
    public string Nom { get; set; }
    public string Libelle { get; set; }
    public bool EstCroissant { get; set; }
}

/// <summary>
/// Tri demandé : propriété, sens (« asc » ou « desc ») et dossiers à trier.
/// </summary>
public class ObjetTri<TItem>
{
    public string LibelleTri { get; set; }
    public string LibelleSensTri { get; set; }
    public List<TItem> Dossiers { get; set; } = new();
}
