/*
 * Builds a dialog where the user picks a saved search profile, edits the module's criteria given
 * as ChildContent, and gets back the resulting IRecherche on Rechercher. On initialization it
 * creates a default criteria object when none was passed and the type is concrete, then matches it
 * to a profile by identifier or by identical JSON. Choosing a profile turns that profile's stored
 * criteria, object or JSON text, into the page's criteria type. The render tree is built by hand:
 * a profile selector only when profiles exist, a loading component or the criteria, then three
 * buttons.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Helpers.Modeles;

namespace Partage.Composants.RechercheAvancee;

/// <summary>
/// État du chargement des critères de la recherche avancée.
/// </summary>
public enum EtatRecherche
{
    EnCours,
    EnAttenteTermine
}

/// <summary>
/// Dialogue de recherche avancée : choix d'un profil, critères du module (ChildContent), puis Rechercher.
/// Ouvert tel quel, il ne propose que les profils.
/// </summary>
public class RechercheAvanceeBase<TRecherche> : ComponentBase where TRecherche : IRecherche
{
    [CascadingParameter] public MudDialogInstance MudDialog { get; set; }
    [Inject] public IDialogService DialogService { get; set; }

    [Parameter] public IRecherche Recherche { get; set; }
    [Parameter] public List<ProfilRecherche> Profils { get; set; } = new();

    public RenderFragment ChildContent { get; set; }
    public ProfilRecherche ProfilSelectionne { get; set; }
    public EtatRecherche Etat { get; set; } = EtatRecherche.EnCours;
    protected bool chargementCriteresRecherche = true;

    protected override void OnInitialized()
    {
        // Only a concrete TRecherche can be instantiated; when it is an interface, as when
        // PageBase opens the dialog with IRecherche and no criteria, Recherche stays null and no
        // profile is selected.
        if (Recherche == null && !typeof(TRecherche).IsInterface && !typeof(TRecherche).IsAbstract)
            Recherche = Activator.CreateInstance<TRecherche>();
        // Une recherche qui n'est celle d'aucun profil est gardée comme recherche temporaire (sans libellé).
        ProfilSelectionne = Recherche == null ? null : Profils?.FirstOrDefault(p => Recherche.IdProfil == p.Identifiant || IsEqualsRecherche(p.Recherche, Recherche))
            ?? new ProfilRecherche { Identifiant = Recherche.IdProfil, Recherche = Recherche };
        // Criteria are ready synchronously here, so the first render already shows ChildContent
        // instead of the loading component.
        chargementCriteresRecherche = false;
        Etat = EtatRecherche.EnAttenteTermine;
    }

    public virtual Task OnChangeProfil(ProfilRecherche profil)
    {
        ProfilSelectionne = profil;
        if (profil != null)
        {
            // An IRecherche stored in the profile is returned as the same object, so later edits
            // in the dialog change the profile's own criteria.
            Recherche = ConvertirRecherche(profil.Recherche);
            Recherche.IdProfil = profil.Identifiant;
        }
        StateHasChanged();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Both sides are compared as Newtonsoft JSON; a profile holding JSON text is first
    /// deserialized into the page's type so that default values serialize the same way on both
    /// sides.
    /// </summary>
    protected virtual bool IsEqualsRecherche(dynamic dynProfilRecherche, IRecherche recherche) =>
        JsonConvert.SerializeObject(ConvertirRecherche(dynProfilRecherche)) == JsonConvert.SerializeObject(recherche);

    /// <summary>
    /// Critères d'un profil (JSON ou objet) dans le modèle de recherche de la page.
    /// </summary>
    protected virtual IRecherche ConvertirRecherche(dynamic recherche)
    {
        object valeur = recherche;
        if (valeur is IRecherche deja)
            return deja;
        // The target type is the runtime type of the current criteria, so a dialog typed on
        // IRecherche still yields the module's concrete class; a null or empty value becomes "{}",
        // giving default criteria.
        Type type = Recherche?.GetType() ?? typeof(TRecherche);
        return (IRecherche)JsonConvert.DeserializeObject(valeur?.ToString() ?? "{}", type);
    }

    private void Reinitialiser()
    {
        // Keeps the concrete criteria type but drops every value and the selected profile.
        Recherche = (IRecherche)Activator.CreateInstance(Recherche?.GetType() ?? typeof(TRecherche));
        ProfilSelectionne = null;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddComponentParameter(1, "DialogContent", (RenderFragment)(contenu =>
        {
            if (Profils?.Count > 0)
            {
                contenu.OpenComponent<MudSelect<ProfilRecherche>>(2);
                contenu.AddComponentParameter(3, "Label", "Profil");
                contenu.AddComponentParameter(4, "Value", ProfilSelectionne);
                contenu.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<ProfilRecherche>(this, OnChangeProfil));
                contenu.AddComponentParameter(6, "ChildContent", (RenderFragment)(options =>
                {
                    foreach (ProfilRecherche profil in Profils)
                    {
                        options.OpenComponent<MudSelectItem<ProfilRecherche>>(7);
                        options.AddComponentParameter(8, "Value", profil);
                        options.CloseComponent();
                    }
                }));
                contenu.CloseComponent();
            }
            if (chargementCriteresRecherche)
            {
                contenu.OpenComponent<Chargement>(9);
                contenu.CloseComponent();
            }
            else
                contenu.AddContent(10, ChildContent);
        }));
        builder.AddComponentParameter(11, "DialogActions", (RenderFragment)(actions =>
        {
            Bouton(actions, 12, PartageResources.Annuler, Variant.Text, () => MudDialog?.Cancel());
            Bouton(actions, 13, "Réinitialiser", Variant.Text, Reinitialiser);
            // The current Recherche goes back as Data; PageBase applies it only when the dialog is
            // not cancelled and Data is an IRecherche.
            Bouton(actions, 14, PartageResources.Recherche, Variant.Filled, () => MudDialog?.Close(DialogResult.Ok(Recherche)));
        }));
        builder.CloseComponent();
    }

    private void Bouton(RenderTreeBuilder builder, int sequence, string texte, Variant variante, Action action)
    {
        // The region gives each button its own sequence numbering, so all three can reuse 0 to 4.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "Variant", variante);
        builder.AddComponentParameter(2, "Color", Color.Primary);
        builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, action));
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(b => b.AddContent(0, texte)));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
