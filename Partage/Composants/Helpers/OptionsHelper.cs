using Partage.Composants.TableauDeBord.Modeles;

namespace Partage.Composants.Helpers;

/// <summary>
/// Options des blocs de tableau de bord de chaque utilisateur, gardées le temps de la session.
/// </summary>
public static class OptionsHelper<T> where T : IOptionTableauDeBord, new()
{
    private static readonly Dictionary<string, T> options = new();

    public static T ObtenirOptions(string nomOption, string libelle, Authentification.Modeles.Authentification authentification)
    {
        string cle = $"{authentification?.Utilisateur?.Identifiant}:{nomOption}";
        lock (options)
        {
            if (!options.TryGetValue(cle, out T option))
                options[cle] = option = new T { NomOption = nomOption, Libelle = libelle };
            return option;
        }
    }
}
