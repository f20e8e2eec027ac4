using Fluxor;
using Microsoft.AspNetCore.Components;
using Module.Facture.Modeles;
using MudBlazor;

namespace Module.Facture.Reception.Actions
{
    public partial class Valider : ComponentBase
    {
        #region Parametres
        [Parameter] public EventCallback<List<Dossier?>> DossiersChanged { get; set; } = default!;

        /// <summary>
        /// Evènement déclenché lorsqu'une action est terminée
        /// </summary>
        [Parameter] public EventCallback OnActionTermine { get; set; } = default!;

        /// <summary>
        /// Evènement déclenché lorsqu'un dossier est supprimé
        /// </summary>
        [Parameter] public EventCallback OnSupprimerDossier { get; set; } = default!;

        /// <summary>
        /// Evènement déclenché lorsqu'on souhaite actualiser un dossier
        /// </summary>
        [Parameter] public EventCallback OnActualiserDossier { get; set; } = default!;

        /// <summary>
        /// Identifiant du bouton
        /// </summary>
        [Parameter] public string Id { get; set; } = default!;

        /// <summary>
        /// Détermine si le bouton est une icône ou pas
        /// </summary>
        [Parameter] public bool IsIcon { get; set; } = default!;

        /// <summary>
        /// Détermine le positionnement du sous menu
        /// </summary>
        [Parameter] public MudBlazor.Origin AnchorOrigin { get; set; } = MudBlazor.Origin.BottomLeft;
        #endregion

        #region Variables
        /// <summary>
        /// Fluxor store state, injected by the framework rather than passed as a parameter.
        /// </summary>
        [Inject] private IState<Authentification.Store.AuthentificationState> AuthentificationState { get; set; } = default!;
        [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; } = default!;

        /// <summary>
        /// Dossier(s) à traiter
        /// </summary>
        [Parameter] public List<Dossier?> Dossiers { get; set; } = new List<Dossier?>();

        /// <summary>
        /// Détermine si le bouton est désactivé (aucun dossier sélectionné)
        /// </summary>
        public bool ActiverBoutons
        {
            get
            {
                // True means the button is disabled: a null list, an empty list (Any is false) or
                // a list with no selected dossier all return true. Only one selected dossier is
                // needed to return false.
                return (Dossiers == null || Dossiers.Any(d => d.Selectionne) == false);
            }
        }
        #endregion
    }
}
