namespace Authentification.Modeles;

/// <summary>
/// Élément identifié et libellé (organisation, service...).
/// </summary>
public class Element<T>
{
    public T Identifiant { get; set; }
    public string Libelle { get; set; }
}
