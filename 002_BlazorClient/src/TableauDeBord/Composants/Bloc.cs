/*
 * Renders one dashboard block from its Lignes. If the option whose NomOption matches this block
 * asks for a pie chart, the values and their "label : value" captions go to the shared Diagramme.
 * Otherwise each line becomes a LigneBloc that links to the state list for the date range of the
 * cascading TableauDeBord.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Template.Helpers;
using Module.Template.TableauDeBord.Modeles;

namespace Module.Template.TableauDeBord.Composants;

/// <summary>
/// Lignes d'un bloc du tableau de bord, ou leur diagramme circulaire ; chaque ligne mène à la liste filtrée.
/// </summary>
public class Bloc : ComponentBase
{
    [Parameter] public string NomOption { get; set; } = string.Empty;
    [Parameter] public List<OptionTableauDeBord> Options { get; set; } = new();
    [Parameter] public List<Ligne> Lignes { get; set; } = new();
    [CascadingParameter] public TableauDeBord TableauDeBord { get; set; }

    /// <summary>
    /// Null when no option carries this block's name; the null check below then falls through to
    /// the list rendering.
    /// </summary>
    private OptionTableauDeBord CurrentOptions => Options.FirstOrDefault(o => o.NomOption == NomOption);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (CurrentOptions?.DiagrammeCirculaire == true)
        {
            builder.OpenComponent<Partage.Composants.TableauDeBord.Diagramme>(0);
            builder.AddComponentParameter(1, "InputData", Lignes.Select(l => (double)l.Valeur).ToArray());
            builder.AddComponentParameter(2, "InputLabels", Lignes.Select(l => $"{l.Libelle} : {l.Valeur}").ToArray());
            builder.CloseComponent();
            return;
        }

        foreach (Ligne ligne in Lignes)
        {
            // The sequence numbers 3 to 8 are tied to this source position and repeat on every
            // pass of the loop, as the render tree diffing expects.
            builder.OpenComponent<Partage.Composants.TableauDeBord.LigneBloc>(3);
            builder.AddComponentParameter(4, "Href", ObtenirHref(ligne));
            builder.AddComponentParameter(5, "IconeChip", ligne.Icone);
            builder.AddComponentParameter(6, "Libelle", ligne.Libelle);
            builder.AddComponentParameter(7, "Nombre", ligne.Valeur);
            // Adds a divider after every line except the last; the lines are compared by
            // reference.
            builder.AddComponentParameter(8, "AfficherDivider", Lignes.Last() != ligne);
            builder.CloseComponent();
        }
    }

    private string ObtenirHref(Ligne ligne)
    {
        (DateTime debut, DateTime fin) = TableauDeBord.RechercheDate.ObtenirDates();
        // The date range is written as yyyy-MM-dd, and the state segment is the label. For
        // example, a line with Etat 2 gives .../etats/Etat B/dateDebut/...; ExempleEtatA's route
        // reads this as Etats.
        return $"/template/exemple/etats/{Etat.ObtenirLibelle(ligne.Etat)}/dateDebut/{debut:yyyy-MM-dd}/dateFin/{fin:yyyy-MM-dd}";
    }
}
