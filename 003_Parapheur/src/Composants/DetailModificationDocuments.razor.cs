/*
 * Builds the tooltip text that lists who changed a document and who changed its circuit, each with
 * the local time of the change. Public history entries form the document group, while circuit and
 * circuit-history entries form the circuit group, each sorted by Date. Each non-empty group is
 * prefixed by its resource label, and the two are joined by ";_;" when both exist.
 */
using TypeHistorique = Module.Parapheur.Modeles.Historique.TypeHistorique;
using Microsoft.AspNetCore.Components;
using Module.Parapheur.Modeles;
using Partage.Composants.Helpers;
using Partage.Helpers;
namespace Module.Parapheur.Composants;
using Historique = Module.Parapheur.Modeles.Historique;

public partial class DetailModificationDocuments : ComponentBase
{
    [Parameter]
    public List<Historique> Historiques { get; set; } = new();

    public string TooltipHistoriques()
    {
        string resultat = string.Empty;
        string utilisateurModificationDoc = string.Empty;
        string utilisateurModificationCircuit = string.Empty;
        // Entries are sorted by Date, but the time shown comes from UtcDate. SpecifyKind forces it
        // to UTC so that ToLocalTime converts it even if its Kind was Local or Unspecified.
        foreach(Historique historique in Historiques.Where(h => h.Type == TypeHistorique.HistoriquePublique).OrderBy(h => h.Date))
        {
            DateTime dateModification = DateTime.SpecifyKind(historique.UtcDate, DateTimeKind.Utc);
            DateTime dateModificationLocale = dateModification.ToLocalTime();
            // Each entry appends " ;- name : time", so the group starts with a space; two entries
            // give " ;- A : t1 ;- B : t2".
            utilisateurModificationDoc = $"{utilisateurModificationDoc} ;- {historique.Utilisateur.Libelle} : {dateModificationLocale}";
        }

        foreach(Historique historique in Historiques.Where(h => h.Type == TypeHistorique.HistoriqueCircuit || h.Type == TypeHistorique.Circuit).OrderBy(h => h.Date))
        {
            DateTime dateModification = DateTime.SpecifyKind(historique.UtcDate, DateTimeKind.Utc);
            DateTime dateModificationLocale = dateModification.ToLocalTime();
            utilisateurModificationCircuit = $"{utilisateurModificationCircuit} ;- {historique.Utilisateur.Libelle} : {dateModificationLocale}";
        }
        if(!string.IsNullOrEmpty(utilisateurModificationDoc))
        {
            resultat = Resources.UtilisateursModificationDoc + " :" + utilisateurModificationDoc;
        }
        
        if(!string.IsNullOrEmpty(utilisateurModificationCircuit))
        {
            // The separator is added only when both groups are present.
            if (!string.IsNullOrEmpty(resultat))
            {
                resultat += ";_;";
            }
            resultat = resultat + Resources.UtilisateursModifierCircuit + " " + utilisateurModificationCircuit;
        }

        // Returns an empty string when no entry matches, including an empty list.
        return resultat;
    }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;


}
