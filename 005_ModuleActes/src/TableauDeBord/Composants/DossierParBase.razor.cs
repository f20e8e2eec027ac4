/*
 * Renders one dashboard block of act counts, either as a pie chart or as a list of link rows,
 * depending on the DiagrammeCirculaire flag of the option whose NomOption matches this block. The
 * parent TableauDeBord passes Dossiers, Options, NomOption and Chargement as parameters and also
 * cascades itself, which supplies the date range placed in every row link. Each row's link is
 * chosen from the entry's Index and ends with the start and end dates formatted as yyyy-MM-dd.
 * After each render, MenuOptions, when it is set, is hidden if the list has no entries.
 */
using Humanizer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Module.Actes.ClientApi;
using Module.Actes.Helpers;

namespace Module.Actes.TableauDeBord.Composants;

public class DossierParBase : ComponentBase
{
    [Parameter] public List<Modeles.ActesTableauDeBord> Dossiers { get; set; } = new();
    [Parameter] public bool Chargement { get; set; }
    [Parameter] public string NomOption { get; set; } = string.Empty;
    [Parameter] public List<Modeles.OptionTableauDeBord> Options { get; set; } = new();
    /// <summary>
    /// The cascaded parent replaces this default; ObtenirDates reads its RechercheDate to build row
    /// links.
    /// </summary>
    [CascadingParameter] public TableauDeBord TableauDeBord { get; set; } = new();

    /// <summary>
    /// Returns the first option whose NomOption equals this block's NomOption, or null when none
    /// matches.
    /// </summary>
    public Modeles.OptionTableauDeBord CurrentOptions => Options.FirstOrDefault(o => o.NomOption == NomOption);
    protected virtual string IconEmpty { get; set; }
    protected virtual string TexteEmpty { get; set; }
    protected virtual string Titre { get; set; }
    protected MenuOptions MenuOptions;

    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Called once from OnInitializedAsync, before the first render; empty here so that subclasses
    /// can override it.
    /// </summary>
    public virtual void SetHiddenOptionsValue()
    {
    }

    protected override void OnAfterRender(bool firstRender)
    {
        if (MenuOptions is not null)
        {
            // With zero entries HiddenOptions becomes true; with three entries it becomes false.
            MenuOptions.HiddenOptions = !Dossiers.Any();
        }

        base.OnAfterRender(firstRender);
    }

    protected override Task OnInitializedAsync()
    {
        SetHiddenOptionsValue();

        return base.OnInitializedAsync();
    }

    /// <summary>
    /// Values are sorted ascending and converted to double, in the same order as GetChartLables, so
    /// each label stays paired with its value: entries A=5 and B=2 give [2, 5].
    /// </summary>
    private double[] GetChartData()
    {
        return Dossiers
            .OrderBy(m => m.Valeur)
            .Select(a => a.Valeur)
            .ToList().ConvertAll(Convert.ToDouble).ToArray();
    }

    private string[] GetChartLables()
    {
        // Same ascending sort as GetChartData; the entries A=5 and B=2 give ["B : 2", "A : 5"].
        return Dossiers
            .OrderBy(m => m.Valeur)
            .Select(a => $"{a.Libelle} : {a.Valeur}").ToArray();
    }

    private (string dateDebutString, string dateFinString) ObtenirDates()
    {
        // The dashboard's date search yields the period, and both ends are formatted as
        // year-month-day for the URL segments.
        var (dateDebut, dateFin) = TableauDeBord.RechercheDate.ObtenirDates();

        return (dateDebut.ToString("yyyy-MM-dd"),
            dateFin.ToString("yyyy-MM-dd"));
    }

    /// <summary>
    /// A null entry, an Index of 0 or -1, or any unlisted Index leads back to the dashboard root.
    /// Indexes 12, 13 and 15 lead to the signing, visa and preparation lists. Indexes 1 to 9 and 14
    /// lead to the history filtered by state labels from Etat. Indexes 200 to 203 lead to follow-up
    /// filtered by a fixed nature text.
    /// </summary>
    private string ObtenirHref(Modeles.ActesTableauDeBord actes)
    {
        if (actes == null)
        {
            return "/actes/tableaudebord";
        }

        if (actes.Index is 0 or -1)
        {
            return "/actes/tableaudebord";
        }

        // The dates are computed only after the early returns, so the fallback links never need
        // the cascaded date search.
        var (dateDebutString, dateFinString) = ObtenirDates();
        var result = actes.Index switch
        {
            13 => "/actes/viser/dateDebut/" + dateDebutString + "/dateFin/" + dateFinString,
            12 => "/actes/signer/dateDebut/" + dateDebutString + "/dateFin/" + dateFinString,
            15=> "/actes/preparer/dateDebut/" + dateDebutString + "/dateFin/" + dateFinString,

            2 => $"/actes/historique/etats/{Etat.ObtenirLibelle(3)}/dateDebut/{dateDebutString}/dateFin/{dateFinString}",
            8 => $"/actes/historique/etats/{Etat.ObtenirLibelle(8)}/dateDebut/{dateDebutString}/dateFin/{dateFinString}",
            5 => $"/actes/historique/etats/{Etat.ObtenirLibelle(5)}/dateDebut/{dateDebutString}/dateFin/{dateFinString}",
            7 => $"/actes/historique/etats/{Etat.ObtenirLibelle(7)}/dateDebut/{dateDebutString}/dateFin/{dateFinString}",
            4 => $"/actes/historique/etats/{Etat.ObtenirLibelle(4)}/dateDebut/{dateDebutString}/dateFin/{dateFinString}",
            6 => $"/actes/historique/etats/{Etat.ObtenirLibelle(6)}/dateDebut/{dateDebutString}/dateFin/{dateFinString}",
            3 => $"/actes/historique/etats/{Etat.ObtenirLibelle(3)}/dateDebut/{dateDebutString}/dateFin/{dateFinString}",
            9 => $"/actes/historique/etats/{string.Join(",", Etat.ObtenirLibelles([9, 5]))}/dateDebut/{dateDebutString}/dateFin/{dateFinString}",
            1 => $"/actes/historique/etats/{Etat.ObtenirLibelle(1)}/dateDebut/{dateDebutString}/dateFin/{dateFinString}",
            14 => $"/actes/historique/etats/{Etat.ObtenirLibelle(14)}/dateDebut/{dateDebutString}/dateFin/{dateFinString}",

            200 => "/actes/suivi/natureSuivi/Envoi de courrier simple/dateDebut/" + dateDebutString + "/dateFin/" + dateFinString,
            201 => "/actes/suivi/natureSuivi/Demande de pièces complémentaires/dateDebut/" + dateDebutString + "/dateFin/" + dateFinString,
            202 => "/actes/suivi/natureSuivi/Lettre d'observations/dateDebut/" + dateDebutString + "/dateFin/" + dateFinString,
            203 => "/actes/suivi/natureSuivi/Déféré tribunal administratif/dateDebut/" + dateDebutString + "/dateFin/" + dateFinString,
            _ => "/actes/tableaudebord"
        };

        return result;
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // CurrentOptions is dereferenced directly, so a matching option must exist in Options when
        // this block renders.
        if (CurrentOptions.DiagrammeCirculaire)
        {
            __builder.OpenComponent<Partage.Composants.TableauDeBord.Diagramme>(0);
            __builder.AddComponentParameter(1, "InputData", GetChartData());
            __builder.AddComponentParameter(2, "InputLabels", GetChartLables());
            __builder.CloseComponent();
        }
        else
        {
            foreach (var actes in Dossiers)
            {
                __builder.OpenComponent<Partage.Composants.TableauDeBord.LigneBloc>(3);
                __builder.AddComponentParameter(4, "Href", ObtenirHref(actes));
                __builder.AddComponentParameter(5, "IconeChip", actes.Icon);
                __builder.AddComponentParameter(6, "Libelle", actes.Libelle);
                __builder.AddComponentParameter(7, "Nombre", actes.Valeur);
                // The divider is drawn under every row except the one equal to the last entry, so
                // no line follows the final row.
                __builder.AddComponentParameter(8, "AfficherDivider", Dossiers is not null && Dossiers.Last() != actes);
                __builder.CloseComponent();
            }
        }
    }
}
