/*
 * Approves the selected dossiers through the Signature API client after a confirmation dialog.
 * Dossiers are removed from the list only when the server reports the approval was done.
 */
using Microsoft.AspNetCore.Components;
using Module.Parapheur.Composants.Pages;
using Module.Parapheur.Viser.Composants;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using static Partage.Composants.IconBouton;

namespace Module.Parapheur.Composants.Actions
{
    public partial class Viser : BoutonAction<Modeles.Dossier>
    {
        protected override void OnInitialized()
        {
            Libelle = Resources.ActionLibelleViser;
            Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>";
            Type = IconBouton.TypeBouton.Standard;
            Variant = Variant.Filled;

            base.OnInitialized();
        }


        public override async Task<bool> Executer()
        {
            // The default message depends only on the count. If at least one dossier's current
            // step grants the right by delegation, it is replaced: for example, 5 selected with 2
            // delegated formats the text with 5 and 2.
            var message = ResourcesHelper.MessageDossiersAViser(DossiersSelectionnes.Count);
            var delegations = DossiersSelectionnes.Count(dossier => dossier.EtapeEnCours.UtilisateurPossedeDroitParDelegation);

            if (delegations >= 1)
            {
                message = ResourcesHelper.AdapterEtesVousSur(string.Format(Resources.ConfirmationDossiersAViserAvecDelegations, DossiersSelectionnes.Count, delegations));
            }

            if (!await DemanderValidation(Resources.TitreViser, message))
            {
                return false;
            }

            foreach (var dossier in DossiersSelectionnes)
            {
                // A false result leaves the dossier in the list without any message here.
                if (await ClientSignature.ActionServeurSiPossibleViser(dossier))
                {
                    await SupprimerDossier(dossier);
                }
            }

            // Returns true once confirmed, whatever the individual results.
            return true;

        }









        [Inject]
        Module.Parapheur.ClientApi.Signature ClientSignature { get; set; }

        [Inject]
        Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    }
}
