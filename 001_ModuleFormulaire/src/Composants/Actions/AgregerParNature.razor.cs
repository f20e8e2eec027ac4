/*
 * Downloads several dossiers as one aggregate for a nature they all share. Executer intersects the
 * IdsNature lists of the target dossiers. If a single nature is left, that nature is used;
 * otherwise it falls back to the first common nature that also appears in NaturesSelectionnees.
 * The chosen id, the first dossier's nature label and the dossier ids go to
 * ClientConsultation.TelechargerParNature. Any failure, including a thrown exception, ends in an
 * error Snackbar and a false result.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Module.Formulaire.ClientApi;
using Module.Formulaire.Modeles;
using Module.Parapheur.Helpers;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Module.Formulaire.Composants.Actions;

public class AgregerParNature : BoutonAction<Dossier>
{
    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = null!;
    [Inject] public Consultation ClientConsultation { get; set; } = null!;
    [Inject] public IJSRuntime JsRuntime { get; set; } = null!;

    [Parameter] public IEnumerable<int> NaturesSelectionnees { get; set; } = [];

    protected override void OnInitialized()
    {
        Libelle = "Par nature";
        Icone = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";
        base.OnInitialized();
    }

    public async override Task<bool> Executer()
    {
        List<Dossier> dossiersATelecharger = DossiersSelectionnes.Any() ? DossiersSelectionnes : Dossiers;

        // Stays null until the running intersection shrinks to exactly one nature.
        int? idTypeDocument = null;
        List<int> naturesCommunes = [];
        // Trace: A {1,2,3}, then B {2,3}, then C {3} narrows the common set to {3}, so
        // idTypeDocument becomes 3.
        foreach (Dossier dossier in dossiersATelecharger)
        {
            // Once a nature has been fixed, any later dossier that lacks it fails at once, before
            // the intersection is recomputed.
            if (idTypeDocument != null && !dossier.IdsNature.Contains((int)idTypeDocument))
            {
                Snackbar.Add("Les lignes sélectionnées doivent posséder au moins une nature en commun.", Severity.Error);
                return false;

            }

            // The first dossier seeds the common set with its own list. Without this, intersecting
            // with the initial empty list would always give an empty set.
            if (dossier == dossiersATelecharger[0]) naturesCommunes = dossier.IdsNature;

            naturesCommunes = naturesCommunes.Intersect(dossier.IdsNature).ToList();

            // This triggers only at exactly one nature. Several common natures leave the choice to
            // the fallback below.
            if(naturesCommunes.Count == 1)
            {
                idTypeDocument = naturesCommunes.First();
            }
        }

        // Example: A {1,2} and B {1,2} leave {1,2}. With NaturesSelectionnees {2,5}, the fallback
        // picks 2. An empty dossier list or an empty intersection leaves the id null.
        idTypeDocument ??= naturesCommunes.Intersect(NaturesSelectionnees).Select(n => (int?)n).FirstOrDefault();
        if (idTypeDocument == null)
        {
            Snackbar.Add("Les lignes sélectionnées doivent posséder au moins une nature en commun.", Severity.Error);
            return false;
        }

        // The label comes from the first dossier, not from the nature that was chosen.
        string libelleNature = dossiersATelecharger.First().LibelleNature;

        try
        {
            // Récupérer les IDs des dossiers
            List<int> idsDossiers = [.. dossiersATelecharger.Select(d => d.Identifiant)];

            await ClientConsultation.TelechargerParNature(libelleNature, (int)idTypeDocument!, idsDossiers, JsRuntime);
        }
        catch (Exception ex)
        {
            Snackbar.Add(ex.Message, Severity.Error);
            return false;
        }

        // The count uses DossiersSelectionnes, so downloading every dossier with nothing selected
        // shows the plural text.
        string message = DossiersSelectionnes.Count == 1 ? "Le formulaire a été téléchargé avec succès." : "Les formulaires ont été téléchargés avec succès.";
        Snackbar.Add(message, Severity.Success);
        return true;
    }
}
