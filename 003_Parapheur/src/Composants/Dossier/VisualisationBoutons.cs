/*
 * Picks, from the list state Etat, which action components to render for the open dossiers, and
 * passes each one the same display settings, callbacks and dossier list. The main actions render
 * only when AfficherPrincipaux is true, and AfficherUniquementPrincipaux stops rendering right
 * after them. Each action sits in its own region with a fixed sequence number, which keeps the
 * render tree stable when the set of actions changes between states. When an action replaces the
 * dossier list, the new list is stored here and then passed on through DossiersChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Parapheur.Modeles;
using Partage.Composants;

namespace Module.Parapheur.Composants.Dossier;

using Dossier = Module.Parapheur.Modeles.Dossier;

/// <summary>
/// Actions du dossier ouvert selon l'état de la liste : les principales (viser, signer, refuser, transmettre) au pied
/// de la visualisation, les autres dans le menu des actions.
/// </summary>
public class VisualisationBoutons : ComponentBase
{
    [Parameter] public List<Dossier> Dossiers { get; set; } = [];
    [Parameter] public EventCallback<List<Dossier>> DossiersChanged { get; set; }
    [Parameter] public EtatDossier Etat { get; set; }
    [Parameter] public bool AfficherUniquementPrincipaux { get; set; }
    [Parameter] public bool AfficherPrincipaux { get; set; } = true;
    [Parameter] public bool AfficherAnnulationVisaIndermediaire { get; set; }
    [Parameter] public ModeAffichage Affichage { get; set; } = ModeAffichage.Barre;
    [Parameter] public int Xs { get; set; } = 12;
    [Parameter] public int Lg { get; set; } = 6;
    [Parameter] public EventCallback Close { get; set; }
    [Parameter] public EventCallback OnActionTermine { get; set; }
    [Parameter] public EventCallback<Dossier> OnSupprimerDossier { get; set; }
    [Parameter] public EventCallback OnActualiserDossier { get; set; }
    [Parameter] public EventCallback OnClickVisaIntermediaire { get; set; }
    [Parameter] public EventCallback OnClickInterrompre { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (AfficherPrincipaux)
        {
            if (Etat == EtatDossier.EnPreparation) AjouterAction<Actions.Transmettre>(builder, 0);
            if (Etat == EtatDossier.EnAttenteVisa) AjouterAction<Actions.Viser>(builder, 1);
            if (Etat == EtatDossier.EnAttenteDeSignature) AjouterAction<Actions.Signer>(builder, 2);
            // In Suivi, Refuser also appears when the user is assistant on the current step of at
            // least one dossier; a null current step counts as false.
            if (Etat is EtatDossier.EnAttenteVisa or EtatDossier.EnAttenteDeSignature
                || (Etat == EtatDossier.Suivi && Dossiers.Any(d => d.EtapeEnCours?.UtilisateurEstAssistant ?? false)))
                AjouterAction<Actions.Refuser>(builder, 3);
        }
        if (AfficherUniquementPrincipaux) return;

        if (Etat == EtatDossier.EnPreparation)
        {
            AjouterAction<Actions.Copier>(builder, 10);
            // Supprimer is also added under sequence 20 in Suivi; the two never render together
            // because Etat holds only one value.
            AjouterAction<Actions.Supprimer>(builder, 11);
        }
        if (Etat is EtatDossier.EnAttenteVisa or EtatDossier.EnAttenteDeSignature)
        {
            AjouterAction<Actions.VisaIntermediaire>(builder, 12, OnClickVisaIntermediaire);
        }
        // L'émetteur d'un visa intermédiaire (ou son délégué) l'annule, même depuis le suivi.
        if (AfficherAnnulationVisaIndermediaire) AjouterAction<Actions.AnnulerVisaIntermediaire>(builder, 13);
        if (Etat == EtatDossier.EnAttenteVisa) AjouterAction<Actions.Recuperer>(builder, 14);
        if (Etat is EtatDossier.Suivi or EtatDossier.Cloturer) AjouterAction<Actions.Exporter>(builder, 15);
        if (Etat == EtatDossier.Suivi)
        {
            AjouterAction<Actions.Remord>(builder, 16);
            AjouterAction<Actions.Cloturer>(builder, 17);
            AjouterAction<Actions.Interrompre>(builder, 18, OnClickInterrompre);
            AjouterAction<Actions.Relancer>(builder, 19);
            AjouterAction<Actions.Supprimer>(builder, 20);
        }
    }

    /// <summary>
    /// Opening a region resets the inner sequence numbers, so every action can reuse 0 to 10 while
    /// the outer number tells the actions apart.
    /// </summary>
    private void AjouterAction<TAction>(RenderTreeBuilder builder, int sequence, EventCallback? onClick = null) where TAction : IComponent
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TAction>(0);
        // Etat is passed as its int value.
        builder.AddComponentParameter(1, "Etat", (int)Etat);
        builder.AddComponentParameter(2, "Affichage", Affichage);
        builder.AddComponentParameter(3, "Xs", Xs);
        builder.AddComponentParameter(4, "Lg", Lg);
        builder.AddComponentParameter(5, "OnActionTermine", OnActionTermine);
        builder.AddComponentParameter(6, "OnSupprimerDossier", OnSupprimerDossier);
        builder.AddComponentParameter(7, "OnActualiserDossier", OnActualiserDossier);
        // OnClick is passed only by the calls that supply one (VisaIntermediaire, Interrompre);
        // every other action receives no OnClick parameter.
        if (onClick.HasValue) builder.AddComponentParameter(8, "OnClick", onClick.Value);
        builder.AddComponentParameter(9, "Dossiers", Dossiers);
        // A new callback is created on each render. It stores the list here before notifying the
        // parent, so the next render of this component already has the new list.
        builder.AddComponentParameter(10, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, async valeur =>
        {
            Dossiers = valeur;
            await DossiersChanged.InvokeAsync(valeur);
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
