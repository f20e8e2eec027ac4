using Microsoft.AspNetCore.Components;
using Partage.Composants.Modeles;

namespace Partage.Composants.Listes;

/// <summary>
/// Partie « liste » d'une page de dossiers : chaque module la dessine (liste et visualisation à côté).
/// </summary>
public class ListeBase<TItem> : ComponentBase where TItem : class, IDossier
{
    public ListeDossiers<TItem> ListeDossiers { get; set; }

    public virtual Task OuvrirVisualisation(TItem dossier) => Task.CompletedTask;

    public Task OnHiddenVisualisation(bool masquee) => Task.CompletedTask;

    public async Task Actualiser(bool initialiser = true, bool selectionnerPremier = false)
    {
        if (ListeDossiers?.Liste == null)
            return;
        if (initialiser)
            await ListeDossiers.Liste.Initialiser();
        if (selectionnerPremier)
            await ListeDossiers.Liste.SelectionnerPremierDossier();
    }
}
