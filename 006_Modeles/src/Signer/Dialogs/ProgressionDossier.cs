/*
 * Tracks a dossier with a signing flag, true by default, and a Severity state.
 */
using MudBlazor;

namespace Module.Helios.Signer.Dialogs
{
    internal class ProgressionDossier
    {
        public Modeles.Dossier Dossier { get; set; }

        public bool ASigner { get; set; } = true;

        public Severity Etat { get; set; }
    }
}
