/*
 * Defines the folder record that the archiving module shows in its lists. Most fields are plain
 * data, but the displayed state text is derived from the external status string, and the label is
 * only another name for the folder name.
 */
using Module.Sae.Helpers;
using Partage.Composants.Modeles;

namespace Module.Sae.Modeles;

public class Dossier: IDossier
{
    public DateTime DateCreation { get; set; }

    public DateTime DateDepot { get; set; }

    public DateTime DateEnvoie { get; set; }

    public DateTime DateMiseAjour { get; set; }

    public int Etat { get; set; }

    public int IdentifiantMessage { get; set; }

    public int IdentifiantPlugin { get; set; }

    /// <summary>
    /// The status string is first reduced to a simplified state by the helper, and that state picks
    /// a resource text. Any state other than archived, error or waiting shows the unknown-status
    /// text.
    /// </summary>
    public string EtatLibelle => Helpers.Etat.ObtenirEtatPourStatutExterneSimplifie(Statut) switch
    {
        EtatDossier.Archive => Resources.DossierArchive,
        EtatDossier.Erreur => Resources.Erreur,
        EtatDossier.EnAttente => Resources.EnAttenteArchivage,
        _ => Resources.StatutInconnu
    };

    public int Identifiant { get; set; }

    public string IdentifiantExterne { get; set; }

    public string Erreur { get; set; }

    /// <summary>
    /// Reads and writes NomDossier directly, so setting either property changes both.
    /// </summary>
    public string Libelle
    { get => NomDossier;
        set => NomDossier = value;
    }

    public string NomDossier { get; set; }

    public string Nature { get; set; }

    public bool Selectionne { get; set; } = false;


    public string Statut { get; set; }

    public long Taille { get; set; }
}
