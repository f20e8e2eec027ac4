namespace Partage.Composants.Modeles;

/// <summary>
/// Tri demandé : propriété, sens (« asc » ou « desc ») et dossiers à trier.
/// </summary>
public class ObjetTri<TItem>
{
    public string LibelleTri { get; set; }
    public string LibelleSensTri { get; set; }
    public List<TItem> Dossiers { get; set; } = new();
}
