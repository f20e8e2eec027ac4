/*
 * Edits an external actor in a dialog: the language and country pickers call the search methods to
 * list choices and the change handlers to write the picked value into the actor, and saving
 * validates the form before closing the dialog. The dialog result carries the same actor object
 * that was passed in, so edits are applied to it directly.
 */
using Fluxor;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Humanizer;
using Module.Parapheur.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Module.Parapheur.Preparer.Modeles;

namespace Module.Parapheur.Preparer;
public partial class DialogActeurExterneEdition
{
    [CascadingParameter] MudDialogInstance MudDialog { get; set; } = default!;

    [Parameter] public EtapeActeurExterne ActeurExterne { get; set; }

    [Parameter] public bool EstSignatureAvancee { get; set; }

    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = default!;

    private MudForm? ActeurExterneMudform;

    private bool AfficherChampsLocalisation { get; set; }

    private async Task SauvegarderActeurExterneModifie()
    {
        // Without a bound form there is nothing to validate, so the dialog is dismissed as
        // cancelled.
        if (ActeurExterneMudform is null)
        {
            MudDialog.Cancel();
        }
        else
        {
            await ActeurExterneMudform.Validate();
            // An invalid form keeps the dialog open so the user can correct the fields.
            if (!ActeurExterneMudform.IsValid)
            {
                return;
            }
            if (ActeurExterne is not null)
            {
                MudDialog.Close(DialogResult.Ok(new DialogActeurExterneEditionResultat { ActeurExterne = ActeurExterne }));
            }
            else
            {
                MudDialog.Cancel();
            }
        }
    }

    private async Task AnnulerCreationActeurExterne()
    {
        MudDialog.Cancel();
    }

    private static async Task<IEnumerable<CodeLibelle>> RechercheLangue(string value, CancellationToken annulation)
    {
        await Task.Delay(0);
        var liste = Localisation.Langues();
        return RechercheBase(value, liste);
    }

    private static async Task<IEnumerable<CodeLibelle>> RecherchePays(string value, CancellationToken annulation)
    {
        await Task.Delay(0);
        var liste = Localisation.Pays();
        return RechercheBase(value, liste);
    }

    /// <summary>
    /// Reorders rather than filters: labels containing the text come first, then all the others, so
    /// every entry stays selectable; an empty text returns the list unchanged.
    /// </summary>
    private static IEnumerable<CodeLibelle> RechercheBase(string value, List<CodeLibelle> liste)
    {
        if (string.IsNullOrEmpty(value))
        {
            return liste;
        }

        // For "fr" on [Allemagne, France], only France contains it ignoring case, giving [France,
        // Allemagne].
        var premieresLignes = liste.Where(n => n.Libelle.Contains(value, StringComparison.InvariantCultureIgnoreCase));
        var listeRestante = liste.Except(premieresLignes);
        return premieresLignes.Concat(listeRestante);
    }

    private static void ChangementLangue(EtapeActeurExterne acteur, CodeLibelle lang)
    {
        acteur.Lang = lang;
    }

    private static void ChangementPays(EtapeActeurExterne acteur, CodeLibelle pays)
    {
        acteur.Pays = pays;
    }
}
