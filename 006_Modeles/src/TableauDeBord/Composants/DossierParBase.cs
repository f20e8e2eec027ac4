using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Helios.TableauDeBord.Modeles;

namespace Module.Helios.TableauDeBord.Composants;

/// <summary>
/// Lignes d'un bloc du tableau de bord Helios (nombre de flux par état), ou leur diagramme circulaire ;
/// chaque ligne mène à la corbeille filtrée sur ses états et la période.
/// </summary>
public class DossierParBase : ComponentBase
{
    [Parameter] public List<HeliosTableauDeBord> Dossiers { get; set; } = new();
    [Parameter] public string NomOption { get; set; } = string.Empty;
    [Parameter] public List<OptionTableauDeBord> Options { get; set; } = new();
    [Parameter] public string Titre { get; set; }
    [CascadingParameter] public TableauDeBord TableauDeBord { get; set; }

    /// <summary>
    /// Null when no entry in Options carries NomOption. BuildRenderTree reads it with ?. so a
    /// missing option means the line view.
    /// </summary>
    public OptionTableauDeBord CurrentOptions => Options.FirstOrDefault(o => o.NomOption == NomOption);

    private string ObtenirHref(HeliosTableauDeBord ligne)
    {
        (DateTime debut, DateTime fin) = TableauDeBord.RechercheDate.ObtenirDates();
        // Both bounds are formatted as yyyy-MM-dd, so any time of day from ObtenirDates is dropped
        // from the link.
        var periode = $"dateDebut/{debut:yyyy-MM-dd}/dateFin/{fin:yyyy-MM-dd}";
        var etats = ligne.EtatMsg ?? new List<int>();
        // A label "Nature : Etat" splits into two parts. A label without the separator, or a null
        // label, gives a single part, so morceaux[^1] is then the whole label or an empty string.
        var morceaux = (ligne.Libelle ?? string.Empty).Split(" : ");

        // Flux à émettre : chaque corbeille de travail a sa page (Préparer n'a de période qu'avec une nature)
        if (etats.Count == 1 && etats[0] == (int)Module.Helios.Modeles.EtatMessage.EnPreparation)
            return $"/helios/preparer/nature/{(morceaux.Length == 2 ? morceaux[0] : "PESV2")}/{periode}";
        if (etats.Count == 1 && etats[0] == (int)Module.Helios.Modeles.EtatMessage.EnAttenteDeSignature)
            return $"/helios/signer/{periode}";
        if (etats.Count == 1 && etats[0] == (int)Module.Helios.Modeles.EtatMessage.EnAttenteEnvoi)
            return $"/helios/viser/{periode}";

        // Flux envoyés ou reçus : liste filtrée sur les libellés d'états, et sur la nature pour les autres flux (« Nature : Etat »)
        var page = etats.Contains((int)Module.Helios.Modeles.EtatMessage.Recu) || etats.Contains((int)Module.Helios.Modeles.EtatMessage.Traite) ? "reception" : "envoi";
        // Un flux acquitté garde l'état « AR reçu » : son libellé (Acquittement positif, Anomalies métier) est celui de la ligne
        var libelles = string.Join(",", etats.Select(e => e == (int)Module.Helios.Modeles.EtatMessage.AccuseReceptionRecu
            ? morceaux[^1]
            : Module.Helios.Modeles.EtatMessages.ObtenirLibelle((Module.Helios.Modeles.EtatMessage)e, page == "reception")).Distinct());
        // The nature segment is added only for exactly two parts. A label with two separators
        // takes the route without a nature.
        return morceaux.Length == 2
            ? $"/helios/{page}/etats/{libelles}/nature/{morceaux[0]}/{periode}"
            : $"/helios/{page}/etats/{libelles}/{periode}";
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The chart mode is tested before the empty check, so an empty list in chart mode renders
        // an empty chart rather than the "Aucun flux" message.
        if (CurrentOptions?.DiagrammeCirculaire == true)
        {
            builder.OpenComponent<Partage.Composants.TableauDeBord.Diagramme>(0);
            // Values and labels come from the same list in the same order, so index i of both
            // arrays describes the same line.
            builder.AddComponentParameter(1, "InputData", Dossiers.Select(d => (double)d.Valeur).ToArray());
            builder.AddComponentParameter(2, "InputLabels", Dossiers.Select(d => $"{d.Libelle} : {d.Valeur}").ToArray());
            builder.CloseComponent();
            return;
        }

        if (Dossiers.Count == 0)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "bloc-vide pa-4 mud-text-secondary");
            builder.AddContent(5, $"Aucun flux ({Titre})");
            builder.CloseElement();
            return;
        }

        foreach (HeliosTableauDeBord ligne in Dossiers)
        {
            builder.OpenComponent<Partage.Composants.TableauDeBord.LigneBloc>(6);
            builder.AddComponentParameter(7, "Href", ObtenirHref(ligne));
            builder.AddComponentParameter(8, "Libelle", ligne.Libelle);
            builder.AddComponentParameter(9, "Nombre", ligne.Valeur);
            // Every line gets a divider except the one that compares equal to the last element.
            builder.AddComponentParameter(10, "AfficherDivider", Dossiers.Last() != ligne);
            builder.CloseComponent();
        }
    }
}
