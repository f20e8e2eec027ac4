/*
 * Downloads several dossiers as one aggregate for a single form model. Executer works on the
 * selected dossiers, or on all of them when none are selected. It requires exactly one distinct
 * model among them, then sends the model's label and id and the dossier ids to
 * ClientConsultation.TelechargerParModele. The outcome is shown in the Snackbar, and the boolean
 * result is returned.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using Module.Formulaire.ClientApi;
using Module.Formulaire.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Module.Formulaire.Composants.Actions;

public class AgregerParModele : BoutonAction<Dossier>
{
    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = null!;
    [Inject] public Consultation ClientConsultation { get; set; } = null!;
    [Inject] public IJSRuntime JsRuntime { get; set; } = null!;

    protected override void OnInitialized()
    {
        Libelle = "Par modèle";
        Icone = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";
        VerifierPresenceDossiers = false;
        base.OnInitialized();
    }

    public async override Task<bool> Executer()
    {
        List<Dossier> dossiersATelecharger = DossiersSelectionnes.Any() ? DossiersSelectionnes : Dossiers;

        // The id and label are compared as a pair. Dossiers on models (4,"A") and (4,"A") give one
        // pair, while (4,"A") and (5,"B") give two and are rejected.
        List<(int IdModele, string LibelleModele)> modelesUniques = [.. dossiersATelecharger
            .Select(d => (d.IdentifiantFormulaire, d.LibelleModele))
            .Distinct()];

        // An empty list also fails here, because it yields zero pairs.
        if (modelesUniques == null || modelesUniques.Count != 1)
        {
            Snackbar.Add("Les lignes sélectionnées doivent toute appartenir au même modèle de formulaire.", Severity.Error);
            return false;
        }

        string libelleModele = modelesUniques.First().LibelleModele;
        int idModele = modelesUniques.First().IdModele;
        List<int> idsDossiers = [.. dossiersATelecharger.Select(d => d.Identifiant)];
        bool receptionneDuFormulaire = false;

        await ClientConsultation.TelechargerParModele(libelleModele, idModele, idsDossiers, receptionneDuFormulaire, JsRuntime);

        // The singular text is chosen only when exactly one dossier is selected. With no
        // selection, every dossier is downloaded but the count is 0, so the plural text is shown.
        string message = DossiersSelectionnes.Count == 1 ? "Le formulaire a été téléchargé avec succès." : "Les formulaires ont été téléchargés avec succès.";
        Snackbar.Add(message, Severity.Success);
        return true;
    }
}
