using System.Collections.Concurrent;

namespace Module.Core;

/// <summary>
/// Cache des réponses de l'API pour la session de l'utilisateur.
/// </summary>
public class CacheSession
{
    private readonly ConcurrentDictionary<string, object> valeurs = new();

    public T Obtenir<T>(string cle) => valeurs.TryGetValue(cle, out object valeur) && valeur is T t ? t : default;

    public void Ajouter<T>(string cle, T valeur) => valeurs[cle] = valeur;

    public void Supprimer(string cle) => valeurs.TryRemove(cle, out _);
}
