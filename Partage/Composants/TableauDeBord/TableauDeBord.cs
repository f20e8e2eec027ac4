using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants.Champs;
using Partage.Composants.Modeles;
using Partage.Composants.TableauDeBord.Modeles;

namespace Partage.Composants.TableauDeBord;

/// <summary>
/// Tableau de bord d'un module : choix de la période, puis les blocs que le module charge (Charger) dans blocElements.
/// Le tableau de bord se transmet en cascade à ses blocs sous son propre type.
/// </summary>
public class TableauDeBord : ComponentBase
{
    [Inject] public IState<AuthentificationState> AuthentificationState { get; set; }
    [Inject] public NavigationManager Navigation { get; set; }

    [Parameter] public string NomModule { get; set; }
    [Parameter] public bool AfficherRechercheDate { get; set; } = true;

    /// <summary>Titre affiché à la place de « Tableau de bord {NomModule} » quand un module en donne un.</summary>
    public string Titre { get; set; }

    public RechercheConfigurationDate RechercheDate { get; set; } = new() { Code = CodeDate.TrenteDerniersJours };

    protected DateTime dateDebut;
    protected DateTime dateFin;
    protected List<RenderFragment> blocElements = new();
    protected bool chargement;

    protected override Task OnInitializedAsync() => Recharger();

    protected virtual Task Charger() => Task.CompletedTask;

    /// <summary>
    /// Recharge les blocs pour la période choisie.
    /// </summary>
    public async Task Recharger()
    {
        chargement = true;
        (dateDebut, dateFin) = RechercheDate.ObtenirDates();
        await Charger();
        chargement = false;
        StateHasChanged();
    }

    /// <summary>Recharge les blocs (alias de Recharger appelé par les modules).</summary>
    public Task Initialiser() => Recharger();

    /// <summary>Affiche le chargement en attendant qu'un autre composant fournisse les données.</summary>
    public void ActiverChargement()
    {
        chargement = true;
        StateHasChanged();
    }

    public Task OnOptionChanged(IOptionTableauDeBord option)
    {
        StateHasChanged();
        return Task.CompletedTask;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent(0, typeof(CascadingValue<>).MakeGenericType(GetType()));
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)Contenu);
        builder.CloseComponent();
    }

    private void Contenu(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "tableau-de-bord d-flex align-center flex-wrap gap-4 mb-4");
        builder.OpenComponent<MudText>(2);
        builder.AddComponentParameter(3, "Typo", Typo.h5);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(texte => texte.AddContent(5, Titre ?? $"Tableau de bord {NomModule}")));
        builder.CloseComponent();
        if (AfficherRechercheDate)
        {
            builder.OpenComponent<RechercheDateTableauDeBord>(6);
            builder.AddComponentParameter(7, "RechercheDate", RechercheDate);
            builder.AddComponentParameter(8, "RechercheDateChanged", EventCallback.Factory.Create<RechercheConfigurationDate>(this, valeur => RechercheDate = valeur));
            builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, Recharger));
            builder.CloseComponent();
        }
        builder.CloseElement();

        if (chargement)
        {
            builder.OpenComponent<Chargement>(10);
            builder.CloseComponent();
        }

        builder.OpenComponent<MudGrid>(11);
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(grille =>
        {
            foreach (RenderFragment bloc in blocElements)
            {
                grille.OpenComponent<MudItem>(13);
                grille.AddComponentParameter(14, "xs", 12);
                grille.AddComponentParameter(15, "md", 6);
                grille.AddComponentParameter(16, "lg", 4);
                grille.AddComponentParameter(17, "ChildContent", bloc);
                grille.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
