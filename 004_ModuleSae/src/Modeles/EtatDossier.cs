/*
 * Dossier states with display texts from Description; Erreur, value 0, has no description.
 */
using System.ComponentModel;

namespace Module.Sae.Modeles;

public enum EtatDossier
{
    Erreur = 0,

    [Description("En Attente")]
    EnAttente = 1,

    [Description("Archivés")]
    Archive = 2,

    [Description("Tous")]
    Tous = 3
}
