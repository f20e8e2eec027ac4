/*
 * Tracks one dossier during signing: its display severity and whether to sign it, true by default.
 */
using MudBlazor;
using Module.Actes.Modeles;

namespace Module.Actes.Signer.Dialogs
{
    class ProgressionDossier
    {
        public Dossier Dossier { get; set; }

        public Severity Etat { get; set; }

        public bool ASigner { get; set; } = true;
    }
}
