/*
 * Supplies the values an icon bar shows for one Dossier, all read from the Dossier parameter,
 * which must be set before any of these members run. It computes a deadline colour, a
 * message-count tooltip, a signature-type letter and tooltip, whether any circuit step is a
 * signature, and a placement tooltip.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Module.Parapheur.Modeles;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Composants.Informations;

namespace Module.Parapheur.Composants;

public partial class IconesInformations : ComponentBase
{
    [Parameter]
    public Modeles.Dossier Dossier { get; set; } = null!;

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;

    /// <summary>
    /// Turns red once the deadline is seven days away or less, or already past; for example, a
    /// deadline 5 days from the local now gives Error, and 10 days gives Default.
    /// </summary>
    private Color GetColorDateLimite(DateTime dateLimite)
    {
        if (dateLimite.AddDays(-7) <= DateTime.Now)
        {
            return Color.Error;
        }
        else
        {
            return Color.Default;
        }
    }

    public string CouleurDesactivee => Colors.Gray.Lighten1;

    private string TooltipNombreMessages()
    {
        // The singular text is used only for exactly one message; zero uses the plural.
        return string.Format(Dossier.NombreMessages == 1 ? Resources.TooltipNombreMessage : Resources.TooltipNombreMessages, Dossier.NombreMessages);
    }

    private string ObtenirRessourceTooltip()
    {
        // Any value outside the three listed types, unknown ones included, falls back to the
        // electronic tooltip.
        return Dossier.TypeSignatureDossier switch
        {
            (int)TypeSignature.Manuscrite => Resources.IconeTooltipSignatureManuscript,
            (int)TypeSignature.Scannee => Resources.IconeTooltipSignatureScannee,
            (int)TypeSignature.Horodatee => Resources.IconeTooltipSignatureHorodatee,
            _ => Resources.IconeTooltipSignatureElectronique
        };
    }

    private string ObtenirLettreSignature()
    {
        // Uses the same mapping as the tooltip, so the letter and the tooltip always agree.
        return Dossier.TypeSignatureDossier switch
        {
            (int)TypeSignature.Manuscrite => "M",
            (int)TypeSignature.Scannee => "S",
            (int)TypeSignature.Horodatee => "H",

            _ => "E",
        };
    }

    private bool ContientEtapeSignature()
    {
        // Checks previous, current, then next steps. The current step may be null, but both lists
        // must be non-null for Exists.
        if (Dossier.EtapePrecedentes.Exists(d => d.TypeEtape == (int)Modeles.Circuit.TypeEtape.Signature))
        {
            return true;
        }

        if (Dossier.EtapeEnCours?.TypeEtape == (int)Modeles.Circuit.TypeEtape.Signature)
        {
            return true;
        }

        if (Dossier.EtapesSuivantes.Exists(d => d.TypeEtape == (int)Modeles.Circuit.TypeEtape.Signature))
        {
            return true;
        }

        return false;
    }

    private string TooltipNombreEmplacement()
    {
        // The second argument is the expected total, signatories times files; for example, 2
        // signatories and 3 files give 6.
        return string.Format(Dossier.NombreEmplacements > 1 ? Resources.EmplacementsDefinis : Resources.EmplacementDefini, Dossier.NombreEmplacements, Dossier.NombreSignataires * Dossier.NombreFichiersASigner);
    }

    private bool AfficherNombreEmplacements()
    {
        return Dossier.NombreSignataires > 0;
    }
}
